/*
 * Main turns on tracing from a config.json in the application's base directory, then joins the
 * command-line arguments into one string and reads its options (CONFIG, INT, TERM, HCS, TYPE) with
 * CASStrings.GetOptionData. With an existing CONFIG directory, it makes sure ToxPDX.cfg,
 * config.json and the user settings file exist, loads them, deletes leftover files from the save
 * location and settles the GUID. With no TERM it runs the configuration form. With a TERM it
 * builds the lookup form, then either shows it or leaves it in the system tray, launches the
 * browser lookup and runs a message loop that has no main form. UserConfig carries the per-user
 * values that are saved between runs.
 */
using System;
using System.Windows.Forms;
using CASCO.Text;
using System.IO;
using System.Diagnostics;

namespace ToxPDX
{
    /// <summary>
    /// Per-user window and tray state; each property is marked as a data member, so all six are
    /// included when the object is serialized.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class UserConfig
    {
        /// <summary>
        /// Guid.Empty means no GUID has been saved, and Main then makes a new GUID for the run
        /// instead of reusing one.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid SavedGUID { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.Rectangle ScreenWorkingArea { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MinimizedToSystemTray { get; set; }      // Control - MinimizeToSystemTrayCheckBox
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.Color ToxPDXFormBackColor { get; set; } // Control - Form
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Drawing.Point ToxPDXFormLocation { get; set; } // Control - Form
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double ToxPDXFormOpacity { get; set; }  // See TrackBar1
    }
    static class Program
    {
        /// <summary>
        /// Static so that Main can close an earlier lookup form before it creates a replacement.
        /// </summary>
        public static ToxPDX frmToxPDX;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            // Setup Trace if requested
            String ConfigDir = AppDomain.CurrentDomain.BaseDirectory;
            // This config.json sits beside the executable and is separate from the one in the
            // CONFIG= directory; it only decides whether tracing is on.
            if (File.Exists(Path.Combine(ConfigDir, "config.json")))
            {
                try
                {
                    Config tempConfig = new Config();
                    AppMethods tempMethods = new AppMethods();
                    // The retry count comes from a fresh AppDefaults, because no configuration has
                    // been loaded yet.
                    tempConfig = tempMethods.DeserializeJSONToObject<Config>(Path.Combine(ConfigDir, "config.json"), tempConfig, new AppDefaults().FileErrorRetryAttempts);
                    SaveTrace.enableTrace = tempConfig.EnableTrace;
                }
                catch (Exception e)
                {
                    // Any failure while reading the file is rethrown as an ApplicationException,
                    // which ends startup before the first trace line is written.
                    throw new ApplicationException(String.Format("Error: {0}{1}", Environment.NewLine, e));
                }
            }
            // A line of 80 dashes marks the start of each run in the trace output.
            SaveTrace.DevOutput(new String('-', 80));
            SaveTrace.DevOutput("ToxPDX Application Started");

            // ----- Start Normal Processing -----
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            int nCount = 0;
            AppMethods toxPDXMethods = new AppMethods();
            String sCL = string.Empty;
            String sConfigDir = string.Empty;
            // Arguments are joined with single spaces and trimmed, e.g. {"CONFIG=C:\cfg",
            // "TERM=abc"} becomes "CONFIG=C:\cfg TERM=abc"; the original argument boundaries are
            // lost, so all parsing is left to GetOptionData.
            for (nCount = 0; nCount < args.Length; nCount++)
            {
                sCL = sCL + args[nCount] + " ";
            }
            sCL = sCL.Trim();

            // Setup ClientTrace if requested
            if (sCL.Contains("CONFIG="))
            {
                // The Contains test is case-sensitive and matches anywhere in the joined string;
                // with no CONFIG= at all, the client trace flag is left untouched.
                sConfigDir = CASStrings.GetOptionData(sCL, "CONFIG", "", false);
                if (File.Exists(Path.Combine(sConfigDir, "config.json")))
                {
                    Config tempConfig = new Config();
                    tempConfig = toxPDXMethods.DeserializeJSONToObject<Config>(Path.Combine(sConfigDir, "config.json"), tempConfig, new AppDefaults().FileErrorRetryAttempts);
                    // The password is decrypted on this temporary copy, but only
                    // EnableClientTraceCode is used from it.
                    toxPDXMethods.DecryptPassword(tempConfig);
                    if (tempConfig.EnableClientTraceCode == true)
                    {
                        SaveClientTrace.enableClientTrace = true;
                    }
                    else
                    {
                        SaveClientTrace.enableClientTrace = false;
                    }
                }
                else
                {
                    // A CONFIG directory without a config.json turns client tracing off.
                    SaveClientTrace.enableClientTrace = false;
                }
            }

            // These start as defaults; without a CONFIG= option nothing else runs and Main ends
            // without showing anything.
            Config toxPDXConfig = new Config();
            UserConfig toxPDXUserConfig = new UserConfig();
            AppDefaults toxPDXAppDefaults = new AppDefaults();
            // Check for 'CONFIG=' parameter
            if (sCL.Contains("CONFIG="))
            {
                sConfigDir = CASStrings.GetOptionData(sCL, "CONFIG", "", false);
                // check for dir
                if (Directory.Exists(sConfigDir))
                {
                    // ----- ToxPDX configuration -----
                    // Find/Build the configuration file
                    if (!(File.Exists(Path.Combine(sConfigDir, "ToxPDX.cfg"))))
                    {
                        // The legacy ToxPDX.cfg is built first, so an existing config.json can
                        // seed it before a missing config.json is generated below.
                        if (File.Exists(Path.Combine(sConfigDir, "config.json")))
                        {
                            toxPDXMethods.BuildToxPDXLegacyConfigFileFromJSON(toxPDXAppDefaults, Path.Combine(sConfigDir, "config.json"));
                        }
                        else
                        {
                            toxPDXMethods.BuildToxPDXLegacyConfigFromScratch(toxPDXAppDefaults);
                        }
                    }
                    if (!(File.Exists(Path.Combine(sConfigDir, "config.json"))))
                    {
                        toxPDXMethods.BuildToxPDXJSONConfig(toxPDXAppDefaults, sConfigDir);
                    }
                    // Load the configuration file
                    toxPDXConfig = toxPDXMethods.ToxPDXConfigurationLoad(toxPDXConfig, toxPDXAppDefaults, sConfigDir);

                    // Check for Multiple Instances of ToxPDX already running
                    Boolean bMultipleInstances = false;
                    // The count includes this process, so more than one means another instance is
                    // running; in that case Main returns without any message.
                    if (!(toxPDXConfig.AllowMultipleInstances))
                    {
                        if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
                        {
                            bMultipleInstances = true;
                        }
                    }
                    if (bMultipleInstances)
                    {
                        return;
                    }
                    // Verify folder exists
                    Directory.CreateDirectory(toxPDXConfig.SaveLocation);

                    // ----- User Saved Settings  -----
                    //  Build User Saved Settings File
                    if (!(File.Exists(Path.Combine(toxPDXConfig.SaveLocation, "userconfig.json"))))
                    {
                        // The check looks in SaveLocation, which the CreateDirectory call above
                        // guarantees exists.
                        toxPDXMethods.BuildUserConfigurationFile(toxPDXUserConfig, toxPDXConfig, toxPDXAppDefaults, Path.Combine(sConfigDir, "ToxPDX.cfg"));
                    }

                    // Load User Saved Configuration Settings
                    toxPDXUserConfig = toxPDXMethods.LoadUserConfiguration(toxPDXUserConfig, toxPDXConfig, toxPDXAppDefaults, Path.Combine(sConfigDir, "ToxPDX.cfg"));
                    // ConfigPath and KeyFile are set after loading, so they replace whatever the
                    // load produced.
                    toxPDXConfig.ConfigPath = sConfigDir;
                    toxPDXConfig.KeyFile = toxPDXAppDefaults.KeyFile;
                    // Leftover XML and text files are removed from the save location before any
                    // lookup writes new ones.
                    toxPDXMethods.DeleteXMLFilesFromDir(toxPDXConfig.SaveLocation);
                    toxPDXMethods.DeleteProductXMLFile(toxPDXConfig.SaveLocation);
                    toxPDXMethods.DeleteCode2TxtFile(toxPDXConfig.SaveLocation, toxPDXConfig.FileErrorRetryAttempts);

                    // GetGUID stores a fresh GUID in the user settings and ends the process
                    // without showing any window.
                    if (sCL.Contains("GetGUID"))
                    {
                        toxPDXUserConfig.SavedGUID = Guid.NewGuid();
                        toxPDXMethods.SaveUserConfiguration(toxPDXConfig, toxPDXUserConfig, false);
                        Environment.Exit(0);
                    }
                    // consume GUID
                    if (toxPDXUserConfig.SavedGUID == Guid.Empty)
                    {
                        toxPDXConfig.GUID = Guid.NewGuid();
                    }
                    else
                    {
                        toxPDXConfig.GUID = toxPDXUserConfig.SavedGUID;
                    }
                    // Override ToxPDX Interval
                    if (!(String.IsNullOrEmpty(CASStrings.GetOptionData(sCL, "INT", "", false))))
                    {
                        // A non-numeric INT value makes Convert.ToInt32 throw a FormatException,
                        // which Main does not catch.
                        toxPDXConfig.Interval = Convert.ToInt32(CASStrings.GetOptionData(sCL, "INT", "", false));
                    }

                    // ----- ToxPDX Lookup Operational Logic -----
                    if (String.IsNullOrEmpty(CASStrings.GetOptionData(sCL, "TERM", "", false)))
                    {
                        // no search term - load the configuration form
                        toxPDXConfig.ConfigOpen = true;
                        // ConfigOpen is set before the form is built, and the configuration form
                        // becomes the main form of the message loop.
                        Application.Run(new ToxPDXConfiguration(toxPDXConfig, toxPDXUserConfig, toxPDXMethods, toxPDXAppDefaults));
                    }
                    else
                    {
                        // Assign search term
                        toxPDXConfig.SearchTerm = CASStrings.GetOptionData(sCL, "TERM", "", false);
                        // Assign search source if provided
                        if (!(String.IsNullOrEmpty(CASStrings.GetOptionData(sCL, "HCS", "", false))))
                        {
                            // HCSSource is compared below with 0 and 1 to choose between the
                            // internet and intranet version settings.
                            toxPDXConfig.HCSSource = Convert.ToInt32(CASStrings.GetOptionData(sCL, "HCS", "", false));
                        }
                        // Assign search type if provided
                        if (!(String.IsNullOrEmpty(CASStrings.GetOptionData(sCL, "TYPE", "", false))))
                        {
                            toxPDXConfig.SearchType = Convert.ToInt32(CASStrings.GetOptionData(sCL, "TYPE", "", false));
                        }
                        // The search string is formatted only after term, source and type have all
                        // been assigned.
                        toxPDXMethods.FormatSearchString(toxPDXConfig);

                        // Assign visual styles
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);
                        SaveTrace.DevOutput("Program.cs - Create ToxPDX Form Object Start");
                        // In a new process this static is still null, so the Close only runs if a
                        // form was already assigned.
                        if (frmToxPDX != null)
                        {
                            frmToxPDX.Close();
                        }
                        frmToxPDX = new ToxPDX(toxPDXConfig, toxPDXUserConfig, toxPDXMethods);
                        SaveTrace.DevOutput("Program.cs - Create ToxPDX Form Object End");
                        // GetProduct calls the product-check click handler directly with a null
                        // sender, hides the tray icon so it is not left behind, and exits.
                        if (sCL.Contains("GetProduct"))
                        {
                            frmToxPDX.checkForProdButton_Click(null, EventArgs.Empty);
                            frmToxPDX.toxPDXFormNotifyIcon.Visible = false;
                            Environment.Exit(0);
                        }

                        SaveTrace.DevOutput("     Windows State: " + frmToxPDX.WindowState.ToString()
                            + " - Windows Position: " + frmToxPDX.Location.ToString());
                        // The form is shown only when the chosen source has version 2; e.g.
                        // HCSSource 1 with IntranetHCSVersion 2 shows it, while HCSSource 0 with
                        // InternetHCSVersion 1 goes to the tray-only branch.
                        if ((toxPDXConfig.HCSSource == 0 && toxPDXConfig.InternetHCSVersion == 2)
                            || (toxPDXConfig.HCSSource == 1 && toxPDXConfig.IntranetHCSVersion == 2))
                        {
                            SaveTrace.DevOutput("Program.cs - Start ToxPDX.Show Start");
                            frmToxPDX.Show();
                            SaveTrace.DevOutput("Program.cs - ToxPDX.Show End");
                            // Only enter System Tray if previously saved GUID, to prevent new installs from losing the app
                            if (toxPDXUserConfig.MinimizedToSystemTray && toxPDXMethods.CheckForSavedGUID(toxPDXUserConfig))
                            {
                                SaveTrace.DevOutput("Class: Program.cs - Calling MinimizeToSystemTray Method");
                                // The form is shown first, and only then moved to the tray, so it
                                // has been created and displayed before it is hidden.
                                toxPDXMethods.MinimizeToSystemTray(frmToxPDX, frmToxPDX.toxPDXFormNotifyIcon, toxPDXConfig, toxPDXUserConfig);
                            }
                            else
                            {
                                SaveTrace.DevOutput("Class: Program.cs - Set WindowState To Normal Begin");
                                frmToxPDX.WindowState = System.Windows.Forms.FormWindowState.Normal;
                                SaveTrace.DevOutput("Class: Program.cs - Set WindowState To Normal End");
                            }
                        }
                        else
                        {
                            // In tray-only mode the tooltip is set and the Show menu item and
                            // product button are hidden, so the form cannot be brought up from the
                            // tray.
                            toxPDXMethods.SetSystemTrayToolTip(frmToxPDX.toxPDXFormNotifyIcon, toxPDXConfig);
                            frmToxPDX.showToolStripMenuItem.Enabled = false;
                            frmToxPDX.showToolStripMenuItem.Visible = false;
                            frmToxPDX.checkForProdButton.Visible = false;
                        }
                        SaveTrace.DevOutput("Class: Program.cs - Calling LaunchBrowserLookup Method");
                        // The URL is built from the fully prepared configuration, including the
                        // formatted search string and the GUID.
                        toxPDXMethods.LaunchBrowserLookup(toxPDXConfig, toxPDXMethods.BuildURL(toxPDXConfig));
                        SaveTrace.DevOutput("Class: Program.cs - Calling Application.Run");
                        // With no main form, this loop keeps the process alive for the tray icon
                        // until something else calls Application.Exit or ExitThread.
                        Application.Run();
                    }

                }
                else
                {
                    // A CONFIG path that is not an existing directory only shows this error, and
                    // Main then returns.
                    MessageBox.Show("Path to configuration file not found. " + Environment.NewLine + Environment.NewLine + sConfigDir,
                    "ToxPDX", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

        }
    }
}
