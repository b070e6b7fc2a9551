using System;
using System.Drawing;
using System.Windows.Forms;

namespace ToxPDX
{
    public class About : Form
    {
        private PictureBox logoPictureBox;
        private Label productLabel;
        private Button okButton;

        public About()
        {
            InitializeComponent();
            this.productLabel.Text = Application.ProductName + Environment.NewLine + "Version " + Application.ProductVersion;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.logoPictureBox = new PictureBox();
            this.productLabel = new Label();
            this.okButton = new Button();
            this.SuspendLayout();
            // 
            // logoPictureBox
            // 
            this.logoPictureBox.Image = global::ToxPDX.Properties.Resources.ToxPDX_32x32;
            this.logoPictureBox.Location = new Point(12, 12);
            this.logoPictureBox.Name = "logoPictureBox";
            this.logoPictureBox.Size = new Size(32, 32);
            // 
            // productLabel
            // 
            this.productLabel.AutoSize = true;
            this.productLabel.Location = new Point(56, 14);
            this.productLabel.Name = "productLabel";
            // 
            // okButton
            // 
            this.okButton.Location = new Point(157, 58);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 23);
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // About
            // 
            this.AcceptButton = this.okButton;
            this.ClientSize = new Size(244, 93);
            this.Controls.Add(this.logoPictureBox);
            this.Controls.Add(this.productLabel);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = global::ToxPDX.Properties.Resources.ToxPDX_32x321;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "About";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "About ToxPDX";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
