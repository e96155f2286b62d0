/*
 * Appends one line per call to a text log file, using a fixed default path whenever LogPath is
 * null or empty. Every overload and shorthand ends in Write(message, status), which holds a shared
 * lock so concurrent callers append whole lines one at a time. It opens the file for appending,
 * builds a record from the current time, ProcessId, a status label and the message, and writes it.
 * Any exception thrown while opening, formatting or writing is caught and discarded, so a failed
 * write is not reported to the caller.
 */
using System;
using System.IO;
using System.Globalization;

namespace InstInterface
{
    public static class Logger
    {
        /// <summary>
        /// A fixed culture keeps the timestamp format independent of the machine's regional
        /// settings.
        /// </summary>
        private static CultureInfo enUsCulture;
        private static string defaultLogPath;

        static Logger()
        {
            enUsCulture = new CultureInfo("en-US");
            defaultLogPath = @"c:\log.txt";
            // Static field initializers run before this constructor body, so the null initializer
            // on lockObj is replaced here before any Write can take the lock.
            lockObj = new Object();
        }


        static object lockObj = null;

        public enum MessageStatus { None, Debug, Warning, Error, Good, Failure }
        public static int ProcessId { get; set; }
        public static string LogPath { get; set; }
        
        public static void Write(string message)
        {
            Write(message, MessageStatus.None);
        }

        public static void Write(string message, MessageStatus status)
        {
            lock (lockObj)
            {
                string path = LogPath;
                if (String.IsNullOrEmpty(LogPath))
                    path = defaultLogPath;
                try
                {
                    // With append set to true, the file is created if missing and otherwise
                    // extended at its end.
                    StreamWriter sw = new StreamWriter(path, true);
                    try
                    {
                        string record = DateTime.Now.ToString(NTgxSMRhq8kn64xuMm.q4TDrPJwev57jicEIq.gKsqRrvoht(6210), enUsCulture) + 
                            NTgxSMRhq8kn64xuMm.q4TDrPJwev57jicEIq.gKsqRrvoht(6216) + ProcessId.ToString(NTgxSMRhq8kn64xuMm.q4TDrPJwev57jicEIq.gKsqRrvoht(6224)) + NTgxSMRhq8kn64xuMm.q4TDrPJwev57jicEIq.gKsqRrvoht(6216);
                        // Only Debug, Warning and Error get their own labels; None, Good and
                        // Failure all fall to the default label.
                        switch (status)
                        {
                            case MessageStatus.Debug:
                                record += NTgxSMRhq8kn64xuMm.q4TDrPJwev57jicEIq.gKsqRrvoht(6236);
                                break;
                            case MessageStatus.Warning:
                                record += NTgxSMRhq8kn64xuMm.q4TDrPJwev57jicEIq.gKsqRrvoht(6256);
                                break;
                            case MessageStatus.Error:
                                record += NTgxSMRhq8kn64xuMm.q4TDrPJwev57jicEIq.gKsqRrvoht(6276);
                                break;
                            default:
                                record += NTgxSMRhq8kn64xuMm.q4TDrPJwev57jicEIq.gKsqRrvoht(6296);
                                break;
                        }
                        // A null message makes Replace throw here; the empty catch below swallows
                        // it, and no line is written.
                        record += NTgxSMRhq8kn64xuMm.q4TDrPJwev57jicEIq.gKsqRrvoht(6216) + message.Replace(NTgxSMRhq8kn64xuMm.q4TDrPJwev57jicEIq.gKsqRrvoht(6316), NTgxSMRhq8kn64xuMm.q4TDrPJwev57jicEIq.gKsqRrvoht(6324)).Replace(NTgxSMRhq8kn64xuMm.q4TDrPJwev57jicEIq.gKsqRrvoht(6334), NTgxSMRhq8kn64xuMm.q4TDrPJwev57jicEIq.gKsqRrvoht(6324));
                        sw.WriteLine(record);
                    }
                    finally
                    {
                        if (sw != null)
                            sw.Dispose();
                    }
                }
                catch
                {

                }
            }
        }

        public static void WriteW(string message)
        {
            Write(message, Logger.MessageStatus.Warning);
        }

        public static void WriteDebug(string message)
        {
            Write(message, Logger.MessageStatus.Debug);
        }

        public static void WriteE(string message)
        {
            Write(message, Logger.MessageStatus.Error);
        }

        public static void ToLog(string message)
        {
            Write(message, MessageStatus.None);
        }

        public static void ToLog(string message, MessageStatus status)
        {
            Write(message, status);
        }
    }
}
