using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ToxPDX.Tests
{
    /// <summary>The interactive window as a lookup shows it: HCS version 2, outside configuration mode.</summary>
    public class InteractiveWindowTests : InProcessTest
    {
        readonly Config config;
        readonly UserConfig userConfig;

        public InteractiveWindowTests()
        {
            config = ExampleConfig();
            config.Interval = 600; // the key check ends the program at the first tick
            userConfig = DefaultUserConfig();
            userConfig.SavedGUID = config.GUID;
        }

        ToxPDX ShowWindow()
        {
            var window = new ToxPDX(config, userConfig, Methods);
            window.Show();
            return window;
        }

        static void Click(ToxPDX window, string button)
        {
            Helpers.Field<Button>(window, button).PerformClick();
        }

        [Fact]
        public void OpacityAndResetAreSavedToTheUserSettings()
        {
            userConfig.ToxPDXFormBackColor = Color.Red;
            ToxPDX window = ShowWindow();
            Assert.Equal(Color.Red.ToArgb(), window.BackColor.ToArgb());

            Click(window, "showConfigButton");
            Assert.False(Helpers.Field<SplitContainer>(window, "splitContainer").Panel2Collapsed);
            Helpers.Field<TrackBar>(window, "opacityTrackBar").Value = 5;
            Assert.Equal(0.5, Helpers.ReadUserConfig(SaveLocation).ToxPDXFormOpacity);

            Click(window, "resetFormConfiguration");
            UserConfig saved = Helpers.ReadUserConfig(SaveLocation);
            Assert.Equal(1, saved.ToxPDXFormOpacity);
            Assert.Equal(Color.DarkGray.ToArgb(), saved.ToxPDXFormBackColor.ToArgb());
            Assert.Equal(Color.DarkGray.ToArgb(), window.BackColor.ToArgb());

            Click(window, "showConfigButton");
            Assert.True(Helpers.Field<SplitContainer>(window, "splitContainer").Panel2Collapsed);
        }

        [Fact]
        public void SavedPositionOffEveryScreenIsBroughtBack()
        {
            userConfig.ScreenWorkingArea = Screen.PrimaryScreen.WorkingArea;
            userConfig.ToxPDXFormLocation = new Point(-5000, -5000);

            ToxPDX window = ShowWindow();

            Assert.Equal(new Point(200, 200), window.Location);
            Assert.Equal(new Point(200, 200), Helpers.ReadUserConfig(SaveLocation).ToxPDXFormLocation);
        }

        [Fact]
        public void MinimizeToTrayAndShowAreSaved()
        {
            ToxPDX window = ShowWindow();

            Click(window, "minimizeToSystemTrayButton");
            Helpers.Pump();
            Assert.False(window.Visible);
            Assert.True(Helpers.ReadUserConfig(SaveLocation).MinimizedToSystemTray);

            window.showToolStripMenuItem.PerformClick();
            Helpers.Pump();
            // Under Mono the window is hidden again here: Show re-applies the minimized state, whose
            // Resize hides it, before WindowState returns to Normal (told on the issue).
            Assert.Equal(FormWindowState.Normal, window.WindowState);
            Assert.False(Helpers.ReadUserConfig(SaveLocation).MinimizedToSystemTray);

            Helpers.Field<ToolStripMenuItem>(window, "aboutToolStripMenuItem").PerformClick();
            Assert.Contains(Application.OpenForms.Cast<Form>(), form => form is About && form.Visible);
        }

        [Fact]
        public void MinimizeToTrayIsNotOfferedWithoutASavedGuid()
        {
            userConfig.SavedGUID = Guid.Empty;

            ToxPDX window = ShowWindow();

            Button minimize = Helpers.Field<Button>(window, "minimizeToSystemTrayButton");
            Assert.False(minimize.Visible);
            Assert.False(minimize.Enabled);
        }
    }
}
