/*
 * Checks what ToxPDX.exe leaves behind after starting from a fresh program folder that holds only
 * a written config.json. Each test runs it with the GetGUID argument and expects exit code 0. It
 * then checks the legacy ToxPDX.cfg INI file, the user config under the save folder, or the trace
 * file.
 */
using System;
using System.IO;
using Xunit;

namespace ToxPDX.Tests
{
    /// <summary>Starts of ToxPDX.exe as its users run it, in a folder holding a copy of the build output.</summary>
    public class StartTests : InProcessTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own fresh folder.
        /// </summary>
        readonly string folder = Helpers.NewProgramFolder();

        /// <summary>
        /// Reads a key from the Configuration section of the ToxPDX.cfg in this folder.
        /// </summary>
        string Cfg(string key)
        {
            return Methods.GetINI("Configuration", key, Path.Combine(folder, "ToxPDX.cfg"));
        }

        [Fact]
        public void ConfigJsonAloneRebuildsTheLegacySettings()
        {
            string save = Path.Combine(folder, "save");
            File.WriteAllText(Path.Combine(folder, "config.json"),
                Helpers.ExampleConfig(9, save, "\"Institution\":\"Test Institution\",\"Username\":\"amy\",\"HCSSource\":1,"));

            Assert.Equal(0, Helpers.Run(folder, "GetGUID"));

            Assert.Equal(save, Cfg("SaveLocation"));
            Assert.Equal("Test Institution", Cfg("Institution"));
            Assert.Equal("amy", Cfg("Username"));
            Assert.Equal("1", Cfg("HCSSource"));
            Assert.Equal("http://127.0.0.1:9", Cfg("BaseInternetURL"));
        }

        [Fact]
        public void GetGUIDStoresANewGuidInBothSettingsFiles()
        {
            string save = Path.Combine(folder, "save");
            File.WriteAllText(Path.Combine(folder, "config.json"), Helpers.ExampleConfig(9, save));

            Assert.Equal(0, Helpers.Run(folder, "GetGUID"));
            Guid first = Helpers.ReadUserConfig(save).SavedGUID;
            Assert.Equal(0, Helpers.Run(folder, "GetGUID"));
            Guid second = Helpers.ReadUserConfig(save).SavedGUID;

            Assert.NotEqual(Guid.Empty, first);
            // Two runs give two different GUIDs, so GetGUID makes a new one each time instead of
            // reusing the saved one.
            Assert.NotEqual(first, second);
            // ToxPDX.cfg must hold the GUID from the latest run.
            Assert.Equal(second.ToString(), Cfg("SavedGUID"));
        }

        [Fact]
        public void TraceFollowsEnableTraceInTheProgramFoldersConfigJson()
        {
            // The two folders differ only in their EnableTrace value.
            string other = Helpers.NewProgramFolder();
            File.WriteAllText(Path.Combine(folder, "config.json"), Helpers.ExampleConfig(9, Path.Combine(folder, "save"), "\"EnableTrace\":true,"));
            File.WriteAllText(Path.Combine(other, "config.json"), Helpers.ExampleConfig(9, Path.Combine(other, "save"), "\"EnableTrace\":false,"));

            Assert.Equal(0, Helpers.Run(folder, "GetGUID"));
            Assert.Equal(0, Helpers.Run(other, "GetGUID"));

            Assert.Contains("ToxPDX Application Started", File.ReadAllText(Path.Combine(folder, "TraceInfo.txt")));
            Assert.False(File.Exists(Path.Combine(other, "TraceInfo.txt")));
        }
    }
}
