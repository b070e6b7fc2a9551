/*
 * Loads, converts and saves the application settings, which live in two forms. One is an INI-style
 * ToxPDX.cfg, read and written through the Win32 profile-string calls. The other is config.json
 * plus userconfig.json, written with DataContractJsonSerializer. Loading reads config.json and
 * restores its password, then lets the values ToxPDX.cfg holds overwrite the matching Config
 * fields; saving writes ToxPDX.cfg first and then config.json with the password passed through
 * EncryptPassword. The same Config then drives a lookup: FormatSearchString encodes the term,
 * BuildURL and the Get URL builders assemble requests, and LaunchBrowserLookup opens them, while
 * the rest handles response XML files, the key-file age check and tray state.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;
using System.Web;
using System.Xml;
using System.Linq;
using CASCO.Encryption;
using System.Collections.Generic;
using System.Text;

namespace ToxPDX
{
    /// <summary>
    /// Keeps no state of its own. Settings travel through the Config, UserConfig and AppDefaults
    /// arguments, and the methods that take one mostly change it in place and also return it, so a
    /// caller can use either the argument or the result.
    /// </summary>
    public class AppMethods
    {
        #region API Functions

        /// <summary>
        /// Copies one key's value into the buffer, at most nSize minus one characters, and returns
        /// the count copied; GetINI treats a count of zero as a missing key.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern int GetPrivateProfileString(String lpAppName, String lpKeyName, String lpDefault, StringBuilder lpReturnedString, int nSize, String lpFileName);

        /// <summary>
        /// Creates the file, section or key as needed and replaces any existing value; a null
        /// lpString deletes the key instead. WriteINI does not check the bool result.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern bool WritePrivateProfileString(String lpAppName, String lpKeyName, String lpString, String lpFileName);

        /// <summary>
        /// Returns the handle of the window that currently has focus; GetActiveWindowTitle and
        /// ProcessIsFocused both compare against or read from it.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Copies at most count minus one characters of the window caption and returns the length
        /// copied, zero when the caption is empty.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int count);

        #endregion

        #region Enums

        public enum interactiveSize
        {
            width = 165,
            height = 50,
            configWidth = 340,
            configHeight = 50
        }

        #endregion
        

        #region General Class Methods

        /// <summary>
        /// Writes obj as JSON to saveLocation combined with fileName, replacing any file there. The
        /// object is serialized into a memory stream, read back as text and written with
        /// File.WriteAllText. Any exception is logged and swallowed, nothing is returned or
        /// rethrown, and successMessageBox gates both the success box and the error box while
        /// logging happens either way.
        /// </summary>
        public void SerializeObjectToJSON<T>(T obj, string saveLocation, string fileName, bool successMessageBox)
        {
            SaveTrace.DevOutput("SerializeObjectToJSON Starting");
            try
            {
                MemoryStream ms = new MemoryStream();
                DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(typeof(T));
                jsonSerializer.WriteObject(ms, obj);

                // Rewinds to the start, because WriteObject leaves the position at the end and
                // ReadToEnd would otherwise return an empty string.
                ms.Position = 0;
                StreamReader sr = new StreamReader(ms);
                string jsonValues = sr.ReadToEnd();

                // Path.Combine returns fileName unchanged when it is already a rooted path, so a
                // full path passed as fileName still lands in that file.
                File.WriteAllText(Path.Combine(saveLocation, fileName), jsonValues);

                if (successMessageBox)
                {
                    MessageBox.Show("Configuration Saved", "Save ToxPDX Configuration", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

            }
            catch (Exception ex)
            {
                SaveErrorLog.Output("Error while serializing object to JSON: " + ex);

                if (successMessageBox)
                {
                    MessageBox.Show("Configuration Not Saved" + Environment.NewLine + Environment.NewLine + "Error: " + ex.Message, "Save ToxPDX Configuration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            SaveTrace.DevOutput("SerializeObjectToJSON Exiting");
        }

        /// <summary>
        /// Reads jsonFile as type T, retrying on any exception. With retryAttempts of 3, the first
        /// and second failures each wait 500 ms and the third is logged before the loop ends; if
        /// every try fails, obj comes back exactly as the caller passed it, so the caller keeps its
        /// own defaults rather than getting null. A null retryAttempts makes the comparison false,
        /// so the loop never runs and obj is returned without reading the file.
        /// </summary>
        public T DeserializeJSONToObject<T>(string jsonFile, T obj, int? retryAttempts)
        {
            SaveTrace.DevOutput("DeserializeJSONToObject Starting");
            string jsonConfigInfo = "";
            
            int retryAttemptCount = 0;

            while (retryAttemptCount < retryAttempts)
            {
                try
                {
                    // The whole file is read into a string and then copied into a memory stream
                    // for the serializer; a locked or missing file throws here and counts as one
                    // failed attempt.
                    using (StreamReader sr = new StreamReader(jsonFile))
                    {
                        jsonConfigInfo = sr.ReadToEnd();
                    }

                    MemoryStream ms = new MemoryStream();

                    DataContractJsonSerializer jsonDeserializer = new DataContractJsonSerializer(typeof(T));

                    // Flush pushes the buffered text into the memory stream, and the position is
                    // reset to zero below so ReadObject starts at the first byte; without both,
                    // the serializer would see an empty or partial stream.
                    StreamWriter sw = new StreamWriter(ms);
                    sw.Write(jsonConfigInfo);
                    sw.Flush();

                    ms.Position = 0;
                    obj = (T)jsonDeserializer.ReadObject(ms); //Deserialize    
                    // Leaves the retry loop on the first successful read.
                    break;
                }
                catch (Exception ex)
                {
                    retryAttemptCount++;

                    if (retryAttemptCount < retryAttempts)
                    {
                        System.Threading.Thread.Sleep(500);
                    }
                    else
                    {
                        SaveErrorLog.Output("An error was encountered while attempting to deserialize the file: " + jsonFile + ". Error: " + ex.Message);
                    }
                }
            }
            SaveTrace.DevOutput("DeserializeJSONToObject Exiting");
            return obj;
        }

        #endregion


        #region Legacy Config Methods

        #region Write INI

        /// <summary>
        /// Writes the current Config back into ToxPDX.cfg in the application folder, one key at a
        /// time. Only the URL pair for the selected HCS version is written under
        /// BaseInternetURL/InternetURL and BaseIntranetURL/IntranetURL; a version other than 1 or 2
        /// leaves those keys as they already are in the file. Existing keys are overwritten and
        /// keys not named here, such as SavedGUID, are kept.
        /// </summary>
        public void WriteLegacyToxPDXConfig(Config config)
        {
            SaveTrace.DevOutput("WriteLegacyToxPDXConfig Starting");
            string pathToConfigFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ToxPDX.cfg");
            WriteINI("Configuration", "Action", Convert.ToString(config.Action), pathToConfigFile);

            // Version 1 maps to the HCS20 fields and version 2 to the HCS20WS fields;
            // LoadLegacyConfigFileInfo, BuildToxPDXLegacyConfigFileFromJSON and
            // CopyLegacyConfigToConfig use the same mapping, so they have to change together.
            if(config.InternetHCSVersion == 1)
            {
                WriteINI("Configuration", "BaseInternetURL", config.InternetHCS20URL, pathToConfigFile);
                WriteINI("Configuration", "InternetURL", config.InternetHCS20SubURL, pathToConfigFile);
            }
            else if(config.InternetHCSVersion == 2)
            {
                WriteINI("Configuration", "BaseInternetURL", config.InternetHCS20WSURL, pathToConfigFile);
                WriteINI("Configuration", "InternetURL", config.InternetHCS20WSSubURL, pathToConfigFile);
            }

            if(config.IntranetHCSVersion == 1)
            {
                WriteINI("Configuration", "BaseIntranetURL", config.IntranetHCS20URL, pathToConfigFile);
                WriteINI("Configuration", "IntranetURL", config.IntranetHCS20SubURL, pathToConfigFile);
            }
            else if(config.IntranetHCSVersion == 2)
            {
                WriteINI("Configuration", "BaseIntranetURL", config.IntranetHCS20WSURL, pathToConfigFile);
                WriteINI("Configuration", "IntranetURL", config.IntranetHCS20WSSubURL, pathToConfigFile);
            }
            
            WriteINI("Configuration", "Browser", config.Browser, pathToConfigFile);
            WriteINI("Configuration", "Institution", config.Institution, pathToConfigFile);
            WriteINI("Configuration", "InternetHCSVersion", Convert.ToString(config.InternetHCSVersion), pathToConfigFile);
            WriteINI("Configuration", "IntranetHCSVersion", Convert.ToString(config.IntranetHCSVersion), pathToConfigFile);

            if (string.IsNullOrEmpty(config.Password))
            {
                WriteINI("Configuration", "Password", "", pathToConfigFile);
            }
            else
            {
                // The password is kept only in config.json, encrypted.
                WriteINI("Configuration", "Password", string.Empty, pathToConfigFile);
            }

            WriteINI("Configuration", "SaveLocation", config.SaveLocation, pathToConfigFile);
            WriteINI("Configuration", "SearchType", Convert.ToString(config.SearchType), pathToConfigFile);
            WriteINI("Configuration", "Source", config.Source, pathToConfigFile);

            // A null value would make WritePrivateProfileString delete the key, so a null or empty
            // Username is written as an empty string and the key stays in the file.
            if (string.IsNullOrEmpty(config.Username))
            {
                WriteINI("Configuration", "Username", "", pathToConfigFile);
            }
            else
            {
                WriteINI("Configuration", "Username", config.Username, pathToConfigFile);
            }
            WriteINI("Configuration", "HCSSource", Convert.ToString(config.HCSSource), pathToConfigFile);
            SaveTrace.DevOutput("WriteLegacyToxPDXConfig Exiting");
        }

        /// <summary>
        /// Only SavedGUID from the user settings is mirrored into the INI file; the rest of
        /// UserConfig is saved to userconfig.json by SaveUserConfiguration.
        /// </summary>
        public void WriteUserLegacyToxPDXConfig(UserConfig userConfig, string configFile)
        {
            SaveTrace.DevOutput("WriteUserLegacyToxPDXConfig Starting");
            // Convert.ToString of a Guid gives the hyphenated 36-character form, which the new
            // Guid(string) calls elsewhere in this class parse back.
            WriteINI("Configuration", "SavedGUID", Convert.ToString(userConfig.SavedGUID), configFile);

            SaveTrace.DevOutput("WriteUserLegacyToxPDXConfig Exiting");
        }

        /// <summary>
        /// Fills config from an INI file and returns the same object. Numeric keys that are missing
        /// read as 0, because GetINI returns null and Convert.ToInt32 turns a null string into 0;
        /// missing text keys become null.
        /// </summary>
        public Config LoadLegacyConfigFileInfo(string configFile, Config config)
        {
            SaveTrace.DevOutput("LoadLegacyConfigFileInfo Starting");

            config.Action = Convert.ToInt32(GetINI("Configuration", "Action", configFile));
            // The two version keys are read before any URL, because they decide which Config
            // fields receive the BaseInternetURL/InternetURL and BaseIntranetURL/IntranetURL
            // values.
            config.InternetHCSVersion = Convert.ToInt32(GetINI("Configuration", "InternetHCSVersion", configFile));
            config.IntranetHCSVersion = Convert.ToInt32(GetINI("Configuration", "IntranetHCSVersion", configFile));

            if (config.InternetHCSVersion == 1)
            {
                config.InternetHCS20URL = GetINI("Configuration", "BaseInternetURL", configFile);
                config.InternetHCS20SubURL = GetINI("Configuration", "InternetURL", configFile);
            }
            else if (config.InternetHCSVersion == 2)
            {
                config.InternetHCS20WSURL = GetINI("Configuration", "BaseInternetURL", configFile);
                config.InternetHCS20WSSubURL = GetINI("Configuration", "InternetURL", configFile);
            }

            if (config.IntranetHCSVersion == 1)
            {
                config.IntranetHCS20URL = GetINI("Configuration", "BaseIntranetURL", configFile);
                config.IntranetHCS20SubURL = GetINI("Configuration", "IntranetURL", configFile);
            }
            else if (config.IntranetHCSVersion == 2)
            {
                config.IntranetHCS20WSURL = GetINI("Configuration", "BaseIntranetURL", configFile);
                config.IntranetHCS20WSSubURL = GetINI("Configuration", "IntranetURL", configFile);
            }

            config.Browser = GetINI("Configuration", "Browser", configFile);
            config.Institution = GetINI("Configuration", "Institution", configFile);
            // Password is copied as stored; since WriteLegacyToxPDXConfig writes it empty and
            // GetINI returns null for an empty value, this normally sets Password to null.
            config.Password = GetINI("Configuration", "Password", configFile);
            config.SaveLocation = GetINI("Configuration", "SaveLocation", configFile);
            config.SearchType = Convert.ToInt32(GetINI("Configuration", "SearchType", configFile));
            config.Source = GetINI("Configuration", "Source", configFile);
            config.Username = GetINI("Configuration", "Username", configFile);
            config.HCSSource = Convert.ToInt32(GetINI("Configuration", "HCSSource", configFile));

            SaveTrace.DevOutput("LoadLegacyConfigFileInfo Exiting");
            return config;
        }

        #endregion

        #region Read INI

        /// <summary>
        /// Returns the value of INIKEY in INISECTION, or null when the key, the section or the file
        /// is missing. An empty value also gives a count of zero, so a key written as Username=
        /// reads back as null rather than an empty string. Values longer than 255 characters are
        /// cut to fit the 256-character buffer.
        /// </summary>
        public string GetINI(string INISECTION, string INIKEY, string INIFILE)
        {
            SaveTrace.DevOutput("GetINI Starting");
            int INISIZE = 256;
            StringBuilder INIBUFFER = new StringBuilder(INISIZE);
            string returnValue = "";

            if (GetPrivateProfileString(INISECTION, INIKEY, returnValue, INIBUFFER, INISIZE, INIFILE) != 0)
            {
                SaveTrace.DevOutput("GetINI Exiting");
                return INIBUFFER.ToString();
            }
            SaveTrace.DevOutput("GetINI Exiting");
            return null;
        }

        /// <summary>
        /// Writes or replaces one key; a null NEWVALUE removes the key rather than writing an empty
        /// value.
        /// </summary>
        public void WriteINI(string INISECTION, string INIKEY, string NEWVALUE, string INIFILE)
        {
            SaveTrace.DevOutput("WriteINI Starting");
            WritePrivateProfileString(INISECTION, INIKEY, NEWVALUE, INIFILE);
            SaveTrace.DevOutput("WriteINI Exiting");
        }

        #endregion


        #region Build Configuration Files

        /// <summary>
        /// Builds the working Config at start-up in a fixed order. config.json is read and its
        /// password restored first, then the fields ToxPDX.cfg holds are copied over it, so for
        /// those fields the INI file wins; fields the INI file does not carry, such as the timeouts
        /// and web-service Get URLs, keep their JSON values. Finally a SavedGUID key is added to
        /// the INI file if it lacks one.
        /// </summary>
        public Config ToxPDXConfigurationLoad(Config config, AppDefaults appDefaults, string pathToConfigFile)
        {
            SaveTrace.DevOutput("ToxPDXConfigurationLoad Starting");

            // config.json is read from the application folder, while ToxPDX.cfg is read from
            // pathToConfigFile; the SavedGUID check below again uses the application folder.
            config = DeserializeJSONToObject(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.json"), config, appDefaults.FileErrorRetryAttempts);
            // Runs before the INI copy, so a password taken from ToxPDX.cfg by
            // CopyLegacyConfigToConfig is not passed through DecryptPassword.
            DecryptPassword(config);

            LegacyConfig legacyConfig = new LegacyConfig();
            legacyConfig = ReadInLegacyConfigData(legacyConfig, Path.Combine(pathToConfigFile, "ToxPDX.cfg"));
            config = CopyLegacyConfigToConfig(legacyConfig, config);
            CheckForSavedGUIDInLegacyConfig(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ToxPDX.cfg"));

            SaveTrace.DevOutput("ToxPDXConfigurationLoad Exiting");
            return config;
        }

        /// <summary>
        /// Reads userconfig.json from config.SaveLocation, retrying up to
        /// config.FileErrorRetryAttempts times; if every read fails, the UserConfig passed in is
        /// returned unchanged.
        /// </summary>
        public UserConfig LoadUserConfiguration(UserConfig userConfig, Config config, AppDefaults appDefaults, string pathToLegacyConfigFile)
        {
            SaveTrace.DevOutput("LoadUserConfiguration Starting");

            userConfig = DeserializeJSONToObject(Path.Combine(config.SaveLocation, "userconfig.json"), userConfig, config.FileErrorRetryAttempts);

            SaveTrace.DevOutput("LoadUserConfiguration Exiting");
            return userConfig;
        }

        /// <summary>
        /// Returns the SavedGUID from userconfig.json in path, or Guid.Empty when the file does not
        /// exist. If the file exists but cannot be read, the result is whatever a newly constructed
        /// UserConfig holds, because DeserializeJSONToObject then hands back that fresh object.
        /// </summary>
        public Guid RetrieveJSONUserConfigSavedGuid(string path, int? fileErrorRetryAttempts)
        {
            SaveTrace.DevOutput("RetrieveJSONUserConfigSavedGuid Exiting");

            Guid savedGuid = Guid.Empty;
            if (File.Exists(Path.Combine(path, "userconfig.json")))
            {
                UserConfig userConfig = new UserConfig();
                userConfig = DeserializeJSONToObject(Path.Combine(path, "userconfig.json"), userConfig, fileErrorRetryAttempts);
                savedGuid = userConfig.SavedGUID;
            }

            SaveTrace.DevOutput("RetrieveJSONUserConfigSavedGuid Exiting");
            return savedGuid;
        }

        /// <summary>
        /// Creates ToxPDX.cfg in the application folder from AppDefaults after telling the user no
        /// configuration was found. The file holds exactly one [Configuration] section: internet
        /// URLs come from the web-service defaults and intranet URLs from the HCS20 defaults,
        /// Password and Username are blank, and SavedGUID is Guid.Empty, which CheckForSavedGUID
        /// treats as no saved GUID.
        /// </summary>
        public void BuildToxPDXLegacyConfigFromScratch(AppDefaults appDefaults)
        {
            SaveTrace.DevOutput("BuildToxPDXLegacyConfigFromScratch Starting");
            MessageBox.Show("A existing configuration for ToxPDX was not found." + Environment.NewLine + Environment.NewLine +
                            "ToxPDX will be set to default values. Please update the configuration as needed." + Environment.NewLine + Environment.NewLine +
                            "For more information please visit the following online help page:" + Environment.NewLine +
                            "http://help.vendor.example/#!toxpdxconfigurationscreen.htm", "ToxPDX Configuration", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            // File.Create truncates any existing file, and Close releases its handle at once;
            // AppendAllText could not open the file while that FileStream is still open.
            File.Create(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ToxPDX.cfg")).Close();
            string configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ToxPDX.cfg");
            File.AppendAllText(configFile, "[Configuration]" + Environment.NewLine +
                "Action=" + appDefaults.Action.ToString() + Environment.NewLine +
                "BaseInternetURL=" + appDefaults.InternetHCS20WSURL + Environment.NewLine +
                "BaseIntranetURL=" + appDefaults.IntranetHCS20URL + Environment.NewLine +
                "Browser=" + appDefaults.Browser + Environment.NewLine +
                "Institution=" + appDefaults.Institution + Environment.NewLine +
                "InternetURL=" + appDefaults.InternetHCS20WSSubURL + Environment.NewLine +
                "IntranetURL=" + appDefaults.IntranetHCS20SubURL + Environment.NewLine +
                "InternetHCSVersion=" + appDefaults.InternetHCSVersion.ToString() + Environment.NewLine +
                "IntranetHCSVersion=" + appDefaults.IntranetHCSVersion.ToString() + Environment.NewLine +
                "Password=" + string.Empty + Environment.NewLine +
                "SaveLocation=" + appDefaults.SaveLocation + Environment.NewLine +
                "SearchType=" + appDefaults.SearchType.ToString() + Environment.NewLine +
                "Source=" + appDefaults.Source + Environment.NewLine +
                "Username=" + string.Empty + Environment.NewLine +
                "HCSSource=" + appDefaults.HCSSource.ToString() + Environment.NewLine +
                "SavedGUID=" + Guid.Empty.ToString() + Environment.NewLine
                );
            SaveTrace.DevOutput("BuildToxPDXLegacyConfigFromScratch Exiting");
        }

        /// <summary>
        /// Rebuilds ToxPDX.cfg from a config.json file, the reverse of BuildToxPDXJSONConfig. The
        /// URL pair written for each side follows that side's HCS version as
        /// WriteLegacyToxPDXConfig chooses it, and stays empty for any other version. Password is
        /// written blank, and SavedGUID is taken from userconfig.json in the configured save
        /// location, or Guid.Empty when that file is absent.
        /// </summary>
        public void BuildToxPDXLegacyConfigFileFromJSON(AppDefaults appDefaults, string pathToConfigJSONFile)
        {
            SaveTrace.DevOutput("BuildToxPDXLegacyConfigFileFromJSON Starting");

            Config config = new Config();
            config = DeserializeJSONToObject<Config>(pathToConfigJSONFile, config, appDefaults.FileErrorRetryAttempts);
            DecryptPassword(config);

            string baseInternetURL = String.Empty;
            string internetURL = String.Empty;
            string baseIntranetURL = String.Empty;
            string intranetURL = String.Empty;

            if(config.InternetHCSVersion == 1)
            {
                baseInternetURL = config.InternetHCS20URL;
                internetURL = config.InternetHCS20SubURL;
            }
            else if(config.InternetHCSVersion == 2)
            {
                baseInternetURL = config.InternetHCS20WSURL;
                internetURL = config.InternetHCS20WSSubURL;
            }

            if(config.IntranetHCSVersion == 1)
            {
                baseIntranetURL = config.IntranetHCS20URL;
                intranetURL = config.IntranetHCS20SubURL;
            }
            else if(config.IntranetHCSVersion == 2)
            {
                baseIntranetURL = config.IntranetHCS20WSURL;
                intranetURL = config.IntranetHCS20WSSubURL;
            }

            // The file is emptied before appending, so no keys from an older ToxPDX.cfg survive.
            File.Create(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ToxPDX.cfg")).Close();
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ToxPDX.cfg"), "[Configuration]" + Environment.NewLine +
                "Action=" + config.Action.ToString() + Environment.NewLine +
                "BaseInternetURL=" + baseInternetURL + Environment.NewLine +
                "BaseIntranetURL=" + baseIntranetURL + Environment.NewLine +
                "Browser=" + config.Browser + Environment.NewLine +
                "Institution=" + config.Institution + Environment.NewLine +
                "InternetURL=" + internetURL + Environment.NewLine +
                "IntranetURL=" + intranetURL + Environment.NewLine +
                "InternetHCSVersion=" + config.InternetHCSVersion.ToString() + Environment.NewLine +
                "IntranetHCSVersion=" + config.IntranetHCSVersion.ToString() + Environment.NewLine +
                "Password=" + string.Empty + Environment.NewLine +
                "SaveLocation=" + config.SaveLocation + Environment.NewLine +
                "SearchType=" + config.SearchType.ToString() + Environment.NewLine +
                "Source=" + config.Source + Environment.NewLine +
                "Username=" + config.Username + Environment.NewLine +
                "HCSSource=" + config.HCSSource.ToString() + Environment.NewLine +
                "SavedGUID=" + RetrieveJSONUserConfigSavedGuid(config.SaveLocation, config.FileErrorRetryAttempts).ToString() + Environment.NewLine
                );

            SaveTrace.DevOutput("BuildToxPDXLegacyConfigFileFromJSON Exiting");
        }

        /// <summary>
        /// Copies each key of the [Configuration] section into a LegacyConfig with no version
        /// logic; the version mapping happens later in CopyLegacyConfigToConfig. Missing numeric
        /// keys become 0, and missing or empty text keys become null, following GetINI and
        /// Convert.ToInt32.
        /// </summary>
        public LegacyConfig ReadInLegacyConfigData(LegacyConfig legacyConfig, string pathToConfigFile)
        {
            SaveTrace.DevOutput("ReadInLegacyConfigData Exiting");

            legacyConfig.Action = Convert.ToInt32(GetINI("Configuration", "Action", pathToConfigFile));
            legacyConfig.BaseInternetURL = GetINI("Configuration", "BaseInternetURL", pathToConfigFile);
            legacyConfig.BaseIntranetURL = GetINI("Configuration", "BaseIntranetURL", pathToConfigFile);
            legacyConfig.Browser = GetINI("Configuration", "Browser", pathToConfigFile);
            legacyConfig.Institution = GetINI("Configuration", "Institution", pathToConfigFile);
            legacyConfig.InternetURL = GetINI("Configuration", "InternetURL", pathToConfigFile);
            legacyConfig.IntranetURL = GetINI("Configuration", "IntranetURL", pathToConfigFile);
            legacyConfig.InternetHCSVersion = Convert.ToInt32(GetINI("Configuration", "InternetHCSVersion", pathToConfigFile));
            legacyConfig.IntranetHCSVersion = Convert.ToInt32(GetINI("Configuration", "IntranetHCSVersion", pathToConfigFile));
            legacyConfig.Password = GetINI("Configuration", "Password", pathToConfigFile);
            legacyConfig.SaveLocation = GetINI("Configuration", "SaveLocation", pathToConfigFile);
            legacyConfig.SearchType = Convert.ToInt32(GetINI("Configuration", "SearchType", pathToConfigFile));
            legacyConfig.Source = GetINI("Configuration", "Source", pathToConfigFile);
            legacyConfig.Username = GetINI("Configuration", "Username", pathToConfigFile);
            legacyConfig.HCSSource = Convert.ToInt32(GetINI("Configuration", "HCSSource", pathToConfigFile));

            SaveTrace.DevOutput("ReadInLegacyConfigData Exiting");
            return legacyConfig;
        }

        /// <summary>
        /// Upgrades an older ToxPDX.cfg in place. When a side's HCS version key is missing or 0
        /// (both read as 0), that side is switched to version 2 and its two URL keys are
        /// overwritten with the web-service defaults; a version of 1 or 2 is left alone. For
        /// example, a file with no InternetHCSVersion key gains InternetHCSVersion=2 plus the
        /// default BaseInternetURL and InternetURL.
        /// </summary>
        public void CheckForOutOfDateLegacySettings(AppDefaults appDefaults, string completePathToConfigFile)
        {
            SaveTrace.DevOutput("CheckForOutOfDateLegacySettings Starting");

            if(Convert.ToInt32(GetINI("Configuration", "InternetHCSVersion", completePathToConfigFile)) == 0)
            {
                WriteINI("Configuration", "InternetHCSVersion", "2", completePathToConfigFile);
                WriteINI("Configuration", "BaseInternetURL", appDefaults.InternetHCS20WSURL, completePathToConfigFile);
                WriteINI("Configuration", "InternetURL", appDefaults.InternetHCS20WSSubURL, completePathToConfigFile);
            }

            if(Convert.ToInt32(GetINI("Configuration", "IntranetHCSVersion", completePathToConfigFile)) == 0)
            {
                WriteINI("Configuration", "IntranetHCSVersion", "2", completePathToConfigFile);
                WriteINI("Configuration", "BaseIntranetURL", appDefaults.IntranetHCS20WSURL, completePathToConfigFile);
                WriteINI("Configuration", "IntranetURL", appDefaults.IntranetHCS20WSSubURL, completePathToConfigFile);
            }
            SaveTrace.DevOutput("CheckForOutOfDateLegacySettings Starting");
        }

        /// <summary>
        /// Moves the flat INI values into Config and returns appConfig. BaseInternetURL/InternetURL
        /// land in the HCS20 fields for version 1 or the HCS20WS fields for version 2; the other
        /// version's fields, and any field the INI file lacks, keep what appConfig already held.
        /// With any other version number neither pair is copied.
        /// </summary>
        public Config CopyLegacyConfigToConfig(LegacyConfig legacyConfig, Config appConfig)
        {
            SaveTrace.DevOutput("CopyLegacyConfigToConfig Starting");

            appConfig.Action = legacyConfig.Action;
            appConfig.InternetHCSVersion = legacyConfig.InternetHCSVersion;
            appConfig.IntranetHCSVersion = legacyConfig.IntranetHCSVersion;

            if(appConfig.InternetHCSVersion == 1)
            {
                appConfig.InternetHCS20URL = legacyConfig.BaseInternetURL;
                appConfig.InternetHCS20SubURL = legacyConfig.InternetURL;
            }
            else if(appConfig.InternetHCSVersion == 2)
            {
                appConfig.InternetHCS20WSURL = legacyConfig.BaseInternetURL;
                appConfig.InternetHCS20WSSubURL = legacyConfig.InternetURL;
            }

            if(appConfig.IntranetHCSVersion == 1)
            {
                appConfig.IntranetHCS20URL = legacyConfig.BaseIntranetURL;
                appConfig.IntranetHCS20SubURL = legacyConfig.IntranetURL;
            }
            else if(appConfig.IntranetHCSVersion == 2)
            {
                appConfig.IntranetHCS20WSURL = legacyConfig.BaseIntranetURL;
                appConfig.IntranetHCS20WSSubURL = legacyConfig.IntranetURL;
            }

            appConfig.Browser = legacyConfig.Browser;
            appConfig.Institution = legacyConfig.Institution;
            // A ToxPDX.cfg written before the password moved to config.json alone still holds it.
            if (!string.IsNullOrEmpty(legacyConfig.Password))
                appConfig.Password = legacyConfig.Password;
            appConfig.SaveLocation = legacyConfig.SaveLocation;
            appConfig.SearchType = legacyConfig.SearchType;
            appConfig.Source = legacyConfig.Source;
            // Username is copied even when the INI value is null, unlike Password, so an empty
            // Username key clears the value that came from config.json.
            appConfig.Username = legacyConfig.Username;
            appConfig.HCSSource = legacyConfig.HCSSource;

            SaveTrace.DevOutput("CopyLegacyConfigToConfig Exiting");
            return appConfig;
        }

        /// <summary>
        /// Fills each URL field that is null or empty from AppDefaults, for both HCS versions and
        /// both sides, including the Get sub-URLs, and leaves fields that are already set alone.
        /// </summary>
        public Config AssignDefaultToNullConfigProperties(Config config, AppDefaults appDefaults)
        {
            SaveTrace.DevOutput("AssignDefaultToNullConfigProperties Starting");

            if (config.InternetHCS20URL == null || config.InternetHCS20URL == string.Empty)
            {
                config.InternetHCS20URL = appDefaults.InternetHCS20URL;
            }
            if (config.InternetHCS20SubURL == null || config.InternetHCS20SubURL == string.Empty)
            {
                config.InternetHCS20SubURL = appDefaults.InternetHCS20SubURL;
            }
            if (config.InternetHCS20WSURL == null || config.InternetHCS20WSURL == string.Empty)
            {
                config.InternetHCS20WSURL = appDefaults.InternetHCS20WSURL;
            }
            if (config.InternetHCS20WSSubURL == null || config.InternetHCS20WSSubURL == string.Empty)
            {
                config.InternetHCS20WSSubURL = appDefaults.InternetHCS20WSSubURL;
            }
            if (config.InternetHCS20WSGetSubURL == null || config.InternetHCS20WSGetSubURL == string.Empty)
            {
                config.InternetHCS20WSGetSubURL = appDefaults.InternetHCS20WSGetSubURL;
            }
            if (config.IntranetHCS20URL == null || config.IntranetHCS20URL == string.Empty)
            {
                config.IntranetHCS20URL = appDefaults.IntranetHCS20URL;
            }
            if (config.IntranetHCS20SubURL == null || config.IntranetHCS20SubURL == string.Empty)
            {
                config.IntranetHCS20SubURL = appDefaults.IntranetHCS20SubURL;
            }
            if (config.IntranetHCS20WSURL == null || config.IntranetHCS20WSURL == string.Empty)
            {
                config.IntranetHCS20WSURL = appDefaults.IntranetHCS20WSURL;
            }
            if (config.IntranetHCS20WSSubURL == null || config.IntranetHCS20WSSubURL == string.Empty)
            {
                config.IntranetHCS20WSSubURL = appDefaults.IntranetHCS20WSSubURL;
            }
            if (config.IntranetHCS20WSGetSubURL == null || config.IntranetHCS20WSGetSubURL == string.Empty)
            {
                config.IntranetHCS20WSGetSubURL = appDefaults.IntranetHCS20WSGetSubURL;
            }
            SaveTrace.DevOutput("AssignDefaultToNullConfigProperties Exiting");
            return config;
        }

        /// <summary>
        /// Creates config.json from ToxPDX.cfg in pathToConfigFile. The INI file is first upgraded
        /// by CheckForOutOfDateLegacySettings, then read and copied into a fresh Config.
        /// SetExtendedConfigProperties next replaces the web-service URL fields with defaults, so
        /// on a version 2 side the URLs copied from the INI file are overwritten at this step;
        /// AssignDefaultToNullConfigProperties then fills whatever is still empty. The password
        /// passes through EncryptPassword before saving, and no message box is shown.
        /// </summary>
        public void BuildToxPDXJSONConfig(AppDefaults appDefaults, string pathToConfigFile)
        {
            SaveTrace.DevOutput("BuildToxPDXJSONConfig Starting");
            CheckForOutOfDateLegacySettings(appDefaults, Path.Combine(pathToConfigFile, "ToxPDX.cfg"));

            LegacyConfig legacyConfiguration = new LegacyConfig();
            legacyConfiguration = ReadInLegacyConfigData(legacyConfiguration, Path.Combine(pathToConfigFile, "ToxPDX.cfg"));

            Config config = new Config();
            config = CopyLegacyConfigToConfig(legacyConfiguration, config);
            config = SetExtendedConfigProperties(config, appDefaults);
            config = AssignDefaultToNullConfigProperties(config, appDefaults);

            EncryptPassword(config);
            // fileName is already a combined path here; when pathToConfigFile is rooted,
            // Path.Combine inside SerializeObjectToJSON keeps it as given.
            SerializeObjectToJSON<Config>(config, pathToConfigFile, Path.Combine(pathToConfigFile, "config.json"), false);
            SaveTrace.DevOutput("BuildToxPDXJSONConfig Exiting");
        }
        
        /// <summary>
        /// Creates userconfig.json in config.SaveLocation from AppDefaults plus the SavedGUID
        /// stored in the INI file. new Guid throws on a null or malformed string, so this requires
        /// a SavedGUID key that holds a valid GUID, which CheckForSavedGUIDInLegacyConfig provides
        /// by adding Guid.Empty when the key is absent.
        /// </summary>
        public void BuildUserConfigurationFile(UserConfig userConfig, Config config, AppDefaults appDefaults, string pathToLegacyConfigFile)
        {
            SaveTrace.DevOutput("BuildUserConfigurationFile Starting");

            userConfig = RetrieveDefaultUserConfiguration(userConfig, appDefaults, pathToLegacyConfigFile);
            // Overrides the SavedGUID that RetrieveDefaultUserConfiguration set, which falls back
            // to Guid.Empty when ToxPDX.cfg is not in the application folder.
            userConfig.SavedGUID = new Guid(GetINI("Configuration", "SavedGUID", pathToLegacyConfigFile));

            SerializeObjectToJSON<UserConfig>(userConfig, config.SaveLocation, "userconfig.json", false);
            SaveTrace.DevOutput("BuildUserConfigurationFile Exiting");
        }

        /// <summary>
        /// Overwrites these Config fields with their AppDefaults values unconditionally, unlike
        /// AssignDefaultToNullConfigProperties, which only fills gaps; the four web-service URL
        /// fields are among them.
        /// </summary>
        public Config SetExtendedConfigProperties(Config config, AppDefaults appDefaults)
        {
            SaveTrace.DevOutput("SetExtendedConfigProperties Starting");
            config.AllowMultipleInstances = appDefaults.AllowMultipleInstances;
            config.CaseTool = appDefaults.CaseTool;
            config.DocType = appDefaults.DocType;
            config.EnableTrace = appDefaults.EnableTrace;
            config.FileErrorRetryAttempts = appDefaults.FileErrorRetryAttempts;
            config.InternetHCS20WSURL = appDefaults.InternetHCS20WSURL;
            config.InternetHCS20WSSubURL = appDefaults.InternetHCS20WSSubURL;
            config.IntranetHCS20WSURL = appDefaults.IntranetHCS20WSURL;
            config.IntranetHCS20WSSubURL = appDefaults.IntranetHCS20WSSubURL;
            config.InternetHCS20WSGetSubURL = appDefaults.InternetHCS20WSGetSubURL;
            config.IntranetHCS20WSGetSubURL = appDefaults.IntranetHCS20WSGetSubURL;
            config.LastDownload = appDefaults.LastDownload;
            config.ResponseFormat = appDefaults.ResponseFormat;
            config.SharedEnvironment = appDefaults.SharedEnvironment;
            config.SharedEnvPDXTimeout = appDefaults.SharedEnvPDXTimeout;
            config.TerminateOnTitle = appDefaults.TerminateOnTitle;
            config.UseDefaultBrowser = appDefaults.UseDefaultBrowser;
            SaveTrace.DevOutput("SetExtendedConfigProperties Exiting");
            return config;
        }

        /// <summary>
        /// Seeds window and tray settings from AppDefaults and picks SavedGUID from configFile. The
        /// existence check looks at ToxPDX.cfg in the application folder, but the key is read from
        /// configFile; a missing key or file gives Guid.Empty, while a malformed value makes new
        /// Guid throw.
        /// </summary>
        public UserConfig RetrieveDefaultUserConfiguration(UserConfig userConfig, AppDefaults appDefaults, string configFile)
        {
            SaveTrace.DevOutput("RetrieveDefaultUserConfiguration Starting");
            userConfig.ScreenWorkingArea = appDefaults.ScreenWorkingArea;
            userConfig.MinimizedToSystemTray = appDefaults.MinimizedToSystemTray;
            userConfig.ToxPDXFormBackColor = appDefaults.ToxPDXFormBackColor;
            userConfig.ToxPDXFormLocation = appDefaults.ToxPDXFormLocation;
            userConfig.ToxPDXFormOpacity = appDefaults.ToxPDXFormOpacity;

            if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ToxPDX.cfg")))
            {
                if(GetINI("Configuration", "SavedGUID", configFile) == null)
                {
                    userConfig.SavedGUID = Guid.Empty;
                }
                else
                {
                    userConfig.SavedGUID = new Guid(GetINI("Configuration", "SavedGUID", configFile));
                }
            }
            else
            {
                userConfig.SavedGUID = Guid.Empty;
            }

            SaveTrace.DevOutput("RetrieveDefaultUserConfiguration Exiting");
            return userConfig;
        }
        #endregion
        
        /// <summary>
        /// Adds SavedGUID with Guid.Empty when the key is missing or empty. The line is appended at
        /// the end of the file, which places it inside [Configuration] for the files built by this
        /// class, since that is their only section.
        /// </summary>
        public void CheckForSavedGUIDInLegacyConfig(string pathToConfigFile)
        {
            SaveTrace.DevOutput("CheckForSavedGUIDParameter Starting");

            if(GetINI("Configuration", "SavedGUID", pathToConfigFile) == null)
            {
                File.AppendAllText(pathToConfigFile, "SavedGUID=" + Guid.Empty.ToString() + Environment.NewLine);
            }

            SaveTrace.DevOutput("CheckForSavedGUIDParameter Exiting");
        }

        /// <summary>
        /// Prepares config for BuildURL by encoding in place, so it must run once per new search
        /// term; a second call would encode the already encoded text again. For an imprint search
        /// the term is split on commas, and each part is trimmed, has * replaced by ^partial and is
        /// URL-encoded; the first part becomes ImprintSide1, the second ImprintSide2, and any
        /// further parts are dropped. For example, "AB 12*, X" gives ImprintSide1 "AB+12%5epartial"
        /// and ImprintSide2 "X".
        /// </summary>
        public void FormatSearchString(Config config)
        {
            SaveTrace.DevOutput("FormatSearchString Starting");
            if (config.SearchType == (int)Config.SearchTypeLabel.Imprint)
            {
                List<string> imprints = config.SearchTerm.Split(',').ToList();
                for (int i = 0; i < imprints.Count; i++)
                {
                    imprints[i] = imprints[i].Trim();
                    imprints[i] = imprints[i].Replace("*", "^partial");
                    imprints[i] = HttpUtility.UrlEncode(imprints[i]);
                }

                config.ImprintSide1 = imprints[0];
                if(imprints.Count > 1)
                {
                    config.ImprintSide2 = imprints[1];
                }
                else
                {
                    // Set explicitly so that BuildURL's test against string.Empty drops the
                    // ImprintSide2 parameter when only one side was entered.
                    config.ImprintSide2 = string.Empty;
                }
            }
            else
            {
                config.SearchTerm = HttpUtility.UrlEncode(config.SearchTerm);
            }
            SaveTrace.DevOutput("FormatSearchString Exiting");
        }

        /// <summary>
        /// Builds the lookup URL for the active source: HCSSource 0 uses the internet settings and
        /// 1 the intranet settings, and any other value returns an empty string. The base and sub
        /// URL are joined and action= is appended directly, so the sub URL must end with its own ?
        /// or &amp;. Version 2 adds pdxRefID, the same CaseTool_GUID value that the Get URL
        /// builders send later; version 1 adds case and saveLocation instead.
        /// </summary>
        public string BuildURL(Config config)
        {
            SaveTrace.DevOutput("BuildURL Starting");
            string url = "";

            if (config.HCSSource == 0)
            {
                if (config.InternetHCSVersion == 1)
                {
                    url += config.InternetHCS20URL + config.InternetHCS20SubURL;
                }
                else if (config.InternetHCSVersion == 2)
                {
                    url += config.InternetHCS20WSURL + config.InternetHCS20WSSubURL;
                }

                // For example, a version 2 internet lookup with base B, sub URL S?, ActionString
                // A, search term T, CaseTool C, GUID G, Source R, SearchTypeString Y and no
                // username yields BS?action=A&SearchTerm=T&pdxRefID=C_G&source=R&SearchType=Y.
                url = string.Format("{0}action={1}", url, config.ActionString);

                if (config.SearchType == (int)Config.SearchTypeLabel.Imprint)
                {
                    if(config.ImprintSide2 == string.Empty)
                    {
                        url += "&ImprintSide1=" + config.ImprintSide1;
                    }
                    else
                    {
                        url += "&ImprintSide1=" + config.ImprintSide1 + "&ImprintSide2=" + config.ImprintSide2;
                    }
                }
                else
                {
                    // SearchTerm is appended as it stands; FormatSearchString is what encodes it.
                    url += "&SearchTerm=" + config.SearchTerm;
                }

                if (config.InternetHCSVersion == 2)
                {
                    string pdxRefID = string.Format("{0}_{1}", config.CaseTool, config.GUID);
                    url = string.Format("{0}&pdxRefID={1}", url, pdxRefID);
                }

                url = string.Format("{0}&source={1}", url, config.Source);

                // Credentials ride in the institution value: institution, username and password
                // are each URL-encoded and joined with ^, giving institution=I^U^P.
                if (!string.IsNullOrWhiteSpace(config.Username))
                {
                    url = string.Format("{0}&institution={1}", url, HttpUtility.UrlEncode(config.Institution));
                    url = string.Format("{0}^{1}^{2}", url, HttpUtility.UrlEncode(config.Username), HttpUtility.UrlEncode(config.Password));
                }

                url = string.Format("{0}&SearchType={1}", url, config.SearchTypeString);

                if(config.InternetHCSVersion == 1 && !string.IsNullOrEmpty(config.CaseNumber))
                {
                    url += "&case=" + config.CaseNumber;
                }

                if(config.InternetHCSVersion == 1)
                {
                    // SaveLocation is appended without URL encoding.
                    url = string.Format("{0}&saveLocation={1}", url, config.SaveLocation);
                }
            }
            else if (config.HCSSource == 1)
            {
                // Same sequence as the internet branch, except that no source parameter is added.
                if (config.IntranetHCSVersion == 1)
                {
                    url += config.IntranetHCS20URL + config.IntranetHCS20SubURL;
                }
                else if (config.IntranetHCSVersion == 2)
                {
                    url += config.IntranetHCS20WSURL + config.IntranetHCS20WSSubURL;
                }

                url = string.Format("{0}action={1}", url, config.ActionString);

                if (config.SearchType == (int)Config.SearchTypeLabel.Imprint)
                {
                    if (config.ImprintSide2 == string.Empty)
                    {
                        url += "&ImprintSide1=" + config.ImprintSide1;
                    }
                    else
                    {
                        url += "&ImprintSide1=" + config.ImprintSide1 + "&ImprintSide2=" + config.ImprintSide2;
                    }
                }
                else
                {
                    url += "&SearchTerm=" + config.SearchTerm;
                }

                if (config.IntranetHCSVersion == 2)
                {
                    string pdxRefID = string.Format("{0}_{1}", config.CaseTool, config.GUID);
                    url = string.Format("{0}&pdxRefID={1}", url, pdxRefID);
                }

                if (!string.IsNullOrWhiteSpace(config.Username))
                {
                    url = string.Format("{0}&institution={1}", url, HttpUtility.UrlEncode(config.Institution));
                    url = string.Format("{0}^{1}^{2}", url, HttpUtility.UrlEncode(config.Username), HttpUtility.UrlEncode(config.Password));
                }

                url = string.Format("{0}&SearchType={1}", url, config.SearchTypeString);

                if (config.IntranetHCSVersion == 1 && !string.IsNullOrEmpty(config.CaseNumber))
                {
                    url += "&case=" + config.CaseNumber;
                }

                if (config.IntranetHCSVersion == 1)
                {
                    url = string.Format("{0}&saveLocation={1}", url, config.SaveLocation);
                }
            }

            SaveTrace.DevOutput("BuildURL Exiting");
            return url;
        }

        public Guid GenerateGUID()
        {
            SaveTrace.DevOutput("GenerateGUID Starting");
            Guid guid = Guid.NewGuid();
            SaveTrace.DevOutput("GenerateGUID Exiting");
            return guid;
        }

        /// <summary>
        /// Builds the web-service Get request for an earlier lookup. It always uses the HCS20WS
        /// base and Get sub URL, whatever InternetHCSVersion says, and rebuilds pdxRefID as
        /// CaseTool_GUID, so config.CaseTool and config.GUID must still hold the values BuildURL
        /// used. Credentials are added in the same I^U^P form as in BuildURL, and only when
        /// Username is not blank.
        /// </summary>
        public string BuildInternetGetURL(Config config)
        {
            SaveTrace.DevOutput("BuildInternetGetURL Starting");
            string pdxRefID = string.Format("{0}_{1}", config.CaseTool, config.GUID);
            string url;

            if (string.IsNullOrWhiteSpace(config.Username))
            {
                url = string.Format("{0}{1}pdxRefID={2}&docType={3}&responseFormat={4}",
                    config.InternetHCS20WSURL, config.InternetHCS20WSGetSubURL, pdxRefID, config.DocType, config.ResponseFormat);
            }
            else
            {
                url = string.Format("{0}{1}pdxRefID={2}&docType={3}&institution={4}^{5}^{6}&responseFormat={7}",
                   config.InternetHCS20WSURL, config.InternetHCS20WSGetSubURL, pdxRefID, config.DocType, HttpUtility.UrlEncode(config.Institution), HttpUtility.UrlEncode(config.Username), HttpUtility.UrlEncode(config.Password), config.ResponseFormat);
            }

            SaveTrace.DevOutput("BuildInternetGetURL Exiting");
            return url;
        }

        /// <summary>
        /// Intranet counterpart of BuildInternetGetURL, identical apart from reading the intranet
        /// web-service fields.
        /// </summary>
        public string BuildIntranetGetURL(Config config)
        {
            SaveTrace.DevOutput("BuildIntranetGetURL Starting");

            string pdxRefID = string.Format("{0}_{1}", config.CaseTool, config.GUID);
            string url;

            if (string.IsNullOrWhiteSpace(config.Username))
            {
                url = string.Format("{0}{1}pdxRefID={2}&docType={3}&responseFormat={4}",
                    config.IntranetHCS20WSURL, config.IntranetHCS20WSGetSubURL, pdxRefID, config.DocType, config.ResponseFormat);
            }
            else
            {
                url = string.Format("{0}{1}pdxRefID={2}&docType={3}&institution={4}^{5}^{6}&responseFormat={7}",
                   config.IntranetHCS20WSURL, config.IntranetHCS20WSGetSubURL, pdxRefID, config.DocType, HttpUtility.UrlEncode(config.Institution), HttpUtility.UrlEncode(config.Username), HttpUtility.UrlEncode(config.Password), config.ResponseFormat);
            }

            SaveTrace.DevOutput("BuildIntranetGetURL Exiting");
            return url;
        }

        /// <summary>
        /// Opens url in a browser chosen by the active source's HCS version and the settings.
        /// Version 1 on the active side starts the iexplore executable; otherwise, with
        /// UseDefaultBrowser on, the URL itself is passed to Process.Start, and with it off
        /// config.Browser is started with the URL as its argument. Only that last path catches a
        /// launch failure and reports it through BrowserNotFoundMessage.
        /// </summary>
        public void LaunchBrowserLookup(Config config, string url)
        {
            SaveTrace.DevOutput("LaunchBrowserLookup Starting");
            if (((config.HCSSource == 0 && config.InternetHCSVersion == 1) || (config.HCSSource == 1 && config.IntranetHCSVersion == 1)))
            {
                Process.Start("iexplore", url);
            }
            else if (config.UseDefaultBrowser)
            {
                Process.Start(url);
            }
            else if (!config.UseDefaultBrowser)
            {
                try
                {
                    Process.Start(config.Browser, url);
                }
                catch(Exception ex)
                {
                    BrowserNotFoundMessage(ex);
                }
            }
            else
            {
                MessageBox.Show("No Browser Selected - Aborting Browser Launch");
            }
            SaveTrace.DevOutput("LaunchBrowserLookup Exiting");
        }
        
        /// <summary>
        /// Both the message box and the log concatenate e rather than e.Message, so they show the
        /// full exception text, including its stack trace.
        /// </summary>
        public void BrowserNotFoundMessage(Exception e)
        {
            SaveTrace.DevOutput("BrowserNotFoundMessage Starting");
            MessageBox.Show("The Browser selected could not be found or launched. Please ensure the browser selected is installed and working properly. Error: " + e);
            SaveErrorLog.Output("Error: The Internet browser selected could not be found or launched: " + e);
            SaveTrace.DevOutput("BrowserNotFoundMessage Exiting");
        }
        
        /// <summary>
        /// Creates the parent folder of path, not path itself, so it expects a file path: for a
        /// path ending in out\report.xml it creates the out folder. A folder that already exists is
        /// left as it is.
        /// </summary>
        public void CreateDirectory(string path)
        {
            SaveTrace.DevOutput("CreateDirectory Starting");
            new FileInfo(path).Directory.Create();
            SaveTrace.DevOutput("CreateDirectory Exiting");
        }
        
        /// <summary>
        /// Returns true when a response XML string has an ErrorCode element directly under a
        /// PDXGetDocumentResponse root, after logging the code and its ErrorDesc. XmlResolver is
        /// cleared before loading, so no external DTD or entity is fetched while parsing. Malformed
        /// XML makes LoadXml throw, which is not caught here.
        /// </summary>
        public bool CheckForErrorCode(string xmlString)
        {
            SaveTrace.DevOutput("CheckForErrorCode Starting");
            string[] holder = new string[2];
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xmlString);

            if (doc.SelectSingleNode("/PDXGetDocumentResponse/ErrorCode") != null)
            {
                foreach (XmlNode node in doc.SelectNodes("/PDXGetDocumentResponse"))
                {
                    // Requires an ErrorDesc element beside ErrorCode, since node[...] returns null
                    // when it is absent; the XPath can match only the document element, so holder
                    // ends with that node's values.
                    holder[0] = node["ErrorCode"].InnerText;
                    holder[1] = node["ErrorDesc"].InnerText;
                }

                SaveErrorLog.Output("Class: AppMethods.cs - Method: CheckForErrorCode - Error in Response File Found. Error Code: " + holder[0] + " - Error Description: " + holder[1]);
                SaveTrace.DevOutput("CheckForErrorCode Exiting");
                return true;
            }
            SaveTrace.DevOutput("CheckForErrorCode Exiting");
            return false;
        }

        /// <summary>
        /// Looks only at the top level of saveLocation; a missing folder makes Directory.GetFiles
        /// throw.
        /// </summary>
        public bool CheckIfXMLExists(string saveLocation)
        {
            SaveTrace.DevOutput("CheckIfXMLExists Starting");
            if (Directory.GetFiles(saveLocation, "*.xml").Length == 0)
            {
                SaveTrace.DevOutput("CheckIfXMLExists Exiting");
                return false;
            }
            else
            {
                SaveTrace.DevOutput("CheckIfXMLExists Exiting");
                return true;
            }
        }

        /// <summary>
        /// Returns the full path of one .xml file in saveLocation. The order Directory.GetFiles
        /// returns is not defined, so with several files any of them may come back. It requires at
        /// least one .xml file, as reported by CheckIfXMLExists, because fileArray[0] throws on an
        /// empty array.
        /// </summary>
        public string GetXMLFileName(string saveLocation)
        {
            SaveTrace.DevOutput("GetXMLFileName Starting");
            string[] fileArray = Directory.GetFiles(saveLocation, "*.xml");
            SaveTrace.DevOutput("GetXMLFileName Exiting");
            return fileArray[0];
        }

        /// <summary>
        /// Matches open forms by caption, exactly and case-sensitively, so two forms that share a
        /// caption cannot be told apart.
        /// </summary>
        public bool IsFormAlreadyOpen(string formNameText)
        {
            SaveTrace.DevOutput("IsFormAlreadyOpen Starting");
            foreach (Form frm in System.Windows.Forms.Application.OpenForms)
            {
                if (frm.Text == formNameText)
                {
                    SaveTrace.DevOutput("IsFormAlreadyOpen Exiting");
                    return true;
                }

            }
            SaveTrace.DevOutput("IsFormAlreadyOpen Exiting");
            return false;
        }

        public void DeleteXMLFilesFromDir(string saveLocation)
        {
            SaveTrace.DevOutput("DeleteXMLFilesFromDir Starting");
            // The check against product.xml compares the bare file name ordinally and
            // case-sensitively.
            foreach (string file in Directory.GetFiles(saveLocation, "*.xml"))
            {
                // product.xml is the saved answer for the case tool; DeleteProductXMLFile removes it.
                if (Path.GetFileName(file) != "product.xml")
                    File.Delete(file);
            }
            SaveTrace.DevOutput("DeleteXMLFilesFromDir Exiting");
        }

        /// <summary>
        /// The exact file name serves as the search pattern, so at most one file is found, and
        /// nothing is deleted when none exists.
        /// </summary>
        public void DeleteProductXMLFile(string directoryLocation)
        {
            SaveTrace.DevOutput("DeleteProductXMLFile Starting");
            foreach(string file in Directory.GetFiles(directoryLocation, "product.xml"))
            {
                File.Delete(file);
            }
            SaveTrace.DevOutput("DeleteProductXMLFile Exiting");
        }
        
        /// <summary>
        /// Deletes code2.txt from directoryLocation, retrying when the delete throws. With
        /// fileErrorRetryAttempts of 3 and a file that stays locked, each of the three attempts
        /// logs a trace line and waits 500 ms, and the third also shows a message box and logs
        /// "after 3 attempts". A successful delete leaves the loop at once without waiting, and a
        /// null retry count skips the loop so File.Delete is never tried.
        /// </summary>
        public void DeleteCode2TxtFile(string directoryLocation, int? fileErrorRetryAttempts)
        {
            SaveTrace.DevOutput("DeleteCode2TxtFile Starting");

            foreach(string file in Directory.GetFiles(directoryLocation, "code2.txt"))
            {
                int i = 0;
                while(i < fileErrorRetryAttempts)
                {
                    try
                    {
                        File.Delete(file);
                        break;
                    }
                    catch
                    {
                        SaveTrace.DevOutput("Class: AppMethods.cs - Method: DeleteCode2TxtFile - Unable to delete \"code2.txt\" file. Attempt: " + (i + 1));
                    }

                    System.Threading.Thread.Sleep(500);

                    // i counts from zero, so the last attempt is fileErrorRetryAttempts minus one;
                    // the message follows that attempt's wait.
                    if(i == fileErrorRetryAttempts - 1)
                    {
                        MessageBox.Show("ToxPDX was unable to delete the following file: " + Environment.NewLine + Environment.NewLine +
                            Path.Combine(directoryLocation, "code2.txt") + Environment.NewLine + Environment.NewLine + 
                            "Please ensure the file is not in use by another process.", "ToxPDX", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        SaveErrorLog.Output("Class: AppMethods.cs - Method: DeleteCode2TxtFile - Unable to delete the " + file + " after " + (i + 1) + " attempts.");
                    }
                    i++;
                }
            }

            SaveTrace.DevOutput("DeleteCode2TxtFile Exiting");
        }

        /// <summary>
        /// Errors are logged and not rethrown, so a failed delete does not stop the caller;
        /// File.Delete does not throw when the file is absent but its folder exists.
        /// </summary>
        public void DeleteSharedEnvKeyFile(string fullFilePath)
        {
            SaveTrace.DevOutput("DeleteSharedEnvKeyFile Starting");
            try
            {
                File.Delete(fullFilePath);
            }
            catch(Exception ex)
            {
                SaveErrorLog.Output("An error was encountered while attempting to delete shared location key files. Error: " + ex.Message);
            }
            SaveTrace.DevOutput("DeleteSharedEnvKeyFile Starting");
        }

        /// <summary>
        /// Assigning DataSource rebinds every control bound through bindingSource to the new
        /// object, so they show the values of config rather than those of the previous instance.
        /// </summary>
        public void ResetDataBindingSource(BindingSource bindingSource, object config)
        {
            SaveTrace.DevOutput("ResetDataBindingSource Starting");
            bindingSource.DataSource = config;
            SaveTrace.DevOutput("ResetDataBindingSource Exiting");
        }

        /// <summary>
        /// Returns whether the key file's time stamp is still fresh. The file's text, with trailing
        /// line breaks removed, goes through CASEncrypt.DecryptMemory, and the result is parsed as
        /// a date whose age is compared with a limit. Without a shared environment the limit is
        /// 3600 seconds: a stamp from 50 minutes ago is 3000 seconds old and passes, and one from
        /// 70 minutes ago fails. Any exception, including an unreadable or unparsable key, returns
        /// false.
        /// </summary>
        public bool CheckKey(Config config)
        {
            SaveTrace.DevOutput("CheckKey Starting");
            string key_1 = string.Empty;
            bool returnValue = false;

            if (!File.Exists(config.KeyFile))
            {
                returnValue = false;
                SaveTrace.DevOutput("CheckKey Exiting");
                return returnValue;
            }

            try
            {
                string key = string.Empty;
                // In a shared environment the key file is first copied into SaveLocation as
                // ToxPDX.key unless one is already there, and config.KeyFile is repointed at that
                // copy, so this and later calls read the copy. A failed copy is logged; if no copy
                // exists, the read below then throws and the method ends in false.
                if (config.SharedEnvironment)
                {
                    if (!File.Exists(Path.Combine(config.SaveLocation, "ToxPDX.key")))
                    {
                        try
                        {
                            File.Copy(config.KeyFile, Path.Combine(config.SaveLocation, "ToxPDX.key"));
                        }
                        catch (Exception ex)
                        {
                            SaveErrorLog.Output("There was an error copying the key file for a shared environment configuration. Error: " + ex.Message);
                        }
                    }

                    config.KeyFile = Path.Combine(config.SaveLocation, "ToxPDX.key");
                    key = File.ReadAllText(config.KeyFile);
                }
                else
                {
                    key = File.ReadAllText(config.KeyFile);
                }
                    
                config.Key = key;
                // Trailing carriage returns and line feeds are trimmed, so a key saved with a
                // final line break reaches DecryptMemory in the same form as one saved without it.
                config.Key = config.Key.TrimEnd(new char[] { '\r', '\n' });
                key_1 = CASEncrypt.DecryptMemory(config.Key, true);
                // DateTime.Parse uses the current culture, so the stored stamp must be in a format
                // that culture reads; a failure lands in the catch and returns false.
                TimeSpan waittime = (DateTime.Now.Subtract(DateTime.Parse(key_1)));
                if (config.SharedEnvironment)
                {
                    TimeSpan lastDownloadValue = DateTime.Now.Subtract(config.LastDownload);
                    // Both the key age and the time since LastDownload must be under
                    // SharedEnvPDXTimeout seconds; with a timeout of 60, a key that is 30 seconds
                    // old but a last download from 90 seconds ago gives false.
                    if (waittime.TotalSeconds < config.SharedEnvPDXTimeout && lastDownloadValue.TotalSeconds < config.SharedEnvPDXTimeout)
                    {
                        returnValue = true;
                    }
                    else
                    {
                        returnValue = false;
                    }

                    // Appending string.Empty turns a null title into "". The title checks then
                    // override the timeout result: no foreground title gives true even when a
                    // timeout was exceeded, and a title containing TerminateOnTitle, compared with
                    // both lower-cased, gives false.
                    string windowTitleValue = GetActiveWindowTitle() + string.Empty;
                    if (string.IsNullOrEmpty(windowTitleValue))
                    {
                        returnValue = true;
                    }
                    else if (windowTitleValue.ToLower().Contains(config.TerminateOnTitle.ToLower()))
                    {
                        returnValue = false;
                    }
                }
                else
                {
                    if (waittime.TotalSeconds < 3600)
                    {
                        returnValue = true;
                    }
                    else
                    {
                        returnValue = false;
                    }
                }
                SaveTrace.DevOutput("CheckKey Exiting");
                return returnValue;
            }
            catch
            {
                returnValue = false;
                SaveTrace.DevOutput("CheckKey Exiting");
                return returnValue;
            }
        }

        /// <summary>
        /// Returns the foreground window's caption, cut to 255 characters by the buffer, or null
        /// when there is no such window or its caption is empty.
        /// </summary>
        private string GetActiveWindowTitle()
        {
            const int nChars = 256;
            StringBuilder Buff = new StringBuilder(nChars);
            IntPtr handle = GetForegroundWindow();

            if (GetWindowText(handle, Buff, nChars) > 0)
            {
                return Buff.ToString();
            }
            return null;
        }

        /// <summary>
        /// Returns true when any running process with this name owns the foreground window as its
        /// main window. The name goes to GetProcessesByName, which expects it without the .exe
        /// extension; null and empty names both throw ArgumentNullException.
        /// </summary>
        public bool ProcessIsFocused(string processname)
        {
            if (processname == null || processname.Length == 0)
            {
                // Invalid Argument
                throw new ArgumentNullException("processname");
            }

            Process[] p = Process.GetProcessesByName(processname);
            IntPtr WindowHandle = GetForegroundWindow();
            foreach (Process pr in p)
            {
                if (pr.MainWindowHandle.Equals(WindowHandle))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces config.Password with the output of CASEncrypt.EncryptMemory. A null or empty
        /// password is replaced by a fixed marker text before the call, and DecryptPassword turns
        /// that marker back into an empty string. If the call throws, the error is logged and
        /// Password keeps its previous value. Because config changes in place, each call must be
        /// paired with DecryptPassword before the password is used or passed through again.
        /// </summary>
        public void EncryptPassword(Config config)
        {
            SaveTrace.DevOutput("EncryptPassword Starting");
            try
            {
                if (!string.IsNullOrEmpty(config.Password))
                {
                    config.Password = CASEncrypt.EncryptMemory(config.Password, true);
                }
                else
                {
                    config.Password = CASEncrypt.EncryptMemory("ToxPDX Password Not Provided or Set", true);
                }
            }
            catch(Exception ex)
            {
                SaveErrorLog.Output("Error while encrypting password: " + ex);
            }
            SaveTrace.DevOutput("EncryptPassword Exiting");
        }

        /// <summary>
        /// Reverses EncryptPassword in place, with the marker text becoming an empty password. If
        /// DecryptMemory throws, the error is logged and Password keeps the stored value.
        /// </summary>
        public void DecryptPassword(Config config)
        {
            SaveTrace.DevOutput("DecryptPassword Starting");
            try
            {
                string decryptedPassword = CASEncrypt.DecryptMemory(config.Password, true);
                if (string.Equals(decryptedPassword, "ToxPDX Password Not Provided or Set"))
                {
                    config.Password = string.Empty;
                }
                else
                {
                    config.Password = decryptedPassword;
                }
            }
            catch(Exception ex)
            {
                SaveErrorLog.Output("Error while decrypting password: " + ex);
            }
            
            SaveTrace.DevOutput("DecryptPassword Exiting");
        }
        
        /// <summary>
        /// Saves the settings to both stores in the application folder. ToxPDX.cfg is written
        /// first, while Password still holds the value in use; the password then passes through
        /// EncryptPassword for config.json and is restored by DecryptPassword, so the caller's
        /// Config holds the usable password again afterwards.
        /// </summary>
        public void SaveApplicationConfiguration(Config config, bool showSuccessMessage)
        {
            WriteLegacyToxPDXConfig(config);
            EncryptPassword(config);
            SerializeObjectToJSON(config, AppDomain.CurrentDomain.BaseDirectory, "config.json", showSuccessMessage);
            DecryptPassword(config);
        }
                
        /// <summary>
        /// Mirrors SavedGUID into ToxPDX.cfg in the application folder and writes the full user
        /// settings to userconfig.json in config.SaveLocation, where LoadUserConfiguration and
        /// RetrieveJSONUserConfigSavedGuid read them.
        /// </summary>
        public void SaveUserConfiguration(Config config, UserConfig userConfig, bool showSuccessMessage)
        {
            WriteUserLegacyToxPDXConfig(userConfig, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ToxPDX.cfg"));
            SerializeObjectToJSON(userConfig, config.SaveLocation, "userconfig.json", showSuccessMessage);
        }

        /// <summary>
        /// Returns a label for the HCS version of the active source, the same text for internet and
        /// intranet; any other combination of HCSSource and version gives an empty string.
        /// </summary>
        public string GetHCSVersionInUse(Config config)
        {
            SaveTrace.DevOutput("Class: AppMethods - Method: GetHCSVersionInUse - Starting");
            string hcsVersion = string.Empty;

            if(config.HCSSource == 0 && config.InternetHCSVersion == 1)
            {
                hcsVersion = "HCS v2.0";
            }
            else if(config.HCSSource == 0 && config.InternetHCSVersion == 2)
            {
                hcsVersion = "HCS v2.0 Web Service";
            }
            else if(config.HCSSource == 1 && config.IntranetHCSVersion == 1)
            {
                hcsVersion = "HCS v2.0";
            }
            else if(config.HCSSource == 1 && config.IntranetHCSVersion == 2)
            {
                hcsVersion = "HCS v2.0 Web Service";
            }

            SaveTrace.DevOutput("Class: AppMethods - Method: GetHCSVersionInUse - Exiting");
            return hcsVersion;
        }

        /// <summary>
        /// Minimizes the form. Only on the first minimize, while MinimizedToSystemTray is still
        /// false, is the flag saved to userconfig.json and a balloon tip shown, so later minimizes
        /// stay quiet until RestoreFromSystemTray clears the flag.
        /// </summary>
        public void MinimizeToSystemTray(ToxPDX frm, NotifyIcon notifyIcon, Config config, UserConfig userConfig)
        {
            SaveTrace.DevOutput("Class: AppMethods - Method: MinimizeToSystemTray - Starting");
            SaveTrace.DevOutput("     Windows State: " + frm.WindowState.ToString() + " - Windows Position: " + frm.Location.ToString() + " Windows Size: " + frm.Size.ToString());            
            SaveTrace.DevOutput("     Set WindowState to Minimized Begin");
            frm.WindowState = FormWindowState.Minimized;
            SaveTrace.DevOutput("     Set WindowState to Minimized End");
            SaveTrace.DevOutput("     Windows State: " + frm.WindowState.ToString() + " - Windows Position: " + frm.Location.ToString() + " Windows Size: " + frm.Size.ToString());
                        
            if (!userConfig.MinimizedToSystemTray)
            {
                userConfig.MinimizedToSystemTray = true;
                SaveUserConfiguration(config, userConfig, false);
                notifyIcon.ShowBalloonTip(1000); // 1 second
            }
            SaveTrace.DevOutput("Class: AppMethods - Method: MinimizeToSystemTray - Exiting");
        }

        /// <summary>
        /// Shows the form before setting it to Normal, so a hidden form becomes visible as it is
        /// restored. The flag is cleared and saved only while config.ConfigOpen is false, so a
        /// restore with the configuration screen open keeps MinimizedToSystemTray set.
        /// </summary>
        public void RestoreFromSystemTray(ToxPDX frm, Config config, UserConfig userConfig)
        {
            SaveTrace.DevOutput("Class: AppMethods - Method: RestoreFromSystemTray - Starting");
                                                
            SaveTrace.DevOutput("     Windows State: " + frm.WindowState.ToString() + " Windows Position: " + frm.Location.ToString() + " Windows Size: " + frm.Size.ToString());
            SaveTrace.DevOutput("Class: AppMethods - Method: RestoreFromSystemTray - frm.Show Start");
            frm.Show();
            SaveTrace.DevOutput("Class: AppMethods - Method: RestoreFromSystemTray - frm.Show Start");
            SaveTrace.DevOutput("Class: AppMethods - Method: RestoreFromSystemTray - Start Setting WindowState to Normal Start");
            frm.WindowState = FormWindowState.Normal;
            SaveTrace.DevOutput("Class: AppMethods - Method: RestoreFromSystemTray - Start Setting WindowState to Normal End");
            SaveTrace.DevOutput("     Windows State: " + frm.WindowState.ToString() + " Windows Position: " + frm.Location.ToString() + " Windows Size: " + frm.Size.ToString());

            if (!config.ConfigOpen)
            {
                userConfig.MinimizedToSystemTray = false;
                SaveUserConfiguration(config, userConfig, false);
            }
            SaveTrace.DevOutput("Class: AppMethods - Method: RestoreFromSystemTray - Exiting");
        }
        
        /// <summary>
        /// Sets the tray tooltip to the application name, the version label from
        /// GetHCSVersionInUse, and a second fixed line.
        /// </summary>
        public void SetSystemTrayToolTip(NotifyIcon notifyIcon, Config config)
        {
            notifyIcon.Text = "ToxPDX - " + GetHCSVersionInUse(config) + Environment.NewLine + "toxiCALL® Link to Micromedex®";
        }

        /// <summary>
        /// Treats Guid.Empty, the value written when no GUID was stored, as absent; any other GUID
        /// counts as saved.
        /// </summary>
        public bool CheckForSavedGUID(UserConfig userConfig)
        {            
            SaveTrace.DevOutput("Class: AppMethods - Method: CheckForSavedGUID - Starting");
            if (userConfig.SavedGUID == Guid.Empty)
            {
                SaveTrace.DevOutput("Class: AppMethods - Method: CheckForSavedGUID - Exiting");
                return false;
            }
            else
            {
                SaveTrace.DevOutput("Class: AppMethods - Method: CheckForSavedGUID - Exiting");
                return true;
            }
        }
        #endregion
    }
}
