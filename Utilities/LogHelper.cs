/*
 * Writes the program's log: each call appends one line, prefixed with the time, to log.txt beside
 * the program. Calls come from socket threads and the UI thread, so writes are serialised.
 */
using System;
using System.IO;

namespace Utilities
{
    public static class LogHelper
    {
        private static readonly object locker = new object();

        public static void Info(string message)
        {
            lock (locker)
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message + Environment.NewLine);
            }
        }
    }
}
