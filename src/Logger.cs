/*
 * Appends timestamped lines to a log file under the common application data folder, opening it on
 * first write and guarding the shared writer with one lock. The level overload filters against
 * Switch; the other overloads always write.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Dordarix.MidiController.Service
{
    /// <summary>
    /// Writes timestamped lines to a log file under the program's data folder. Switch sets which
    /// levels are written.
    /// </summary>
    public static class Logger
    {
        public static TraceSwitch Switch = new TraceSwitch("Logger", "Program log", "Warning");

        private static readonly object syncRoot = new object();
        private static StreamWriter writer;

        private static string LogFilePath
        {
            get { return Path.Combine(Application.CommonAppDataPath, "Program.log"); }
        }

        public static void WriteLine(string message)
        {
            Write(DateTime.Now.ToString("s") + " " + message);
        }

        public static void WriteLine(object source, string message)
        {
            WriteLine(SourceName(source) + ": " + message);
        }

        public static void WriteLine(object source, TraceLevel level, string message)
        {
            // TraceLevel rises from Off to Verbose, so under the default Warning level, Error and
            // Warning pass while Info and Verbose are dropped.
            if (level <= Switch.Level)
            {
                WriteLine(SourceName(source) + " [" + level + "]: " + message);
            }
        }

        public static void Flush()
        {
            lock (syncRoot)
            {
                if (writer != null)
                {
                    writer.Flush();
                }
            }
        }

        private static string SourceName(object source)
        {
            // A string source is used as given and null gives an empty name; any other object is
            // named by its type.
            return source is string || source == null ? Convert.ToString(source) : source.GetType().Name;
        }

        private static void Write(string line)
        {
            lock (syncRoot)
            {
                // An IOException while opening or writing does not reach the caller. If opening
                // failed, writer stays null and the next write tries again.
                try
                {
                    if (writer == null)
                    {
                        writer = new StreamWriter(LogFilePath, true) { AutoFlush = true };
                    }
                    writer.WriteLine(line);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
