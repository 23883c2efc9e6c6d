/*
 * Throws on a failed argument precondition: ArgumentNullException for a null value and
 * ArgumentException for a false condition, both without a message or parameter name.
 */
using System;

namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// 事前条件を検証します。
    /// </summary>
    public static class Ensure
    {
        /// <summary>
        /// 引数の事前条件を検証します。
        /// </summary>
        public static class Argument
        {
            /// <summary>
            /// 引数が null でないことを検証します。
            /// </summary>
            public static void NotNull(object value)
            {
                // Compares an object with null, so any boxed value type that holds a value passes.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
            }

            /// <summary>
            /// 引数の条件が成り立つことを検証します。
            /// </summary>
            public static void True(bool condition)
            {
                if (!condition)
                {
                    throw new ArgumentException();
                }
            }
        }
    }
}
