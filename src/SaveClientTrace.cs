/*
 * Appends timestamped client trace lines to ClientTraceInfo.txt in the application's base
 * directory. Each line is tagged with the current process id and with the time since the previous
 * line written through this class. The static enableClientTrace flag switches writing on and off.
 * A failed write is retried after a 500 ms pause, and when the retries run out a message goes to
 * SaveErrorLog.
 */
using System;
using System.IO;
using System.Threading;

namespace ToxPDX
{
    class SaveClientTrace
    {
        /// <summary>
        /// Enables all client trace logging for logging status and error information.
        /// </summary>
        public static bool enableClientTrace = true;

        /// <summary>
        /// Shared by all calls and set only after a successful write. While it is still MinValue, a
        /// line gets a plain tab; after that it gets the elapsed time in "c" format, such as
        /// "\t(00:00:01.2500000) " for a gap of 1.25 s.
        /// </summary>
        static DateTime lastOutput = DateTime.MinValue;

        public static void Output(string s)
        {
            if (!enableClientTrace)
                return;

            string traceFile = AppDomain.CurrentDomain.BaseDirectory + "ClientTraceInfo.txt";
            TimeSpan interval = TimeSpan.MinValue;
            string tabs = "\t";

            int currentTry;
            int maxTries = 3;

            for (currentTry = 0; currentTry < maxTries; currentTry++)
            {
                try
                {
                    using (StreamWriter sw = new StreamWriter(traceFile, true))
                    {
                        if (lastOutput != DateTime.MinValue)
                        {
                            interval = DateTime.Now - lastOutput;
                            tabs = "\t(" + interval.ToString("c") + ") ";
                        }
                        sw.WriteLine(DateTime.Now.ToString() + tabs + "\t" + s + " - ProcessID: " + System.Diagnostics.Process.GetCurrentProcess().Id.ToString());
                        lastOutput = DateTime.Now;
                        sw.Close();
                    }
                }
                catch (Exception ex)
                {
                    Thread.Sleep(500);
                    currentTry++;
                    if (currentTry == maxTries)
                        SaveErrorLog.Output("An error has occurred while attempting to write client trace file information after " + maxTries.ToString() + " tries. Error: " + ex.Message);
                    continue;
                }
                break;
            }
        }
        public static void ClientOutput(string s)
        {
            if (enableClientTrace)
                Output(s);
        }
    }
}
