#define _DISPLAY_WINDOWS_STATE_POSITION_ON_RESIZE_
using System;
using System.Net;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Linq;

namespace ToxPDX
{
    public class ToxPDX : Form
    {
        /*
        Variables
        */
        private Config _config;
        private UserConfig userConfig;
        private AppMethods _appMethods;
        private bool _skipTimerCode = false;
        private bool _showingInfoLoadPopup = false;
        private bool _showingFormConfigOptions = false;

        private System.ComponentModel.IContainer components = null;
        private Label lastCheckLabel;
        private Label GenericCodeLabel;
        private TextBox genericCodeTextBox;
        private TextBox pdxCodeTextBox;
        private Label pdxCodeLabel;
        private TextBox tradeNameTextBox;
        private Label tradeNameLabel;
        private Label filesProcessedStatusLabel;
        private Button deleteXMLFilesButton;
        private CheckBox getManagementDocCheckBox;
        private Timer toxPDXFormTimer;
        private ToolTip toxPDXFormToolTip;
        public NotifyIcon toxPDXFormNotifyIcon;
        private ContextMenuStrip NotifyIconContextMenuStrip;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;

        // Added to support adding buttons to change
        // the visual appearance of the toxiCALL®
        // ToxPDX interactive interface.
        private TrackBar opacityTrackBar = new TrackBar();
        private Button minimizeToSystemTrayButton = new Button();

        private Button changeFormColorButton = new Button();
        private Button resetFormConfiguration = new Button();
        private ColorDialog changeFormColorDialog = new ColorDialog();
        private SplitContainer splitContainer = new SplitContainer();
        private Button showConfigButton = new Button();
        // END Added to support adding buttons to change
        // the visual appearance of the toxiCALL®
        // ToxPDX interactive interface.

        string xmlProductDocument = string.Empty;

        public bool checkForProdButtonEnabled
        {
            get { return this.checkForProdButton.Enabled; }
            set { this.checkForProdButton.Enabled = value; }
        }

        // Added to support moving of the ToxPDX Form
        // when it is in non-config view.
        private Point _start_point = new Point(0, 0);
        private bool _dragging;
        // END Added to support moving of the ToxPDX Form
        // when it is in non-config view.
        /*
        End Variables
        */

        /*
        Boot Methods
        */

        public ToxPDX(Config _config, UserConfig _userConfig, AppMethods _appMethods)
        {
            // Trace Comment(s)
            SaveTrace.DevOutput("ToxPDX Constructor Started");
            SaveClientTrace.ClientOutput("ToxPDX Constructor Started");
            // END Trace Comment(s)

            this._config = _config;
            this.userConfig = _userConfig;
            this._appMethods = _appMethods;
            SaveClientTrace.ClientOutput("ToxPDX Constructor InitializeComponent Start");
            InitializeComponent();

            SaveClientTrace.ClientOutput("ToxPDX Constructor Enable Timers");
            toxPDXFormTimer.Enabled = true;
            toxPDXFormTimer.Interval = this._config.Interval * 1000;

            SaveClientTrace.ClientOutput("ToxPDX Constructor Check HCSSource");

            // HCS 2 (eBridge)
            // when configured to pull from internet, the reasons for WSType go away.
            if (((this._config.HCSSource == 0) && (this._config.InternetHCSVersion == 2)) || ((this._config.HCSSource == 1) && (this._config.IntranetHCSVersion == 2)))
            {
                this.checkForProdButton.Enabled = true;
            }
            // END HCS 2 (eBridge)

            // Resolves an issue where theDisplay Product
            // button was disabled immediately
            // when opening the ToxPDx interactive
            // tool.
            this._config.LastDownload = DateTime.Now;
            //END Resolves an issue where theDisplay Product
            // button was disabled immediately
            // when opening the ToxPDx interactive 
            // tool.

            // Code added to support ensuring data is not mixed between
            // workstations when multi-logins is not desired.
            if ((this._config.SharedEnvironment) && (!this._config.AllowMultipleInstances))
            {
                if (File.Exists(Path.Combine(this._config.SaveLocation, "ToxPDX.key")))
                {
                    try
                    {
                        File.Delete(Path.Combine(this._config.SaveLocation, "ToxPDX.key"));
                    }
                    catch (Exception ex)
                    {
                        SaveErrorLog.Output("There was an error deleting the key file for a shared environment configuration. Error: " + ex.Message);
                    }
                }
            }
            // END Code added to support ensuring data is not mixed between
            // workstations when multi-logins is not desired.

            // Trace Comment(s)
            SaveTrace.DevOutput("ToxPDX Constructor Exiting");
            SaveClientTrace.ClientOutput("ToxPDX Constructor Exiting");
            // END Trace Comment(s)
        }
        /*
        End Boot Methods
        */

        /*
        Production Data Methods
        */

        private void ProcessXMLProductDocument(string xmlProductDocument, int? fileErrorRetryAttempts)
        {
            SaveTrace.DevOutput("ProcessXMLProductDocument Started");

            if (_config.DocType != "POISINDEX-MGMT")
            {
                // The bool returned from "CheckForErrorCode" will be true if "Active" is identified in the xmlProductDocument.
                // else "CheckForErrorCode" will return False.
                if (_appMethods.CheckForErrorCode(xmlProductDocument) == false)
                {
                    try
                    {
                        string[] pivArray = new string[3];

                        // HCS 2 (eBridge)
                        string xPath = String.Empty;

                        XmlDocument xmlDocument = new System.Xml.XmlDocument();

                        xmlDocument.LoadXml(xmlProductDocument);

                        // when configured to pull from internet, the reasons for WSType go away.
                        if (((this._config.HCSSource == 0) && (this._config.InternetHCSVersion == 1)) || ((this._config.HCSSource == 1) && (this._config.IntranetHCSVersion == 1)))
                        {
                            // Use the current XPath scheme ("/document")
                            xPath = "/document";
                        } else {
                            // Utilize the new XPath scheme ("/PDXGetDocumentResponse/document")
                            xPath = "/PDXGetDocumentResponse/document";
                        }

                        foreach (XmlNode nodePath in xmlDocument.SelectNodes(xPath))
                        {
                            // END HCS 2 (eBridge)
                            pivArray[0] = nodePath["aapcc"].InnerText;
                            pivArray[1] = nodePath["productId"].InnerText;
                            pivArray[2] = nodePath["tradeName"].InnerText;
                        }

                        string viewTextFileString = string.Format("\"{0}\",{1},\"{2}\"",
                            pivArray[0],
                            pivArray[1],
                            pivArray[2]);

                        // Resolves an issue where the "Push to toxiCALL®" client is scanning
                        // for the code2.txt file, thus resulting in an FsAccessError. Implements
                        // the use of retry attempts and a delay.
                        for (int lockErrorCount = 0; lockErrorCount < fileErrorRetryAttempts; lockErrorCount++)
                        {
                            try
                            {
                                if (_config.SharedEnvironment)
                                {
                                    File.WriteAllText(Path.Combine(_config.SaveLocation, "code2.txt"), viewTextFileString);
                                }
                                else
                                {
                                    File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "code2.txt"), viewTextFileString);
                                }

                                break;
                            }
                            catch
                            {
                                SaveTrace.DevOutput("Class: ToxPDX.cs - Method: ProcessXMLProductDocument - Unable to write the \"code2.txt\" file. Attempt: " + (lockErrorCount + 1).ToString());

                                // Allow 500 Milliseconds before trying again.
                                System.Threading.Thread.Sleep(500);

                                if (lockErrorCount == fileErrorRetryAttempts - 1)
                                {
                                    MessageBox.Show("ToxPDX was unable to write data to the following file: " + Environment.NewLine
                                                + Environment.NewLine
                                                + Path.Combine(_config.SaveLocation, "code2.txt") + " file." + Environment.NewLine
                                                + Environment.NewLine
                                                + "The information you selected may not appear within toxiCALL® as expected." + Environment.NewLine
                                                + Environment.NewLine
                                                + "Please ensure the file is not in use by another process or application and try again.",
                                                "ToxPDX",
                                                 MessageBoxButtons.OK,
                                                 MessageBoxIcon.Error);

                                    SaveErrorLog.Output("Class: AppMethods.cs - Method: ProcessXMLProductDocument - Unable to write to the " + Path.Combine(_config.SaveLocation, "code2.txt") + " file after " + (lockErrorCount + 1) + " attempts.");
                                }

                            }
                        }
                        // END Resolves an issue where the "Push to toxiCALL®" client is scanning
                        // for the code2.txt file, thus resulting in an FsAccessError. Implements
                        // the use of retry attempts and a delay.

                        this.genericCodeTextBox.Text = pivArray[0];
                        this.pdxCodeTextBox.Text      = pivArray[1];
                        this.tradeNameTextBox.Text    = pivArray[2];

                        // Resolves an issue where there are two "document"
                        // nodes at the top of the XML document, caused by
                        // "PDXGetDocumentResponse", thus not allowing the
                        // Toxiclient to parse it.
                        xmlDocument.Save(Path.Combine(_config.SaveLocation, "product.xml"));
                        // END Resolves an issue where there are two "document"
                        // nodes at the top of the XML document, caused by
                        // "PDXGetDocumentResponse", thus not allowing the
                        // Toxiclient to parse it.

                        filesProcessedStatusLabel.Text = "Found file and processed it at: " + System.DateTime.Now;
                    }
                    catch (Exception ex)
                    {
                        SaveErrorLog.Output("Class: ToxPDX.cs - Method: ProcessXMLProductDocument - Error: " + ex);
                    }

                    _appMethods.DeleteXMLFilesFromDir(_config.SaveLocation);
                }

                SaveTrace.DevOutput("ProcessXMLProductDocument Exiting");
            }
        }

        private void CheckForDocumentFile()
        {
            SaveTrace.DevOutput("CheckForFile Started");

            if (_config.DocType != "POISINDEX-MGMT")
            {
                if (Directory.GetFiles(_config.SaveLocation, "*.xml").Any(file => Path.GetFileName(file) != "product.xml"))
                {
                    string[] xmlFile = Directory.GetFiles(_config.SaveLocation, "*.xml").Where(file => Path.GetFileName(file) != "product.xml").ToArray();
                    XmlDocument xdocPDXProduct = new XmlDocument();

                    if (xmlFile[0] != null)
                    {
                        try
                        {
                            xdocPDXProduct.Load(xmlFile[0]);

                            // 2019-06-24:Code was not previously assigned
                            // forcing toxPDX to Attempt to process a noneexistent XML file.
                            xmlProductDocument = xdocPDXProduct.OuterXml;

                            ProcessXMLProductDocument(xmlProductDocument, _config.FileErrorRetryAttempts);
                        }
                        catch (Exception ex)
                        {
                            // A document still being written is left for the next tick.
                            SaveErrorLog.Output("Class: ToxPDX.cs - Method: CheckForDocumentFile - Error: " + ex.Message);
                        }
                    }
                }
            }

            this.lastCheckLabel.Text = "Last Check: " + System.DateTime.Now;

            SaveTrace.DevOutput("CheckForFile Exiting");
        }

        // This method gives user a visual on what has changed
        public void checkForProdButton_Click(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("checkForProdButton_Click Starting");

            _config.LastDownload = DateTime.Now;

            checkForProdButton.Enabled = false;
            checkForProdButton.Text = "Processing...";
            checkForProdButton.Invalidate();
            checkForProdButton.Update();
            checkForProdButton.Refresh();
            Application.DoEvents();

            // The popup shows only what this fetch received, never an earlier product.
            this.genericCodeTextBox.Text = string.Empty;
            this.pdxCodeTextBox.Text = string.Empty;
            this.tradeNameTextBox.Text = string.Empty;

            string url = string.Empty;

            // HCS 2 (eBridge)
            if (_config.HCSSource == 0)
                url = _appMethods.BuildInternetGetURL(_config);

            if (_config.HCSSource == 1)
                url = _appMethods.BuildIntranetGetURL(_config);
            // END HCS 2 (eBridge)

            try
            {
                WebClient client = new WebClient();

                bool badPost = false;

                try
                {
                    xmlProductDocument = client.DownloadString(url);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("An error was encountered while attempting to download the product information." +  Environment.NewLine + 
                        "Please contact your local I.T. department and present a screen shot of this message for further assistance." + 
                        Environment.NewLine + Environment.NewLine +
                        "Error: " + ex.Message + Environment.NewLine + Environment.NewLine +
                        "URL: "+url,
                        "ToxPDX",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);

                    SaveErrorLog.Output("Error: " + ex.Message);

                    badPost = true;
                }

                if(badPost == false)
                    ProcessXMLProductDocument(xmlProductDocument, _config.FileErrorRetryAttempts);

                // when configured to pull from internet, the reasons for WSType go away.
                if (((this._config.HCSSource == 0) && (this._config.InternetHCSVersion == 2)) || ((this._config.HCSSource == 1) && (this._config.IntranetHCSVersion == 2)))
                {
                    // Display PIW portion and display on UI
                    // into the ToxPDX Configuration screen meta
                    DisplayInfoLoadPopUp();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "An error has occurred: " + Environment.NewLine + ex);
                checkForProdButton.Enabled = true;
                this.showConfigButton.Visible = true;
                checkForProdButton.Text = "Push to toxiCALL®";
            }

            SaveTrace.DevOutput("checkForProdButton_Click Exiting");
        }

        private void DisplayInfoLoadPopUp()
        {
            SaveTrace.DevOutput("DisplayInfoLoadPopUp Starting");

            if ((String.IsNullOrEmpty(this.genericCodeTextBox.Text)) && (String.IsNullOrEmpty(this.pdxCodeTextBox.Text)) && (String.IsNullOrEmpty(this.tradeNameTextBox.Text)))
            {
                this.checkForProdButton.Text = "No Data Received";
            }
            else
            {
                this.checkForProdButton.Text = "Data Received!";
            }

            _showingInfoLoadPopup = true;
            this.showConfigButton.Visible = false;
            this.minimizeToSystemTrayButton.Visible = false;
            this.minimizeToSystemTrayButton.Enabled = false;
            this.Controls.Remove(GenericCodeLabel);
            this.Controls.Remove(genericCodeTextBox);
            this.Controls.Remove(pdxCodeLabel);

            this.splitContainer.Panel1.Controls.Add(GenericCodeLabel);
            this.splitContainer.Panel1.Controls.Add(pdxCodeLabel);
            this.splitContainer.Panel1.Controls.Add(tradeNameLabel);

            // GenericCodeLabel
            this.GenericCodeLabel.Location = new Point(5, 45);
            this.GenericCodeLabel.Text = "Generic: " + this.genericCodeTextBox.Text;
            // pdxCodeLabel
            this.pdxCodeLabel.Location = new Point(5, 71);
            this.pdxCodeLabel.Text = "PDX Code: " + this.pdxCodeTextBox.Text;
            // tradeNameLabel
            this.tradeNameLabel.Location = new Point(5, 97);
            this.tradeNameLabel.Text = "Name: " + this.tradeNameTextBox.Text;

            this.Size = new Size(150, 125);

            GenericCodeLabel.Visible = true;
            pdxCodeLabel.Visible = true;
            tradeNameLabel.Visible = true;

            Timer timer = new Timer { Interval = 3000 };
            timer.Tick += (object source, EventArgs e) =>
            {
                this.Size = new Size(155, 50);
                GenericCodeLabel.Visible = false;
                GenericCodeLabel.Text = "Generic:";
                pdxCodeLabel.Visible = false;
                pdxCodeLabel.Text = "PDX Code:";
                tradeNameLabel.Visible = false;
                tradeNameLabel.Text = "Trade Name:";
                checkForProdButton.Enabled = true;
                this.showConfigButton.Visible = true;
                checkForProdButton.Text = "Push to toxiCALL®";

                if ((!this.minimizeToSystemTrayButton.Enabled) && (userConfig.SavedGUID != Guid.Empty))
                {
                    this.minimizeToSystemTrayButton.Visible = true;
                    this.minimizeToSystemTrayButton.Enabled = true;
                }

                timer.Stop();
            };
            timer.Start();

            _showingInfoLoadPopup = false;

            SaveTrace.DevOutput("DisplayInfoLoadPopUp Exiting");
        }

        private void deleteXMLFilesButton_Click(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("deleteXMLFilesButton_Click Started");

            _appMethods.DeleteXMLFilesFromDir(_config.SaveLocation);

            SaveTrace.DevOutput("deleteXMLFilesButton_Click Exiting");
        }

        private void getManagementDocCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("getManagementDocCheckBox_CheckedChanged Started");

            if (getManagementDocCheckBox.Checked == true)
                _config.DocType = "POISINDEX-MGMT";
            else
                _config.DocType = "POISINDEX-PROD";

            SaveTrace.DevOutput("getManagementDocCheckBox_CheckedChanged Exiting");
        }

        /*
        End Production Data Methods
        */

        /*
        Class Event Methods
        */
        private void toxPDXFormTimer_Tick(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("toxPDXFormTimer_Tick Started");

            if (_skipTimerCode == true)
                return;

            if (_config.ConfigOpen)
            {
                // Check for a document file
                CheckForDocumentFile();
            }
            else
            {
                if (_appMethods.CheckKey(_config))
                {
                    // Check for a document file
                    CheckForDocumentFile();
                }
                else
                {
                    SaveTrace.DevOutput("CheckKey Failed");
                    RemoveSystemTrayIconFromTaskBar();

                    _appMethods.DeleteXMLFilesFromDir(_config.SaveLocation);

                    _appMethods.DeleteProductXMLFile(_config.SaveLocation);

                    _appMethods.DeleteCode2TxtFile(_config.SaveLocation, _config.FileErrorRetryAttempts);

                    // Resolves an issue where the ToxPDX.key remains in a shared
                    // network folder, thus forcing the next workstation to utilize a
                    // Guid that won't be tied to their workstation.
                    if ((_config.SharedEnvironment) && (File.Exists(Path.Combine(_config.SaveLocation, "ToxPDX.key"))))
                    {
                        _appMethods.DeleteSharedEnvKeyFile(Path.Combine(_config.SaveLocation, "ToxPDX.key"));
                    }
                    // END Resolves an issue where the ToxPDX.key remains in a shared
                    // network folder, thus forcing the next workstation to utilize a
                    // Guid that won't be tied to their workstation.

                    SaveTrace.DevOutput("toxPDXFormTimer_Tick Exiting");
                    Application.Exit();
                }

                SaveTrace.DevOutput("toxPDXFormTimer_Tick Exiting");
            }
        }

        private void ToxPDX_Load(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("ToxPDX_Load Started");

            ///////////////////////////////////////////////////////////////////////////////////
            // Addressing an issue where the form launches in a non-viewable window resolution
            ///////////////////////////////////////////////////////////////////////////////////

            // Build the new default location of OverlayForm based on the current screen.
            // Retrieve and locally store the current display if multiple monitors are being used.
            Rectangle rectBootScreen = Screen.GetWorkingArea(userConfig.ToxPDXFormLocation);
            this.Location = new Point(rectBootScreen.X, rectBootScreen.Y);

            /////////////////////////////
            // Check the current screens to control the initial placement of the form.
            Rectangle rectangleScreenWorkingArea = Screen.FromControl(this).WorkingArea;
            // This is a workaround to resolve an issue where the default location
            // is not retained within local static relative file on next load, if a user
            // presses and holds the Shift key when launching ToxPDX.
            Point pointFormLocationBypass = new Point(0, 0);

            // LOGIC
            // Put the form into a "position reset" mode if shift key is pressed.
            // Allows user to un-break the form

            // Validation Check #1 - Check to see if the user wants to override
            // the form position by holding down Shift during form launch.
            if ((System.Windows.Forms.Control.ModifierKeys & Keys.Shift) != 0)
            {
                this.Location = pointFormLocationBypass;
                // Changed to match other UserConfig calls.
                userConfig.ToxPDXFormLocation = Location;
                _appMethods.SaveUserConfiguration(_config, userConfig, false);
            }

            // Validation Check #2 - Check to see if the static "settings"
            // rectangleScreenWorkingArea value is empty and if so IE: Nill,
            // Put current screen resolution into it.
            if (object.Equals(userConfig.ScreenWorkingArea, Rectangle.Empty))
            {
                userConfig.ScreenWorkingArea = rectangleScreenWorkingArea;
                _appMethods.SaveUserConfiguration(_config, userConfig, false);
            }

            // Validation Check #3 - Check if the current detected screens
            // rectangleScreenWorkingArea are = that the user's form is
            // currently located within. If they are not, relocate
            // the form into proper viewing area of the screen.
            if (!object.Equals(rectangleScreenWorkingArea, userConfig.ScreenWorkingArea))
            {
                Rectangle oldWorkingArea = userConfig.ScreenWorkingArea;

                int formXPosition = userConfig.ToxPDXFormLocation.X;
                int formYPosition = userConfig.ToxPDXFormLocation.Y;
                // Reposition form to default position in active windows screen configuration.
                userConfig.ToxPDXFormLocation = new Point(rectangleScreenWorkingArea.X, rectangleScreenWorkingArea.Y);

                double relativeDistanceFromOriginXCoordinate = formXPosition - oldWorkingArea.X;
                double relativeDistanceFromOriginYCoordinate = formYPosition - oldWorkingArea.Y;
                double relativeFractionalDistanceFromOriginXCoordinate = relativeDistanceFromOriginXCoordinate / oldWorkingArea.Width;
                double relativeFractionalDistanceFromOriginYCoordinate = relativeDistanceFromOriginYCoordinate / oldWorkingArea.Height;

                userConfig.ToxPDXFormLocation = new Point(rectangleScreenWorkingArea.X + Convert.ToInt32(relativeFractionalDistanceFromOriginXCoordinate * rectangleScreenWorkingArea.Width), rectangleScreenWorkingArea.Y + Convert.ToInt32(relativeFractionalDistanceFromOriginYCoordinate * rectangleScreenWorkingArea.Height));
            }

            // Validation Check #4 - Update the UserConfig Values
            // Store the latest screen configuration into the User Configuration.
            userConfig.ScreenWorkingArea = rectangleScreenWorkingArea;

            // Update the EnsureVisible code to also check for what
            // screen is active. If not, move the form from the config
            // to the currect screen.
            EnsureVisible();

            // Store the changes made to the formLocation and Screen Resolution to user config
            _appMethods.SaveUserConfiguration(_config, userConfig, false);

            // END Addressing an issue where the form launches in a non-viewable window resolution
            ///////////////////////////////////////////////////////////////////////////////////

            //////////////////////////
            // Debugging Area

            SaveTrace.DevOutput("     Windows State: " + WindowState + " - Windows Position: " + Location);


            // LOGIC
            // Set the location of the form based on the contents
            // of the UserConfig.ToxPDXFormLocation variable.
            SaveTrace.DevOutput("Class: ToxPDX - Set Form Location to Config Begin");
            this.Location = userConfig.ToxPDXFormLocation;
            SaveTrace.DevOutput("Class: ToxPDX - Set Form Location to Config End");

            SaveTrace.DevOutput("     Windows State: " + WindowState + " - Windows Position: " + Location);

            //////////////////////////
            // HCS 2 (eBridge)
            // when configured to pull from internet, the reasons for WSType go away.
            if (((this._config.HCSSource == 0) && (this._config.InternetHCSVersion == 2)) || ((this._config.HCSSource == 1) && (this._config.IntranetHCSVersion == 2)))
            {
                SaveClientTrace.ClientOutput("ToxPDX_Load Event Begin Property / Variable Checks Before Calling \"FormInteractiveView()\"");
                SaveClientTrace.ClientOutput("config.HCSSource: " + this._config.HCSSource);
                SaveClientTrace.ClientOutput("config.InternetHCSVersion: " + this._config.InternetHCSVersion);
                SaveClientTrace.ClientOutput("config.IntranetHCSVersion: " + this._config.IntranetHCSVersion);
                SaveClientTrace.ClientOutput("config.ConfigOpen: " + this._config.ConfigOpen);
            
                FormInteractiveView();

                if (this._config.ConfigOpen)
                {
                    this.closeInteractiveFormToolStripMenuItem.Enabled = true;
                    this.closeInteractiveFormToolStripMenuItem.Visible = true;
                }
            }
            // when configured to pull from internet, the reasons for WSType go away.
            else if (((this._config.HCSSource == 0) && (this._config.InternetHCSVersion == 1)) || ((this._config.HCSSource == 1) && (this._config.IntranetHCSVersion == 1)))
            {
                this.showToolStripMenuItem.Enabled = false;
                this.showToolStripMenuItem.Visible = false;
                this.checkForProdButton.Visible = false;
            }
            // END HCS 2 (eBridge)

            // Set System Tray ToolTip
            _appMethods.SetSystemTrayToolTip(this.toxPDXFormNotifyIcon, _config);

            // Now that the UserConfig.ToxPDXFormLocation is settled  and
            // the form set, check to see if the screen resolution has changed, and
            // adjust it accordingly.
            userConfig.ScreenWorkingArea = rectangleScreenWorkingArea;
            _appMethods.SaveUserConfiguration(_config, userConfig, false);

            SaveTrace.DevOutput("ToxPDX_Load Exiting");
        }

        private void EnsureVisible()
        {
            // Determine the center of window client and determine
            // if currently active screens are able to contain it.
            foreach (Screen screen in Screen.AllScreens)
            {
                if (screen.WorkingArea.Contains(userConfig.ToxPDXFormLocation))
                {
                    // Recognized the location as valid - Break
                    // no resetting necessary.
                    return;
                }
            }

            // Didn't find the location valid resetting to 200,200 screen coordinates.
            userConfig.ToxPDXFormLocation = new Point(200, 200);
        }

        private void ToxPDX_Shown(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("**ToxPDX_Shown Started");


            SaveTrace.DevOutput("**ToxPDX_Shown Exiting");
        }

        /*
        End Class Event Methods
        */

        /*
        Interactive GUI Methods
        */

        void FormInteractiveView()
        {
            SaveTrace.DevOutput("FormInteractiveView Started");
            // Validation Check Comment(s)
            // HCS 2 (eBridge)
            SaveClientTrace.ClientOutput("ToxPDX - FormInteractiveView() Begin Property / Variable Checks");
            SaveClientTrace.ClientOutput("config.HCSSource: " + this._config.HCSSource);
            SaveClientTrace.ClientOutput("config.InternetHCSVersion: " + this._config.InternetHCSVersion);
            SaveClientTrace.ClientOutput("config.IntranetHCSVersion: " + this._config.IntranetHCSVersion);
            SaveClientTrace.ClientOutput("config.ConfigOpen: " + this._config.ConfigOpen);
            // END HCS 2 (eBridge)

            ControlBox = false;
            this.Text = String.Empty;

            getManagementDocCheckBox.Visible = false;
            GenericCodeLabel.Visible = false;
            genericCodeTextBox.Visible = false;
            pdxCodeLabel.Visible = false;
            pdxCodeTextBox.Visible = false;
            tradeNameLabel.Visible = false;
            tradeNameTextBox.Visible = false;
            lastCheckLabel.Visible = false;
            filesProcessedStatusLabel.Visible = false;

            deleteXMLFilesButton.Visible = false;

            try
            {
                this.BackColor = userConfig.ToxPDXFormBackColor;

            }
            catch
            {
                SaveErrorLog.Output("Setting \"ToxPDX.BackColor\" to user configured value failed. Reverting \"ToxPDX.BackColor\" to \"DarkGray\".");

                this.BackColor = Color.DarkGray;
                userConfig.ToxPDXFormBackColor = this.BackColor;
                _appMethods.SaveUserConfiguration(_config, userConfig, false);
            }

            this.FormBorderStyle = FormBorderStyle.None;

            this.Controls.Remove(this.checkForProdButton);

            this.Controls.Add(this.splitContainer);
            // Implementation added to support moving of the ToxPDX Form
            // when it is in non-config view. The follow Lines added when
            // the splitContainer Component was added in FormInteractiveView
            // method call.
            // Top-Level Object
            this.splitContainer.MouseDown += new MouseEventHandler(this.ToxPDX_MouseDown);
            this.splitContainer.MouseMove += new MouseEventHandler(this.ToxPDX_MouseMove);
            this.splitContainer.MouseUp += new MouseEventHandler(this.ToxPDX_MouseUp);
            // panel1
            this.splitContainer.Panel1.MouseDown += new MouseEventHandler(this.ToxPDX_MouseDown);
            this.splitContainer.Panel1.MouseMove += new MouseEventHandler(this.ToxPDX_MouseMove);
            this.splitContainer.Panel1.MouseUp += new MouseEventHandler(this.ToxPDX_MouseUp);
            // panel2
            this.splitContainer.Panel2.MouseDown += new MouseEventHandler(this.ToxPDX_MouseDown);
            this.splitContainer.Panel2.MouseMove += new MouseEventHandler(this.ToxPDX_MouseMove);
            this.splitContainer.Panel2.MouseUp += new MouseEventHandler(this.ToxPDX_MouseUp);

            // Implementation added to support opacity levels and
            // the change of the form title bar to match the visual
            // appearance of toxiCALL®.
            // Top-Level Object
            this.splitContainer.MouseEnter += new EventHandler(this.ToxPDX_MouseEnter);
            this.splitContainer.MouseLeave += new EventHandler(this.ToxPDX_MouseLeave);
            // panel1
            this.splitContainer.Panel1.MouseEnter += new EventHandler(this.ToxPDX_MouseEnter);
            this.splitContainer.Panel1.MouseLeave += new EventHandler(this.ToxPDX_MouseLeave);
            // panel2
            this.splitContainer.Panel2.MouseEnter += new EventHandler(this.ToxPDX_MouseEnter);
            this.splitContainer.Panel2.MouseLeave += new EventHandler(this.ToxPDX_MouseLeave);

            // Implementation added to allow Form and splitContainer
            // re-sizing to be more  stringent and to clean up
            // presentation.
            // Top-Level Object
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.IsSplitterFixed = true;

            // Close SplitContainer Panel2
            this.splitContainer.Panel2Collapsed = true;

            // minimizeToSystemTrayButton
            this.minimizeToSystemTrayButton.Size = new System.Drawing.Size(27, 22);
            this.minimizeToSystemTrayButton.Location = new Point(130, 25);
            this.minimizeToSystemTrayButton.FlatStyle = FlatStyle.Flat;
            this.minimizeToSystemTrayButton.FlatAppearance.BorderSize = 0;
            this.minimizeToSystemTrayButton.Text = String.Empty;
            this.minimizeToSystemTrayButton.Image = global::ToxPDX.Properties.Resources.eye_blue;
            this.toxPDXFormToolTip.SetToolTip(this.minimizeToSystemTrayButton, "Minimize ToxPDX to System Tray");

            // Move checkForProdButton within splitContainer.Panel1
            this.splitContainer.Panel1.Controls.Add(this.checkForProdButton);
            this.checkForProdButton.Location = new Point(5, 10);
            this.splitContainer.Panel1.Controls.Add(this.minimizeToSystemTrayButton);

            // minimizeToSystemTray
            this.minimizeToSystemTrayButton.Click += new EventHandler(this.minimizeToSystemTrayButton_Click);
            this.minimizeToSystemTrayButton.MouseEnter += new EventHandler(this.ToxPDX_MouseEnter);
            this.minimizeToSystemTrayButton.MouseLeave += new EventHandler(this.ToxPDX_MouseLeave);

            checkForProdButton.MouseLeave += new EventHandler(ToxPDX_MouseLeave);

            // opacityTrackBar
            opacityTrackBar.MouseEnter += new EventHandler(this.ToxPDX_MouseEnter);
            opacityTrackBar.MouseLeave += new EventHandler(this.ToxPDX_MouseLeave);

            // showConfigButton
            this.showConfigButton.Size = new System.Drawing.Size(27, 22);
            this.showConfigButton.Location = new Point(130, 3);
            this.showConfigButton.FlatStyle = FlatStyle.Flat;
            this.showConfigButton.FlatAppearance.BorderSize = 0;
            this.showConfigButton.Image = global::ToxPDX.Properties.Resources.gear;

            this.toxPDXFormToolTip.SetToolTip(this.showConfigButton, "Toggle ToxPDX Appearance Configurations");

            this.showConfigButton.Click += new EventHandler(this.showConfigButton_Click);
            this.splitContainer.Panel1.Controls.Add(this.showConfigButton);
            // showConfigButton
            this.showConfigButton.MouseEnter += new EventHandler(this.ToxPDX_MouseEnter);
            this.showConfigButton.MouseLeave += new EventHandler(this.ToxPDX_MouseLeave);

            // Include controls to adjust opacity, color
            // and reset default settings

            // splitContainerPanel2
            this.splitContainer.Panel2.Controls.Add(this.opacityTrackBar);
            this.splitContainer.Panel2.Controls.Add(this.changeFormColorButton);
            this.splitContainer.Panel2.Controls.Add(this.resetFormConfiguration);
            // opacityTrackBar
            this.opacityTrackBar.Location = new Point(0, 10);
            this.opacityTrackBar.Minimum = opacityTrackBar.Maximum / 3;
            this.opacityTrackBar.Value = Convert.ToInt32(userConfig.ToxPDXFormOpacity * 10);
            this.toxPDXFormToolTip.SetToolTip(this.opacityTrackBar, "Slide to Adjust Opacity");
            this.opacityTrackBar.ValueChanged += new EventHandler(this.opacityTrackBar_ValueChanged);
            // changeFormColorButton
            this.changeFormColorButton.Text = "Color";
            this.changeFormColorButton.Size = new System.Drawing.Size(50, 23);
            this.changeFormColorButton.Location = new Point(105, 3);
            this.toxPDXFormToolTip.SetToolTip(this.changeFormColorButton, "Change Background Color");
            this.changeFormColorButton.Click += new EventHandler(this.changeFormColorButton_Click);
            this.changeFormColorButton.MouseEnter += new EventHandler(this.ToxPDX_MouseEnter);
            this.changeFormColorButton.MouseLeave += new EventHandler(this.ToxPDX_MouseLeave);
            // resetFormConfiguration
            this.resetFormConfiguration.Text = "Reset";
            this.resetFormConfiguration.Size = new System.Drawing.Size(50, 23);
            this.resetFormConfiguration.Location = new Point(105, 25);
            this.toxPDXFormToolTip.SetToolTip(this.resetFormConfiguration, "Reset Visual Appearance to Default");
            this.resetFormConfiguration.Click += new EventHandler(this.resetFormConfiguration_Click);
            this.resetFormConfiguration.MouseEnter += new EventHandler(this.ToxPDX_MouseEnter);
            this.resetFormConfiguration.MouseLeave += new EventHandler(this.ToxPDX_MouseLeave);
            // Top-Level Object
            this.MouseEnter += new EventHandler(this.ToxPDX_MouseEnter);
            this.MouseLeave += new EventHandler(this.ToxPDX_MouseLeave);

            // Implementation added to support opacity levels and
            // the change of the form title bar to match the visual
            // appearance of toxiCALL®.
            Opacity = this.userConfig.ToxPDXFormOpacity;
            // END Implementation added to support opacity levels and
            // the change of the form title bar to match the visual
            // appearance of toxiCALL®.
            Size = new System.Drawing.Size((int)AppMethods.interactiveSize.width, (int)AppMethods.interactiveSize.height);
            // END Implementation added to support adding buttons to change
            // the visual appearance of the toxiCALL®
            // ToxPDX interactive interface.

            // Disable minimizeToSytemTray button if form was not configured to do so
            if (_appMethods.CheckForSavedGUID(userConfig) == false)
            {
                SaveTrace.DevOutput("Class: ToxPDX.cs - Method: FormInteractiveView -- Disable minimizeToSystemTrayButton Begin");
                this.minimizeToSystemTrayButton.Visible = false;
                this.minimizeToSystemTrayButton.Enabled = false;
                SaveTrace.DevOutput("Class: ToxPDX.cs - Method: FormInteractiveView -- Disable minimizeToSystemTrayButton End");
                this.userConfig.MinimizedToSystemTray = false;
                _appMethods.SaveApplicationConfiguration(this._config, false);
            }

            SaveTrace.DevOutput("FormInteractiveView Exiting");
        }

        private void resetFormConfiguration_Click(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("resetFormConfiguration_Click Starting");

            // Reset opacity value to default
            Opacity = 1.0;
            this.userConfig.ToxPDXFormOpacity = Opacity;
            this.opacityTrackBar.Value = Convert.ToInt32(userConfig.ToxPDXFormOpacity * 10);

            // Reset backcolor to default
            this.BackColor       = System.Drawing.Color.DarkGray;
            userConfig.ToxPDXFormBackColor = this.BackColor;

            _appMethods.SaveUserConfiguration(_config, userConfig, false);

            SaveTrace.DevOutput("resetFormConfiguration_Click Exiting");
        }

        /*
        End Interactive GUI Methods
        */

        /*
        Show Button Methods
        */
        private void changeFormColorButton_Click(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("changeFormColorButton_Click Starting");

            if (changeFormColorDialog.ShowDialog() == DialogResult.OK)
            {
                this.BackColor          = changeFormColorDialog.Color;
                userConfig.ToxPDXFormBackColor    = this.BackColor;
                _appMethods.SaveUserConfiguration(_config, userConfig, false);
            }

            SaveTrace.DevOutput("changeFormColorButton_Click Exiting");
        }

        private void showConfigButton_Click(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("showConfigButton_Click Started");

            if (checkForProdButton.Enabled)
            {
                checkForProdButton.Enabled = false;
            }
            else
            {
                checkForProdButton.Enabled = true;
            }

            if (this.minimizeToSystemTrayButton.Enabled)
            {
                this.minimizeToSystemTrayButton.Visible = false;
                this.minimizeToSystemTrayButton.Enabled = false;
            }
            else if ((this.minimizeToSystemTrayButton.Enabled == false) && (userConfig.SavedGUID != Guid.Empty))
            {
                this.minimizeToSystemTrayButton.Visible = true;
                this.minimizeToSystemTrayButton.Enabled = true;
            }

            if (this.splitContainer.Panel2Collapsed == false)
            {
                _showingFormConfigOptions = false;
                this.splitContainer.Panel2Collapsed = true;
                this.Size = new Size((int)AppMethods.interactiveSize.width, (int)AppMethods.interactiveSize.height);
            }
            else
            {
                _showingFormConfigOptions = true;

                this.splitContainer.Panel2Collapsed = false;
                this.Size = new Size((int)AppMethods.interactiveSize.configWidth, (int)AppMethods.interactiveSize.configHeight);
                this.splitContainer.SplitterDistance = 170;
            }

            SaveTrace.DevOutput("showConfigButton_Click Exiting");
        }

        /*
        End Button Methods
        */

        /*
        Move Event Methods
        */
        void ToxPDX_MouseDown(object sender, MouseEventArgs e)
        {
            SaveTrace.DevOutput("ToxPDX_MouseDown Starting");

            _dragging = true;
            _start_point = new Point(e.X, e.Y);

            SaveTrace.DevOutput("ToxPDX_MouseDown Exiting");
        }

        void ToxPDX_MouseUp(object sender, MouseEventArgs e)
        {
            SaveTrace.DevOutput("ToxPDX_MouseUp Starting");

            _dragging = false;
            userConfig.ToxPDXFormLocation = Location;
            userConfig.ScreenWorkingArea = Screen.GetWorkingArea(this);
            _appMethods.SaveUserConfiguration(_config, userConfig, false);

            SaveTrace.DevOutput("ToxPDX_MouseUp Exiting");
        }

        void ToxPDX_MouseMove(object sender, MouseEventArgs e)
        {
            SaveTrace.DevOutput("ToxPDX_MouseMove Starting");

            if (_dragging)
            {
                Point p = this.PointToScreen(e.Location);
                Location = new System.Drawing.Point(p.X - this._start_point.X, p.Y - this._start_point.Y);
            }
            SaveTrace.DevOutput("ToxPDX_MouseMove Exiting");
        }

        private void opacityTrackBar_ValueChanged(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("opacityTrackBar_ValueChanged Starting");

            Opacity = (double)opacityTrackBar.Value / 10;
            userConfig.ToxPDXFormOpacity = Opacity;
            _appMethods.SaveUserConfiguration(_config, userConfig, false);


            SaveTrace.DevOutput("opacityTrackBar_ValueChanged Exiting");
        }

        private void ToxPDX_MouseEnter(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("ToxPDX_MouseEnter Starting");

            Opacity = 1.000;
            SaveTrace.DevOutput("ToxPDX_MouseEnter Exiting");
        }

        private void ToxPDX_MouseLeave(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("ToxPDX_MouseLeave Starting");

            Opacity = userConfig.ToxPDXFormOpacity;

            SaveTrace.DevOutput("ToxPDX_MouseLeave Exiting");
        }
        /*
        End Move Event Methods
        */
        /*
        Minimize Methods
        */

        private void minimizeToSystemTrayButton_Click(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("Class: ToxPDX - Event: minimizeToSystemTrayButton_Click Started");
            _appMethods.MinimizeToSystemTray(this, this.toxPDXFormNotifyIcon, _config, userConfig);
            SaveTrace.DevOutput("Class: ToxPDX - Event: minimizeToSystemTrayButton_Click Exiting");
        }

        private void toxPDXFormNotifyIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            SaveTrace.DevOutput("Class: ToxPDX - Event: toxPDXFormNotifyIcon_MouseDoubleClick Started");
            // HCS 2 (eBridge)
            // when configured to pull from internet, the reasons for WSType go away.
            if (((this._config.HCSSource == 0) && (this._config.InternetHCSVersion != 1)) || ((this._config.HCSSource == 1) && (this._config.IntranetHCSVersion != 1)))
            {
                _appMethods.RestoreFromSystemTray(this, _config, userConfig);
                this.Location = userConfig.ToxPDXFormLocation;

                if (_appMethods.CheckForSavedGUID(userConfig))
                {
                    this.minimizeToSystemTrayButton.Visible = true;
                    this.minimizeToSystemTrayButton.Enabled = true;
                }
                else
                {
                    this.minimizeToSystemTrayButton.Visible = false;
                    this.minimizeToSystemTrayButton.Enabled = false;
                }
            }
            // HCS 2 (eBridge)
            SaveTrace.DevOutput("Class: ToxPDX - Event: toxPDXFormNotifyIcon_MouseDoubleClick Exiting");
        }


        private void ToxPDX_Resize(object sender, EventArgs e)
        {
#if (_DISPLAY_WINDOWS_STATE_POSITION_ON_RESIZE_)
            SaveTrace.DevOutput("ToxPDX_Resize Starting");
            SaveTrace.DevOutput("ToxPDX_Resize - Windows State: " + WindowState + " Windows Position: " + Location + " Windows Size: " + Size);

            SaveClientTrace.ClientOutput("ToxPDX_Resize Starting");
            SaveClientTrace.ClientOutput("ToxPDX_Resize - Windows State: " + WindowState + " Windows Position: " + Location + " Windows Size: " + Size);
            SaveClientTrace.ClientOutput("ToxPDX_Resize - variable values before work begins:");
            SaveClientTrace.ClientOutput("ToxPDX FormWindowsState (this.WindowState): " + WindowState);
            // HCS 2 (eBridge)
            // when configured to pull from internet, the reasons for WSType go away.
            SaveClientTrace.ClientOutput("config.HCSSource: " + _config.HCSSource);
            SaveClientTrace.ClientOutput("config.InternetHCSVersion: " + _config.InternetHCSVersion);
            SaveClientTrace.ClientOutput("config.IntranetHCSVersion: " + _config.IntranetHCSVersion);
            SaveClientTrace.ClientOutput("config.ConfigOpen: " + _config.ConfigOpen);
            SaveClientTrace.ClientOutput("ToxPDX showingInfoLoadPopup: " + _showingInfoLoadPopup);
            SaveClientTrace.ClientOutput("ToxPDX showingFormConfigOptions: " + _showingFormConfigOptions);
            SaveClientTrace.ClientOutput("ToxPDX Size (this.Size): " + Size);

            SaveClientTrace.ClientOutput("config.HCSSource: " + _config.HCSSource);
            SaveClientTrace.ClientOutput("config.InternetHCSVersion: " + _config.InternetHCSVersion);
            SaveClientTrace.ClientOutput("config.IntranetHCSVersion: " + _config.IntranetHCSVersion);
            // HCS 2 (eBridge)
#endif
            if (FormWindowState.Minimized == WindowState)
            {
                SaveTrace.DevOutput("ToxPDX_Resize - Hide ToxPDX Form Begin");
                SaveClientTrace.ClientOutput("ToxPDX_Resize - Hide ToxPDX Form Begin");
                try
                {
                    this.Hide();
                }
                catch (Exception ex)
                {
                    SaveClientTrace.ClientOutput("ToxPDX_Resize: Executing \"this.Hide()\" has failed.");
                    MessageBox.Show("Executing \"this.Hide()\" has failed." + System.Environment.NewLine + System.Environment.NewLine + "Error: " + ex);
                }
                SaveTrace.DevOutput("ToxPDX_Resize - Hide ToxPDX Form End");
                SaveClientTrace.ClientOutput("ToxPDX_Resize - Hide ToxPDX Form End");

                // HCS 2 (eBridge)
                // when configured to pull from internet, the reasons for WSType go away.
                if (((_config.HCSSource == 0) && (_config.InternetHCSVersion == 1)) || ((_config.HCSSource == 1) && (_config.IntranetHCSVersion == 1)))
                {
                    SaveTrace.DevOutput("ToxPDX_Resize - Disable and Hide -Show- Tool (1) Strip Option Begin");
                    SaveClientTrace.ClientOutput("ToxPDX_Resize - Disable and Hide -Show- Tool (1) Strip Option Begin");
                    try
                    {
                        showToolStripMenuItem.Visible = false;
                        showToolStripMenuItem.Enabled = false;
                    }
                    catch (Exception ex)
                    {
                        SaveClientTrace.ClientOutput("ToxPDX_Resize: Executing \"Hiding Show Menu Item\" (1) has failed.");
                        MessageBox.Show("Executing \"Hiding Show Menu Item\" (1) has failed." + System.Environment.NewLine + System.Environment.NewLine + "Error: " + ex);
                    }
                    SaveTrace.DevOutput("ToxPDX_Resize - Disable and Hide -Show- Tool Strip Option End");
                    SaveClientTrace.ClientOutput("ToxPDX_Resize - Disable and Hide -Show- Tool Strip Option End");
                }
                else
                {
                    SaveClientTrace.ClientOutput("ToxPDX_Resize - Enable and Show -Show- Tool Strip Option Begin");
                    try
                    {
                        showToolStripMenuItem.Visible = true;
                        showToolStripMenuItem.Enabled = true;
                    }
                    catch (Exception ex)
                    {
                        SaveClientTrace.ClientOutput("ToxPDX_Resize: Executing \"Showing Show Menu Item\" has failed.");
                        MessageBox.Show("Executing \"Showing Show Menu Item\" has failed." + System.Environment.NewLine + System.Environment.NewLine + "Error: " + ex);
                    }
                    SaveClientTrace.ClientOutput("ToxPDX_Resize - Enable and Show -Show- Tool Strip Option End");
                }

                // HCS 2 (eBridge)
            }
            else if ((WindowState == FormWindowState.Normal) && (_config.ConfigOpen == false) && (!_showingInfoLoadPopup) && (!_showingFormConfigOptions))
            {
                SaveClientTrace.ClientOutput("ToxPDX_Resize: Executing \"this.Size = new Size Code\" Start");
                try
                {
                    this.Size = new System.Drawing.Size((int)AppMethods.interactiveSize.width, (int)AppMethods.interactiveSize.height);
                }
                catch (Exception ex)
                {
                    SaveClientTrace.ClientOutput("ToxPDX_Resize: Executing \"this.Size = new Size...\" has failed.");
                    SaveClientTrace.ClientOutput("ToxPDX_Resize: Size((int)AppMethods.interactiveSize.width= " + AppMethods.interactiveSize.width);
                    SaveClientTrace.ClientOutput("ToxPDX_Resize: Size((int)AppMethods.interactiveSize.height= " + AppMethods.interactiveSize.height);
                    MessageBox.Show("ToxPDX_Resize: Executing \"this.Size = new Size...\" has failed." + System.Environment.NewLine + System.Environment.NewLine + "Error: " + ex);
                }

                SaveClientTrace.ClientOutput("ToxPDX_Resize: Executing \"this.Size = new Size Code\" End");
                SaveClientTrace.ClientOutput("ToxPDX_Resize - Disable and Hide -Show- Tool (2) Strip Option Start");
                try
                {
                    showToolStripMenuItem.Visible = false;
                    showToolStripMenuItem.Enabled = false;
                }
                catch (Exception ex)
                {
                    SaveClientTrace.ClientOutput("ToxPDX_Resize: Executing \"Hiding Show Menu Item\" (2) has failed.");
                    MessageBox.Show("Executing \"Hiding Show Menu Item\" (2) has failed." + System.Environment.NewLine + System.Environment.NewLine + "Error: " + ex);
                }
                SaveClientTrace.ClientOutput("ToxPDX_Resize - Disable and Hide -Show- Tool (2) Strip Option End");
            }
#if (_DISPLAY_WINDOWS_STATE_POSITION_ON_RESIZE_)
            SaveTrace.DevOutput("ToxPDX_Resize - Windows State: " + WindowState + " Windows Position: " + Location + " Windows Size: " + Size);
            SaveClientTrace.ClientOutput("ToxPDX_Resize - Windows State: " + WindowState + " Windows Position: " + Location + " Windows Size: " + Size);

            SaveTrace.DevOutput("ToxPDX_Resize Exiting");
            SaveClientTrace.ClientOutput("ToxPDX_Resize Exiting");
#endif
        }

        private void ToxPDX_ResizeBegin(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("**ToxPDX_ResizeBegin Called");
            SaveClientTrace.ClientOutput("**ToxPDX_ResizeBegin Called");
        }

        private void ToxPDX_ResizeEnd(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("**ToxPDX_ResizeEnd Called");
            SaveClientTrace.ClientOutput("**ToxPDX_ResizeEnd Called");
        }

        private void ToxPDX_Paint(object sender, PaintEventArgs e)
        {
            SaveTrace.DevOutput("**ToxPDX_Paint Called");
        }

        private void ToxPDX_StyleChanged(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("**ToxPDX_StyleChanged Called");
            SaveClientTrace.ClientOutput("**ToxPDX_StyleChanged Called");
        }

        private void ToxPDX_Activated(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("**ToxPDX_Activated Called");
            SaveClientTrace.ClientOutput("**ToxPDX_Activated Called");
        }

        private void ToxPDX_Deactivate(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("**ToxPDX_Deactivate Called");
        }

        private void ToxPDX_SizeChanged(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("**ToxPDX_SizeChanged Called");
            SaveClientTrace.ClientOutput("**ToxPDX_SizeChanged Called");
        }

        private void ToxPDX_VisibleChanged(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("**ToxPDX_VisibleChanged Called");
            SaveClientTrace.ClientOutput("**ToxPDX_VisibleChanged Called");
        }
        /*
        End Miminize Methods
        */

        /*
        Shutdown Methods
        */

        private void ToxPDX_FormClosed(object sender, FormClosedEventArgs e)
        {
            SaveTrace.DevOutput("ToxPDX_FormClosed Started");

            if (this.toxPDXFormNotifyIcon != null)
                this.toxPDXFormNotifyIcon.Visible = false;

            _appMethods.DeleteXMLFilesFromDir(_config.SaveLocation);

            _appMethods.DeleteProductXMLFile(_config.SaveLocation);

            _appMethods.DeleteCode2TxtFile(_config.SaveLocation, _config.FileErrorRetryAttempts);

            // Resolves an issue where the ToxPDX.key remains in a shared
            // network folder, thus forcing the next workstation to utilize a
            // Guid that won't be tied to their workstation.
            if ((_config.SharedEnvironment) && (File.Exists(Path.Combine(_config.SaveLocation, "ToxPDX.key"))))
            {
                _appMethods.DeleteSharedEnvKeyFile(Path.Combine(_config.SaveLocation, "ToxPDX.key"));
            }
            // END Resolves an issue where the ToxPDX.key remains in a shared
            // network folder, thus forcing the next workstation to utilize a
            // Guid that won't be tied to their workstation.

            if (_config.ConfigOpen == false)
            {
                SaveTrace.DevOutput("ToxPDX_FormClosed - Config Window Not Open - Application.Exit");
                Application.Exit();
            }

            SaveTrace.DevOutput("ToxPDX_FormClosed Method Exiting");
        }

        private void RemoveSystemTrayIconFromTaskBar()
        {
            this.toxPDXFormNotifyIcon.Visible = false;
            this.toxPDXFormNotifyIcon = null;
        }


        /*
        End Shutdown Methods
        */

        /*
        System Tray Methods
         */

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RemoveSystemTrayIconFromTaskBar();

            _appMethods.DeleteXMLFilesFromDir(_config.SaveLocation);

            _appMethods.DeleteProductXMLFile(_config.SaveLocation);

            _appMethods.DeleteCode2TxtFile(_config.SaveLocation, _config.FileErrorRetryAttempts);

            // Resolves an issue where the ToxPDX.key remains in a shared
            // network folder, thus forcing the next workstation to utilize a
            // Guid that won't be tied to their workstation.
            if (File.Exists(Path.Combine(_config.SaveLocation, "ToxPDX.key")))
            {
                _appMethods.DeleteSharedEnvKeyFile(Path.Combine(_config.SaveLocation, "ToxPDX.key"));
            }
            // END Resolves an issue where the ToxPDX.key remains in a shared
            // network folder, thus forcing the next workstation to utilize a
            // Guid that won't be tied to their workstation.

            Application.Exit();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            About tpa = new About();
            tpa.Show();
        }

        private void showToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("Class: ToxPDX - Event: showToolStripMenuItem_Click Started");
            _appMethods.RestoreFromSystemTray(this, _config, userConfig);
            this.Location = userConfig.ToxPDXFormLocation;

            if (_appMethods.CheckForSavedGUID(userConfig))
            {
                this.minimizeToSystemTrayButton.Visible = true;
                this.minimizeToSystemTrayButton.Enabled = true;
            }
            else
            {
                this.minimizeToSystemTrayButton.Visible = false;
                this.minimizeToSystemTrayButton.Enabled = false;
            }


            SaveTrace.DevOutput("Class: ToxPDX - Event: showToolStripMenuItem_Click Exiting");
        }

        public ToolStripMenuItem showToolStripMenuItem;
        public Button checkForProdButton;

        private void checkForProdButton_MouseEnter(object sender, EventArgs e)
        {
            SaveTrace.DevOutput("checkForProdButton_MouseEnter Starting");
            Opacity = 1.0;
            checkForProdButton.PerformClick();
            SaveTrace.DevOutput("checkForProdButton_MouseEnter Exiting");
        }
        public ToolStripMenuItem closeInteractiveFormToolStripMenuItem;

        private void closeInteractiveFormToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /*
        End System Tray Methods
         */

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToxPDX));
            this.lastCheckLabel = new Label();
            this.GenericCodeLabel = new Label();
            this.genericCodeTextBox = new TextBox();
            this.pdxCodeTextBox = new TextBox();
            this.pdxCodeLabel = new Label();
            this.tradeNameTextBox = new TextBox();
            this.tradeNameLabel = new Label();
            this.filesProcessedStatusLabel = new Label();
            this.deleteXMLFilesButton = new Button();
            this.getManagementDocCheckBox = new CheckBox();
            this.toxPDXFormTimer = new Timer(this.components);
            this.toxPDXFormToolTip = new ToolTip(this.components);
            this.checkForProdButton = new Button();
            this.toxPDXFormNotifyIcon = new NotifyIcon(this.components);
            this.NotifyIconContextMenuStrip = new ContextMenuStrip(this.components);
            this.closeInteractiveFormToolStripMenuItem = new ToolStripMenuItem();
            this.showToolStripMenuItem = new ToolStripMenuItem();
            this.aboutToolStripMenuItem = new ToolStripMenuItem();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.NotifyIconContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // lastCheckLabel
            // 
            this.lastCheckLabel.AutoSize = true;
            this.lastCheckLabel.Location = new Point(12, 139);
            this.lastCheckLabel.Name = "lastCheckLabel";
            this.lastCheckLabel.Size = new Size(64, 13);
            this.lastCheckLabel.TabIndex = 0;
            this.lastCheckLabel.Text = "Last Check:";
            // 
            // GenericCodeLabel
            // 
            this.GenericCodeLabel.AutoSize = true;
            this.GenericCodeLabel.Location = new Point(34, 46);
            this.GenericCodeLabel.Name = "GenericCodeLabel";
            this.GenericCodeLabel.Size = new Size(47, 13);
            this.GenericCodeLabel.TabIndex = 1;
            this.GenericCodeLabel.Text = "Generic:";
            // 
            // genericCodeTextBox
            // 
            this.genericCodeTextBox.Location = new Point(87, 43);
            this.genericCodeTextBox.Name = "genericCodeTextBox";
            this.genericCodeTextBox.ReadOnly = true;
            this.genericCodeTextBox.Size = new Size(285, 20);
            this.genericCodeTextBox.TabIndex = 2;
            // 
            // pdxCodeTextBox
            // 
            this.pdxCodeTextBox.Location = new Point(87, 69);
            this.pdxCodeTextBox.Name = "pdxCodeTextBox";
            this.pdxCodeTextBox.ReadOnly = true;
            this.pdxCodeTextBox.Size = new Size(285, 20);
            this.pdxCodeTextBox.TabIndex = 5;
            // 
            // pdxCodeLabel
            // 
            this.pdxCodeLabel.AutoSize = true;
            this.pdxCodeLabel.Location = new Point(21, 72);
            this.pdxCodeLabel.Name = "pdxCodeLabel";
            this.pdxCodeLabel.Size = new Size(60, 13);
            this.pdxCodeLabel.TabIndex = 4;
            this.pdxCodeLabel.Text = "PDX Code:";
            // 
            // tradeNameTextBox
            // 
            this.tradeNameTextBox.Location = new Point(87, 95);
            this.tradeNameTextBox.Name = "tradeNameTextBox";
            this.tradeNameTextBox.ReadOnly = true;
            this.tradeNameTextBox.Size = new Size(285, 20);
            this.tradeNameTextBox.TabIndex = 7;
            // 
            // tradeNameLabel
            // 
            this.tradeNameLabel.AutoSize = true;
            this.tradeNameLabel.Location = new Point(12, 98);
            this.tradeNameLabel.Name = "tradeNameLabel";
            this.tradeNameLabel.Size = new Size(69, 13);
            this.tradeNameLabel.TabIndex = 6;
            this.tradeNameLabel.Text = "Trade Name:";
            // 
            // filesProcessedStatusLabel
            // 
            this.filesProcessedStatusLabel.AutoSize = true;
            this.filesProcessedStatusLabel.Location = new Point(12, 118);
            this.filesProcessedStatusLabel.Name = "filesProcessedStatusLabel";
            this.filesProcessedStatusLabel.Size = new Size(117, 13);
            this.filesProcessedStatusLabel.TabIndex = 8;
            this.filesProcessedStatusLabel.Text = "No Files Processed Yet";
            // 
            // deleteXMLFilesButton
            // 
            this.deleteXMLFilesButton.Location = new Point(297, 126);
            this.deleteXMLFilesButton.Name = "deleteXMLFilesButton";
            this.deleteXMLFilesButton.Size = new Size(75, 23);
            this.deleteXMLFilesButton.TabIndex = 10;
            this.deleteXMLFilesButton.Text = "Delete Files";
            this.deleteXMLFilesButton.UseVisualStyleBackColor = true;
            this.deleteXMLFilesButton.Click += new EventHandler(this.deleteXMLFilesButton_Click);
            // 
            // getManagementDocCheckBox
            // 
            this.getManagementDocCheckBox.AutoSize = true;
            this.getManagementDocCheckBox.Enabled = false;
            this.getManagementDocCheckBox.Location = new Point(87, 17);
            this.getManagementDocCheckBox.Name = "getManagementDocCheckBox";
            this.getManagementDocCheckBox.Size = new Size(111, 17);
            this.getManagementDocCheckBox.TabIndex = 11;
            this.getManagementDocCheckBox.Text = "Management Doc";
            this.getManagementDocCheckBox.UseVisualStyleBackColor = true;
            this.getManagementDocCheckBox.Visible = false;
            this.getManagementDocCheckBox.CheckedChanged += new EventHandler(this.getManagementDocCheckBox_CheckedChanged);
            // 
            // toxPDXFormTimer
            // 
            this.toxPDXFormTimer.Tick += new EventHandler(this.toxPDXFormTimer_Tick);
            // 
            // checkForProdButton
            // 
            this.checkForProdButton.Enabled = false;
            this.checkForProdButton.Image = global::ToxPDX.Properties.Resources.arrow_up_right_green;
            this.checkForProdButton.Location = new Point(247, 12);
            this.checkForProdButton.Name = "checkForProdButton";
            this.checkForProdButton.Size = new Size(125, 30);
            this.checkForProdButton.TabIndex = 9;
            this.checkForProdButton.Text = "Push to toxiCALL®";
            this.checkForProdButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.toxPDXFormToolTip.SetToolTip(this.checkForProdButton, "Push selected information to toxiCALL®");
            this.checkForProdButton.UseVisualStyleBackColor = true;
            this.checkForProdButton.Click += new EventHandler(this.checkForProdButton_Click);
            this.checkForProdButton.MouseEnter += new EventHandler(this.checkForProdButton_MouseEnter);
            // 
            // toxPDXFormNotifyIcon
            // 
            this.toxPDXFormNotifyIcon.BalloonTipIcon = ToolTipIcon.Info;
            this.toxPDXFormNotifyIcon.BalloonTipText = "ToxPDX has been minimized to the system tray.\r\nDouble click the ToxPDX icon to restore.";
            this.toxPDXFormNotifyIcon.BalloonTipTitle = "ToxPDX";
            this.toxPDXFormNotifyIcon.ContextMenuStrip = this.NotifyIconContextMenuStrip;
            this.toxPDXFormNotifyIcon.Icon = ((Icon)(resources.GetObject("toxPDXFormNotifyIcon.Icon")));
            this.toxPDXFormNotifyIcon.Visible = true;
            this.toxPDXFormNotifyIcon.MouseDoubleClick += new MouseEventHandler(this.toxPDXFormNotifyIcon_MouseDoubleClick);
            // 
            // NotifyIconContextMenuStrip
            // 
            this.NotifyIconContextMenuStrip.Items.AddRange(new ToolStripItem[] {
            this.closeInteractiveFormToolStripMenuItem,
            this.showToolStripMenuItem,
            this.aboutToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.NotifyIconContextMenuStrip.Name = "NotiftIconContextMenuStrip";
            this.NotifyIconContextMenuStrip.Size = new Size(265, 92);
            // 
            // closeInteractiveFormToolStripMenuItem
            // 
            this.closeInteractiveFormToolStripMenuItem.Enabled = false;
            this.closeInteractiveFormToolStripMenuItem.Name = "closeInteractiveFormToolStripMenuItem";
            this.closeInteractiveFormToolStripMenuItem.Size = new Size(264, 22);
            this.closeInteractiveFormToolStripMenuItem.Text = "Close \"Push to toxiCALL®\" Window";
            this.closeInteractiveFormToolStripMenuItem.Visible = false;
            this.closeInteractiveFormToolStripMenuItem.Click += new EventHandler(this.closeInteractiveFormToolStripMenuItem_Click);
            // 
            // showToolStripMenuItem
            // 
            this.showToolStripMenuItem.Name = "showToolStripMenuItem";
            this.showToolStripMenuItem.Size = new Size(264, 22);
            this.showToolStripMenuItem.Text = "Show";
            this.showToolStripMenuItem.Click += new EventHandler(this.showToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new Size(264, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new Size(264, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // ToxPDX
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(384, 161);
            this.Controls.Add(this.getManagementDocCheckBox);
            this.Controls.Add(this.deleteXMLFilesButton);
            this.Controls.Add(this.checkForProdButton);
            this.Controls.Add(this.filesProcessedStatusLabel);
            this.Controls.Add(this.tradeNameTextBox);
            this.Controls.Add(this.tradeNameLabel);
            this.Controls.Add(this.pdxCodeTextBox);
            this.Controls.Add(this.pdxCodeLabel);
            this.Controls.Add(this.genericCodeTextBox);
            this.Controls.Add(this.GenericCodeLabel);
            this.Controls.Add(this.lastCheckLabel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ToxPDX";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "ToxPDX";
            this.TopMost = true;
            this.Activated += new EventHandler(this.ToxPDX_Activated);
            this.Deactivate += new EventHandler(this.ToxPDX_Deactivate);
            this.FormClosed += new FormClosedEventHandler(this.ToxPDX_FormClosed);
            this.Load += new EventHandler(this.ToxPDX_Load);
            this.Shown += new EventHandler(this.ToxPDX_Shown);
            this.ResizeBegin += new EventHandler(this.ToxPDX_ResizeBegin);
            this.ResizeEnd += new EventHandler(this.ToxPDX_ResizeEnd);
            this.SizeChanged += new EventHandler(this.ToxPDX_SizeChanged);
            this.VisibleChanged += new EventHandler(this.ToxPDX_VisibleChanged);
            this.Paint += new PaintEventHandler(this.ToxPDX_Paint);
            this.MouseDown += new MouseEventHandler(this.ToxPDX_MouseDown);
            this.MouseMove += new MouseEventHandler(this.ToxPDX_MouseMove);
            this.MouseUp += new MouseEventHandler(this.ToxPDX_MouseUp);
            this.Resize += new EventHandler(this.ToxPDX_Resize);
            this.StyleChanged += new EventHandler(this.ToxPDX_StyleChanged);
            this.NotifyIconContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
