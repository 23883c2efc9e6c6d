using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// Ensure
    /// </summary>
    public static class Ensure
    {

        /// <summary>
        /// Argument
        /// </summary>
        public static class Argument
        {
            public static void NotNull(object value) { throw new NotImplementedException(); }
            public static void True(bool condition) { throw new NotImplementedException(); }
        }
    }
}
