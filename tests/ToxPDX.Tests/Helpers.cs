using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The program keeps its files in its own folder and its state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ToxPDX.Tests
{
    static class Helpers
    {
        public static readonly string ProgramDir = AppDomain.CurrentDomain.BaseDirectory;

        public static readonly string StubDir = FindStubDir();

        static string FindStubDir()
        {
            for (var dir = new DirectoryInfo(ProgramDir); dir != null; dir = dir.Parent)
            {
                string stubs = Path.Combine(dir.FullName, "stubs", "lookup-service");
                if (Directory.Exists(stubs))
                    return stubs;
            }
            throw new DirectoryNotFoundException("stubs/lookup-service");
        }

        public static string NewTempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "toxpdx-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>A folder holding a copy of the build output, as the program is installed.</summary>
        public static string NewProgramFolder()
        {
            string dir = NewTempDir();
            foreach (string file in Directory.GetFiles(ProgramDir))
            {
                if (new[] { ".exe", ".dll", ".config", ".so" }.Contains(Path.GetExtension(file)))
                    File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            }
            return dir;
        }

        /// <summary>The README's example config.json, pointed at this port and save folder, with extra members.</summary>
        public static string ExampleConfig(int port, string saveLocation, string extra = "")
        {
            return File.ReadAllText(Path.Combine(StubDir, "config.json"))
                .Replace("{", "{" + extra)
                .Replace("127.0.0.1:8765", "127.0.0.1:" + port)
                .Replace("/tmp/toxpdx-save", saveLocation);
        }

        /// <summary>Starts ToxPDX.exe as its users do and waits for it to end.</summary>
        public static int Run(string folder, string arguments)
        {
            var start = new ProcessStartInfo("mono", "ToxPDX.exe CONFIG=" + folder + " " + arguments)
            {
                WorkingDirectory = folder,
                UseShellExecute = false
            };
            start.EnvironmentVariables["PATH"] = StubDir + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");
            start.EnvironmentVariables["STUB_BROWSER_LOG"] = Path.Combine(folder, "browser.log");
            using (Process process = Process.Start(start))
            {
                if (!process.WaitForExit(60000))
                {
                    process.Kill();
                    throw new TimeoutException("ToxPDX.exe " + arguments);
                }
                return process.ExitCode;
            }
        }

        /// <summary>Waits for the file to exist, pumping this thread's messages meanwhile.</summary>
        public static bool WaitFor(string path, int seconds = 30)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (!File.Exists(path) && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return File.Exists(path);
        }

        /// <summary>Lets this thread's windows take the messages that the window manager sends them.</summary>
        public static void Pump()
        {
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Runs the action while a timer on this thread closes each window it opens, and returns
        /// what each showed: "Caption: message" for a message box, "Type: title" for a window.
        /// </summary>
        public static List<string> AnswerWindows(Action action)
        {
            var seen = new List<string>();
            var openBefore = Application.OpenForms.Cast<Form>().ToList();
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Except(openBefore).ToList())
                    {
                        FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        seen.Add(text != null ? form.Text + ": " + text.GetValue(form) : form.GetType().Name + ": " + form.Text);
                        form.Close();
                    }
                };
                timer.Start();
                action();
            }
            return seen;
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static UserConfig ReadUserConfig(string saveLocation)
        {
            return new AppMethods().DeserializeJSONToObject(Path.Combine(saveLocation, "userconfig.json"), new UserConfig(), 3);
        }
    }

    /// <summary>The lookup web service's stand-in, on a free local port.</summary>
    sealed class LookupService : IDisposable
    {
        readonly Process process;
        public readonly int Port;

        public LookupService()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var start = new ProcessStartInfo("python3", Path.Combine(Helpers.StubDir, "lookup_service.py") + " " + Port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            process = Process.Start(start);
            process.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            process.Kill();
            process.Dispose();
        }
    }

    /// <summary>
    /// For tests that drive the program's own classes in this process: its folder is this one, so
    /// the files it keeps there are removed before and after, and its windows are closed after.
    /// </summary>
    public abstract class InProcessTest : IDisposable
    {
        static readonly string[] programFiles = { "ToxPDX.cfg", "config.json", "code2.txt", "TraceInfo.txt", "ClientTraceInfo.txt", "ToxPDX-ErrorLog.txt" };
        protected readonly string SaveLocation = Helpers.NewTempDir();
        protected readonly AppMethods Methods = new AppMethods();

        protected InProcessTest()
        {
            RemoveProgramFiles();
        }

        /// <summary>A Config read from the README's example config.json, as the program reads config.json.</summary>
        protected Config ExampleConfig(int port = 8765, string extra = "")
        {
            string file = Path.Combine(SaveLocation, "example.json");
            File.WriteAllText(file, Helpers.ExampleConfig(port, SaveLocation, extra));
            Config config = Methods.DeserializeJSONToObject(file, new Config(), 3);
            File.Delete(file);
            config.GUID = Guid.NewGuid();
            return config;
        }

        /// <summary>The user settings that a first start saves.</summary>
        protected UserConfig DefaultUserConfig()
        {
            return Methods.RetrieveDefaultUserConfiguration(new UserConfig(), new AppDefaults(), Path.Combine(Helpers.ProgramDir, "ToxPDX.cfg"));
        }

        public virtual void Dispose()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.Dispose();
            RemoveProgramFiles();
        }

        static void RemoveProgramFiles()
        {
            foreach (string name in programFiles)
            {
                File.Delete(Path.Combine(Helpers.ProgramDir, name));
                // In the test's AppDomain the base folder has no closing separator, which the logs' paths expect.
                File.Delete(Helpers.ProgramDir.TrimEnd(Path.DirectorySeparatorChar) + name);
            }
        }
    }
}
