/*
 * Appends timestamped trace lines to TraceInfo.txt in the application's base directory, without
 * the process id that client trace lines carry. Nothing is written unless the static enableTrace
 * flag is true; DevOutput and Output both check it. A write that still fails after the 500 ms
 * retries is dropped silently.
 */
using System;
using System.IO;
using System.Threading;

namespace ToxPDX
{
    static class SaveTrace
    {
        /// <summary>
        /// Starts false, so every Output and DevOutput call returns at once until some code sets it
        /// to true.
        /// </summary>
        public static bool enableTrace = false;

        static DateTime lastOutput = DateTime.MinValue;

        public static void Output(string s)
        {
            if (!enableTrace)
                return;

            string traceFile = AppDomain.CurrentDomain.BaseDirectory + "TraceInfo.txt";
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
                        sw.WriteLine(DateTime.Now.ToString() + tabs + "\t" + s);
                        lastOutput = DateTime.Now;
                        sw.Close();
                    }
                }
                catch (Exception)
                {
                    Thread.Sleep(500);
                    currentTry++;
                    continue;
                }
                break;
            }
        }

        public static void DevOutput(string s)
        {
            if (enableTrace)
                Output(s);
        }
    }
}
