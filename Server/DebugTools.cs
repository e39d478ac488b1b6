using System.Runtime.CompilerServices;

namespace Server
{
    /// <summary>
    /// The caller's place in the source, for dialog and exception logging.
    /// </summary>
    public static class DebugTools
    {
        #region Caller info

        /// <summary>
        /// The line of the call, filled in by the compiler.
        /// </summary>
        public static int Get_current_line([CallerLineNumber] int line = 0)
        {
            return line;
        }

        /// <summary>
        /// The name of the calling member, filled in by the compiler.
        /// </summary>
        public static string Get_current_function([CallerMemberName] string member = "")
        {
            return member;
        }

        #endregion
    }
}
