/*
 * Parses command-line arguments against rules registered with AddRule; each rule names an option
 * and how many following arguments it accepts. Parse walks the arguments once, tracking the
 * current option. A plain argument is stored under that option while its rule allows more, and
 * otherwise under the empty-string key that GetValues reads. Options and values are kept in an
 * insertion-ordered dictionary, and the indexer and accessors return copies. Parsing stops at the
 * first problem and reports it through Result.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace BraraTia.WaveExporterCafe
{
    public class CommandLineParser
    {
        public class Result
        {
            /// <summary>
            /// Parse fills Option with the offending argument or option name; Done leaves it null.
            /// </summary>
            public enum Kinds { Done, InvalidOption, TooMuchOptionParameters, TooLittleOptionParameters }

            Kinds kind;
            string option;

            public Result(Kinds kind, string option)
            {
                this.kind = kind;
                this.option = option;
            }

            public Kinds Kind
            {
                get { return kind; }
            }

            public string Option
            {
                get { return option; }
            }
        }

        /// <summary>
        /// Strips one optional quote character, single or double, at each end, so "a b" becomes a
        /// b. The two quotes need not match.
        /// </summary>
        static Regex eraseToken = new Regex(@"^['""]?(.*?)['""]?$", RegexOptions.Compiled);
        /// <summary>
        /// Each option key, plus string.Empty for positional values, maps to a StringList.
        /// AddOption moves a repeated option to the end of the order.
        /// </summary>
        OrderedDictionary options = new OrderedDictionary();
        Dictionary<string, Rule> rules = new Dictionary<string, Rule>();


        public string[] GetValues()
        {
            return this[string.Empty];
        }

        /// <summary>
        /// Returns the first value, or an empty string when the option is absent or has no values.
        /// </summary>
        public string GetOptionValue(string key)
        {
            var values = this[key];

            if (values.Length > 0)
            {
                return values[0];
            }

            return string.Empty;
        }

        public string[] GetOptionValues(string key)
        {
            return this[key];
        }

        public void AddRule(string key, int minCount, int maxCount)
        {
            // Registering the same key twice throws, because Dictionary.Add rejects duplicates.
            rules.Add(key, new Rule(key, minCount, maxCount));
        }

        /// <summary>
        /// Requires at least minCount values, with no upper limit.
        /// </summary>
        public void AddRule(string key, int minCount)
        {
            rules.Add(key, new Rule(key, minCount));
        }

        /// <summary>
        /// Registers a flag that takes no values; any argument after it becomes positional.
        /// </summary>
        public void AddRule(string key)
        {
            rules.Add(key, new Rule(key));
        }

        public string[] this[string key]
        {
            get
            {
                // Absent keys yield an empty array, never null. The result is a copy, so callers
                // cannot change stored values.
                if (!ContainsOption(key))
                {
                    return new string[] { };
                }

                var strings = options[key] as StringList;

                var result = new List<string>();

                foreach (string item in strings)
                {
                    result.Add(item);
                }

                return result.ToArray();
            }
        }

        public string[] Options
        {
            get
            {
                var keys = new List<string>();

                foreach (var item in options.Keys)
                {
                    keys.Add(item as string);
                }

                return keys.ToArray();
            }
        }

        /// <summary>
        /// A linear scan with ordinal string equality over the ordered keys.
        /// </summary>
        public bool ContainsOption(string key)
        {
            foreach (string k in options.Keys)
            {
                if (k == key)
                {
                    return true;
                }
            }

            return false;
        }

        public bool LastArgumentIsNoOption
        {
            set;
            get;
        }

        public Result Parse(string[] args)
        {
            string optionName = null;
            string parentOptionName = null;
            int parameterCount = 0;

            string parameter = null;
            string[] splitted = null;

            int index = 0;

            List<string> strings = new List<string>();
            strings.AddRange(args);

            for(;index < strings.Count; index++)
            {
                var arg = strings[index];

                // An argument starting with - or -- must be a registered rule key, or parsing
                // fails at once with InvalidOption. Other unregistered arguments become values.
                if (rules.ContainsKey(arg))
                {
                    if (arg.StartsWith("--") || arg.StartsWith("-"))
                    {
                        splitted = new string[] { string.Empty, arg };
                    }
                }
                else
                {
                    if (arg.StartsWith("--") || arg.StartsWith("-"))
                    {
                        return new Result(Result.Kinds.InvalidOption, arg);
                    }

                    splitted = new string[] { arg };
                }

                switch (splitted.Length)
                {
                    case 1:
                        parameter = eraseToken.Replace(splitted[0], "$1");

                        // Example with AddRule("-o", 1, 1) and arguments -o out.wav in.txt:
                        // out.wav goes under -o because count 0 is below max 1. Then in.txt fails
                        // IsValidTooMuch(1), lands under string.Empty and ends the option's scope.
                        if (parentOptionName != null)
                        {
                            var parentRule = rules[optionName];
                            if (parentRule.IsValidTooMuch(parameterCount))
                            {
                                AddParameter(parentOptionName, parameter);
                                parameterCount++;
                            }
                            else
                            {
                                AddParameter(string.Empty, parameter);
                                parentOptionName = null;
                            }
                        }
                        else
                        {
                            AddParameter(string.Empty, parameter);
                        }

                        break;

                    // A new option first checks that the previous one got at least its minimum,
                    // then becomes current with a fresh count.
                    case 2:
                        {
                            optionName = splitted[1];

                            if (!rules.ContainsKey(optionName))
                            {
                                return new Result(Result.Kinds.InvalidOption, optionName);
                            }

                            if (parentOptionName != null)
                            {
                                var parentRule = rules[parentOptionName];
                                if (!parentRule.IsValidTooLittle(parameterCount))
                                {
                                    return new Result(Result.Kinds.TooLittleOptionParameters, parentOptionName);
                                }
                            }
                            parentOptionName = optionName;

                            parameterCount = 0;
                            // The option is registered before any value, so ContainsOption also
                            // reports flags that take none.
                            AddOption(parentOptionName);

                            break;
                        }
                }
            }

            // After the last argument, the still-open option must also meet its minimum; AddOption
            // then moves it to the end of the option order.
            if (parentOptionName != null)
            {
                var parentRule = rules[parentOptionName];
                if (!parentRule.IsValidTooLittle(parameterCount))
                {
                    return new Result(Result.Kinds.TooLittleOptionParameters, optionName);
                }
                AddOption(parentOptionName);
            }

            return new Result(Result.Kinds.Done, null);
        }

        private void AddOption(string key)
        {
            StringList parameterList = null;

            if (!ContainsOption(key))
            {
                parameterList = new StringList();
                options.Add(key, parameterList);
                return;
            }

            parameterList = options[key] as StringList;

            options.Remove(key);

            options.Add(key, parameterList);

            return;
        }

        private void AddParameter(string key, string parameter)
        {
            StringList parameterList = null;

            // OrderedDictionary returns null for a missing key, so the list is created on first
            // use.
            if ((parameterList = GetParameterList(key)) == null)
            {
                parameterList = new StringList();
                options.Add(key, parameterList);
            }

            parameterList.Add(parameter);
        }

        private StringList GetParameterList(string key)
        {
            return options[key] as StringList;
        }

        private class Rule
        {
            string key;
            int minCount;
            /// <summary>
            /// This stays int.MaxValue unless a constructor sets a limit.
            /// </summary>
            int maxCount = int.MaxValue;
            bool infinite;
            public Rule(string key, int minCount, int maxCount)
            {
                this.key = key;
                this.minCount = minCount;
                this.maxCount = maxCount;
            }
            public Rule(string key, int minCount)
                : this(key, minCount, int.MaxValue)
            {
                // Only the minCount-only overload sets this, and it lifts the maximum check
                // entirely.
                infinite = true;
            }
            public Rule(string key)
                : this(key, 0, 0)
            {
            }
            private Rule()
            {
            }

            public string Key
            {
                get { return key; }
            }

            public int RequireArgumentCount
            {
                get
                {
                    if (maxCount == 0)
                    {
                        return 0;
                    }

                    return maxCount - minCount + 1;
                }
            }

            /// <summary>
            /// True while another value may still be taken: count is below maxCount, or always when
            /// unbounded. For example, max 2 accepts at counts 0 and 1.
            /// </summary>
            public bool IsValidTooMuch(int count)
            {
                if (infinite)
                {
                    return true;
                }

                if (count >= maxCount)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// A count below minCount means the option received too few values.
            /// </summary>
            public bool IsValidTooLittle(int count)
            {
                if (count < minCount)
                {
                    return false;
                }

                return true;
            }
        }
    }

    /// <summary>
    /// The value type of the options dictionary; casting entries back to it recovers each option's
    /// values.
    /// </summary>
    class StringList : List<string>
    {
    }
}
