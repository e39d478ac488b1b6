using System;
using System.IO;
using Server.Events;

namespace Server
{
    /// <summary>
    /// The static facade that the view models call. Split into partial files by area.
    /// </summary>
    public static partial class Manager
    {
        #region Application folder

        /// <summary>
        /// The application's local folder, ending with a directory separator.
        /// Settings, logs and saved files live below it.
        /// </summary>
        public static string Application_local_folder_path { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZALVEFEN") + Path.DirectorySeparatorChar;

        public const string EXCEPTION_LOG_FILE_NAME = "Exceptions.log";

        #endregion

        #region Events

        public static void Publish(BaseEventArgs event_args)
        {
            Publisher.Instance.Raise(event_args);
        }

        #endregion

        #region Exceptions

        private static readonly object exception_log_lock = new object();

        /// <summary>
        /// Records an exception with the caller's place in the exception log of the application's folder.
        /// </summary>
        public static void Catch_exception(Exception exception, string method = "", int line = 0, string extra = "")
        {
            try
            {
                string text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + method + (line > 0 ? ":" + line : "") +
                    (string.IsNullOrEmpty(extra) ? "" : " " + extra) + Environment.NewLine + exception + Environment.NewLine;
                lock (exception_log_lock)
                {
                    Directory.CreateDirectory(Application_local_folder_path);
                    File.AppendAllText(Path.Combine(Application_local_folder_path, EXCEPTION_LOG_FILE_NAME), text);
                }
            }
            catch (IOException)
            {
                // The log is best effort: a failed write must not raise a second exception in a handler.
            }
        }

        #endregion
    }
}
