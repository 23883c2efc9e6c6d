/*
 * Tokenizes text sequence files and follows #include lines through a stack of open sources. The
 * top source is read, and when it is exhausted it is popped and reading resumes in the file that
 * included it. ReadToken skips whitespace and ';' comments. It returns a token for each newline,
 * colon, comma and run of letters, digits, '_' and '-', and returns END_OF_FILE once every source
 * is popped. Push rejects a file already on the stack and records each distinct path once in
 * DependFiles.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// テキストシーケンスの字句解析器です。#include "ファイル" をたどり、読んだファイルを DependFiles に挙げます。
    /// </summary>
    public class SequenceSoundTextLexer : IDisposable
    {
        private const string IncludeDirective = "#include";

        private readonly Stack<Source> _sources = new Stack<Source>();
        private readonly List<string> _dependFiles = new List<string>();

        /// <summary>
        /// 読んでいるファイルと位置です。
        /// </summary>
        private class Source
        {
            public string Path;
            public string Text;
            public int Position;
        }

        /// <summary>
        /// ファイルを指定して初期化します。
        /// </summary>
        public SequenceSoundTextLexer(string filePath)
        {
            Push(filePath);
        }

        /// <summary>
        /// 読んだファイル (指定したファイルとインクルードしたファイル) を取得します。
        /// </summary>
        public IEnumerable<string> DependFiles
        {
            get { return _dependFiles; }
        }

        /// <summary>
        /// 次のトークンを読みます。すべて読み終えると END_OF_FILE を返します。
        /// </summary>
        public TokenId ReadToken()
        {
            while (_sources.Count > 0)
            {
                var source = _sources.Peek();
                var text = source.Text;
                // Reaching the end of the text yields '\0'. That pops this source, so the next
                // pass of the loop continues in the including file.
                var c = source.Position < text.Length ? text[source.Position] : '\0';

                if (c == '\0')
                {
                    _sources.Pop();
                    continue;
                }
                // A comment runs up to the newline but leaves the newline unread, so the line
                // still ends with an END_OF_LINE token.
                if (c == ';')
                {
                    while (source.Position < text.Length && text[source.Position] != '\n')
                    {
                        source.Position++;
                    }
                    continue;
                }
                if (c == '\n')
                {
                    source.Position++;
                    return TokenId.END_OF_LINE;
                }
                // The newline test must come before this one. char.IsWhiteSpace is true for '\n',
                // so this branch would otherwise swallow line ends.
                if (char.IsWhiteSpace(c))
                {
                    source.Position++;
                    continue;
                }
                if (c == ':' || c == ',')
                {
                    source.Position++;
                    return c == ':' ? TokenId.COLON : TokenId.COMMA;
                }
                // The directive is tested at any position and before the symbol branch, because
                // '#' alone would reach the FormatException.
                if (string.CompareOrdinal(text, source.Position, IncludeDirective, 0, IncludeDirective.Length) == 0)
                {
                    Include(source);
                    continue;
                }
                // Only the token's kind is returned, not its text, and the kind depends on its
                // first character. For example, 'ab1' and '_x' are SYMBOL, while '12a' and '-5'
                // are NUMBER.
                if (char.IsLetterOrDigit(c) || c == '_' || c == '-')
                {
                    var start = source.Position;
                    while (source.Position < text.Length && (char.IsLetterOrDigit(text[source.Position]) || text[source.Position] == '_' || text[source.Position] == '-'))
                    {
                        source.Position++;
                    }
                    return char.IsLetter(c) || c == '_' ? TokenId.SYMBOL : TokenId.NUMBER;
                }
                throw new FormatException(string.Format("{0}: unexpected character '{1}'", source.Path, c));
            }
            return TokenId.END_OF_FILE;
        }

        /// <summary>
        /// After the stack is cleared, ReadToken returns END_OF_FILE at once.
        /// </summary>
        public void Dispose()
        {
            _sources.Clear();
        }

        /// <summary>
        /// #include "ファイル" を読み、インクルード元のフォルダからの相対パスのファイルを読み始めます。
        /// </summary>
        private void Include(Source source)
        {
            // Takes the rest of the line, drops any ';' comment, and trims spaces and then quotes.
            // For example, '#include "sub/a.txt" ; x' gives sub/a.txt, which is resolved against
            // the including file's folder.
            var end = source.Text.IndexOf('\n', source.Position);
            var line = (end < 0 ? source.Text.Substring(source.Position) : source.Text.Substring(source.Position, end - source.Position));
            var name = line.Substring(IncludeDirective.Length).Split(';')[0].Trim().Trim('"');
            // Position stops at the newline, not past it. The directive line's END_OF_LINE is
            // therefore returned only after the included file is exhausted.
            source.Position += line.Length;
            Push(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(source.Path)), name));
        }

        private void Push(string filePath)
        {
            // Only files currently on the stack count. The same file may be included twice in a
            // row; only a cycle through an open file is rejected.
            foreach (var source in _sources)
            {
                if (Path.GetFullPath(source.Path) == Path.GetFullPath(filePath))
                {
                    throw new FormatException(string.Format("{0}: recursive include", filePath));
                }
            }
            _sources.Push(new Source { Path = filePath, Text = File.ReadAllText(filePath) });
            // Duplicates are detected by the path string as passed, not by its full path.
            if (!_dependFiles.Contains(filePath))
            {
                _dependFiles.Add(filePath);
            }
        }
    }
}
