/*
 * Appends timestamped lines to ToxPDX-ErrorLog.txt in the application's base directory, with no
 * switch to turn it off. A failed write is retried after a 500 ms pause; if the retries run out,
 * the message is dropped with no further report.
 */
using System;
using System.IO;
using System.Threading;

namespace ToxPDX
{
    static class SaveErrorLog
    {
        /// <summary>
        /// Left at default(DateTime), which equals DateTime.MinValue, so the first line written
        /// gets no elapsed-time prefix.
        /// </summary>
        static DateTime lastOutput;

        public static void Output(string s)
        {
            string traceFile = AppDomain.CurrentDomain.BaseDirectory + "ToxPDX-ErrorLog.txt";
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
    }
}
