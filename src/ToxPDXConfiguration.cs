using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ToxPDX
{
    public class ToxPDXConfiguration : Form
    {
        private Config _config;
        private UserConfig userConfig;
        private AppMethods _appMethods;

        private PropertyGrid configPropertyGrid;
        private Button saveConfigButton;
        private Button showInteractiveFormButton;

        public ToxPDXConfiguration(Config _config, UserConfig _userConfig, AppMethods _appMethods, AppDefaults _appDefaults)
        {
            SaveTrace.DevOutput("ToxPDXConfiguration Constructor Started");
            this._config = _config;
            this.userConfig = _userConfig;
            this._appMethods = _appMethods;
            InitializeComponent();
            this.configPropertyGrid.SelectedObject = this._config;
            SaveTrace.DevOutput("ToxPDXConfiguration Constructor Exiting");
        }

        private void saveConfigButton_Click(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("saveConfigButton_Click Started");
            _appMethods.SaveApplicationConfiguration(_config, true);
            SaveTrace.DevOutput("saveConfigButton_Click Exiting");
        }

        private void showInteractiveFormButton_Click(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("showInteractiveFormButton_Click Started");
            new ToxPDX(_config, userConfig, _appMethods).Show();
            SaveTrace.DevOutput("showInteractiveFormButton_Click Exiting");
        }

        private void ToxPDXConfiguration_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Close the interactive windows still open, so that their FormClosed hides their tray icons.
            foreach (ToxPDX toxPDXForm in Application.OpenForms.OfType<ToxPDX>().ToList())
            {
                toxPDXForm.Close();
            }
        }

        private void InitializeComponent()
        {
            this.configPropertyGrid = new PropertyGrid();
            this.saveConfigButton = new Button();
            this.showInteractiveFormButton = new Button();
            this.SuspendLayout();
            // 
            // configPropertyGrid
            // 
            this.configPropertyGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.configPropertyGrid.Location = new Point(12, 12);
            this.configPropertyGrid.Name = "configPropertyGrid";
            this.configPropertyGrid.Size = new Size(460, 400);
            this.configPropertyGrid.TabIndex = 0;
            // 
            // saveConfigButton
            // 
            this.saveConfigButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.saveConfigButton.Image = global::ToxPDX.Properties.Resources.floppy_disk;
            this.saveConfigButton.Location = new Point(372, 422);
            this.saveConfigButton.Name = "saveConfigButton";
            this.saveConfigButton.Size = new Size(100, 30);
            this.saveConfigButton.TabIndex = 2;
            this.saveConfigButton.Text = "Save";
            this.saveConfigButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.saveConfigButton.UseVisualStyleBackColor = true;
            this.saveConfigButton.Click += new EventHandler(this.saveConfigButton_Click);
            // 
            // showInteractiveFormButton
            // 
            this.showInteractiveFormButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.showInteractiveFormButton.Image = global::ToxPDX.Properties.Resources.arrow_up_right_green;
            this.showInteractiveFormButton.Location = new Point(12, 422);
            this.showInteractiveFormButton.Name = "showInteractiveFormButton";
            this.showInteractiveFormButton.Size = new Size(230, 30);
            this.showInteractiveFormButton.TabIndex = 1;
            this.showInteractiveFormButton.Text = "Open \"Push to toxiCALL®\" Window";
            this.showInteractiveFormButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.showInteractiveFormButton.UseVisualStyleBackColor = true;
            this.showInteractiveFormButton.Click += new EventHandler(this.showInteractiveFormButton_Click);
            // 
            // ToxPDXConfiguration
            // 
            this.ClientSize = new Size(484, 461);
            this.Controls.Add(this.configPropertyGrid);
            this.Controls.Add(this.showInteractiveFormButton);
            this.Controls.Add(this.saveConfigButton);
            this.Icon = global::ToxPDX.Properties.Resources.ToxPDX_32x321;
            this.Name = "ToxPDXConfiguration";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "ToxPDX Configuration";
            this.FormClosed += new FormClosedEventHandler(this.ToxPDXConfiguration_FormClosed);
            this.ResumeLayout(false);
        }
    }
}
