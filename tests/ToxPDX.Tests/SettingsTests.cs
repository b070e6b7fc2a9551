using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using Xunit;

namespace ToxPDX.Tests
{
    public class SettingsTests : InProcessTest
    {
        static readonly MethodInfo main = typeof(AppMethods).Assembly.GetType("ToxPDX.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);

        [Fact]
        public void FirstStartWritesDefaultsAndOpensTheConfigurationWindow()
        {
            string workingDir = Environment.CurrentDirectory;
            Environment.CurrentDirectory = SaveLocation; // the default SaveLocation is a relative path here
            try
            {
                var seen = Helpers.AnswerWindows(() => main.Invoke(null, new object[] { new[] { "CONFIG=" + Helpers.ProgramDir } }));

                Assert.StartsWith("ToxPDX Configuration: A existing configuration for ToxPDX was not found.", seen[0]);
                Assert.Equal("ToxPDXConfiguration: ToxPDX Configuration", seen[1]);
                var defaults = new AppDefaults();
                string cfg = Path.Combine(Helpers.ProgramDir, "ToxPDX.cfg");
                Assert.Equal(defaults.SaveLocation, Methods.GetINI("Configuration", "SaveLocation", cfg));
                Assert.Equal(Guid.Empty.ToString(), Methods.GetINI("Configuration", "SavedGUID", cfg));
                Config saved = Methods.DeserializeJSONToObject(Path.Combine(Helpers.ProgramDir, "config.json"), new Config(), 3);
                Assert.Equal(defaults.InternetHCS20WSURL, saved.InternetHCS20WSURL);
                Assert.NotEqual("", saved.Password);
                Methods.DecryptPassword(saved);
                Assert.Equal("", saved.Password);
                Assert.True(File.Exists(Path.Combine(SaveLocation, defaults.SaveLocation, "userconfig.json")));
            }
            finally
            {
                Environment.CurrentDirectory = workingDir;
            }
        }

        [Fact]
        public void MissingConfigurationFolderIsReported()
        {
            string missing = Path.Combine(SaveLocation, "missing");
            var seen = Helpers.AnswerWindows(() => main.Invoke(null, new object[] { new[] { "CONFIG=" + missing } }));

            Assert.Equal(new[] { "ToxPDX: Path to configuration file not found. " + Environment.NewLine + Environment.NewLine + missing }, seen);
            Assert.False(File.Exists(Path.Combine(Helpers.ProgramDir, "ToxPDX.cfg")));
        }

        [Fact]
        public void ConfigurationWindowSavesReloadableSettingsAndOpensTheInteractiveWindow()
        {
            Config config = ExampleConfig();
            config.ConfigOpen = true;
            var window = new ToxPDXConfiguration(config, DefaultUserConfig(), Methods, new AppDefaults());
            window.Show();
            config.Institution = "Edited Institution";
            config.Password = "s3cret";

            var seen = Helpers.AnswerWindows(() => Helpers.Field<Button>(window, "saveConfigButton").PerformClick());

            Assert.Equal(new[] { "Save ToxPDX Configuration: Configuration Saved" }, seen);
            Assert.Equal("s3cret", config.Password);
            Assert.DoesNotContain("s3cret", File.ReadAllText(Path.Combine(Helpers.ProgramDir, "config.json")));
            Assert.DoesNotContain("s3cret", File.ReadAllText(Path.Combine(Helpers.ProgramDir, "ToxPDX.cfg")));
            Config loaded = Methods.ToxPDXConfigurationLoad(new Config(), new AppDefaults(), Helpers.ProgramDir);
            Assert.Equal("Edited Institution", loaded.Institution);
            Assert.Equal("s3cret", loaded.Password);
            Assert.Equal(SaveLocation, loaded.SaveLocation);

            Helpers.Field<Button>(window, "showInteractiveFormButton").PerformClick();
            ToxPDX interactive = Application.OpenForms.OfType<ToxPDX>().Single();
            Assert.True(interactive.Visible);
            Assert.True(window.Visible);

            window.Close();
            Assert.Empty(Application.OpenForms.OfType<ToxPDX>());
            Assert.False(interactive.toxPDXFormNotifyIcon.Visible);
        }

        [Fact]
        public void LegacySettingsWithoutHCSVersionsMoveToTheWebServiceAndKeepThePassword()
        {
            File.WriteAllText(Path.Combine(Helpers.ProgramDir, "ToxPDX.cfg"), "[Configuration]\nAction=0\nBaseInternetURL=http://old.example\n" +
                "InternetURL=/old?\nInstitution=Old Institution\nPassword=pw\nSaveLocation=" + SaveLocation + "\nSearchType=2\nUsername=amy\nHCSSource=0\n");

            Methods.BuildToxPDXJSONConfig(new AppDefaults(), Helpers.ProgramDir);
            Config loaded = Methods.ToxPDXConfigurationLoad(new Config(), new AppDefaults(), Helpers.ProgramDir);

            var defaults = new AppDefaults();
            Assert.Equal(2, loaded.InternetHCSVersion);
            Assert.Equal(2, loaded.IntranetHCSVersion);
            Assert.Equal(defaults.InternetHCS20WSURL + defaults.InternetHCS20WSSubURL, loaded.InternetHCS20WSURL + loaded.InternetHCS20WSSubURL);
            Assert.Equal("Old Institution", loaded.Institution);
            Assert.Equal("amy", loaded.Username);
            Assert.Equal("pw", loaded.Password);
            Assert.Equal(2, loaded.SearchType);
            Assert.DoesNotContain("\"pw\"", File.ReadAllText(Path.Combine(Helpers.ProgramDir, "config.json")));

            File.Delete(Path.Combine(Helpers.ProgramDir, "ToxPDX.cfg"));
            Methods.BuildToxPDXLegacyConfigFileFromJSON(defaults, Path.Combine(Helpers.ProgramDir, "config.json"));
            Assert.Null(Methods.GetINI("Configuration", "Password", Path.Combine(Helpers.ProgramDir, "ToxPDX.cfg")));
            Assert.Equal("pw", Methods.ToxPDXConfigurationLoad(new Config(), defaults, Helpers.ProgramDir).Password);
        }

        [Fact]
        public void DefaultsKeepTheirColourThroughTheXmlSerializer()
        {
            var serializer = new XmlSerializer(typeof(AppDefaults));
            var xml = new StringWriter();
            serializer.Serialize(xml, new AppDefaults { ToxPDXFormBackColor = Color.Red });

            var loaded = (AppDefaults)serializer.Deserialize(new StringReader(xml.ToString()));

            Assert.Equal(Color.Red.ToArgb(), loaded.ToxPDXFormBackColor.ToArgb());
        }

        [Fact]
        public void IniReadsAndWritesByName()
        {
            string file = Path.Combine(SaveLocation, "new.cfg");
            Assert.Null(Methods.GetINI("Configuration", "Action", file));

            Methods.WriteINI("Configuration", "Action", "1", file);
            Methods.WriteINI("Configuration", "Browser", "b", file);
            Methods.WriteINI("configuration", "ACTION", "2", file);

            Assert.Equal(new[] { "[Configuration]", "ACTION=2", "Browser=b" }, File.ReadAllLines(file));
            Assert.Equal("2", Methods.GetINI("Configuration", "Action", file));
            Assert.Null(Methods.GetINI("Configuration", "Missing", file));
            Assert.Null(Methods.GetINI("Other", "Action", file));
        }
    }
}
