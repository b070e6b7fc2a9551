using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Windows.Forms;
using Xunit;

namespace ToxPDX.Tests
{
    /// <summary>Lookups against the lookup web service's stand-in.</summary>
    public class LookupTests : InProcessTest
    {
        readonly LookupService service = new LookupService();
        readonly string folder = Helpers.NewProgramFolder();

        string Save => Path.Combine(folder, "save");

        void InstallConfig(string extra = "")
        {
            File.WriteAllText(Path.Combine(folder, "config.json"), Helpers.ExampleConfig(service.Port, Save, extra));
        }

        string BrowsedUrl()
        {
            Assert.True(Helpers.WaitFor(Path.Combine(folder, "browser.log")), "the browser was not started");
            return File.ReadAllLines(Path.Combine(folder, "browser.log")).Single();
        }

        [Fact]
        public void ImprintLookupSendsBothSidesWithThePartialWildcard()
        {
            InstallConfig("\"Institution\":\"A&B Poison\",\"Username\":\"amy\",");

            Assert.Equal(0, Helpers.Run(folder, "TYPE=1 TERM=AS,32* INT=1"));

            var query = HttpUtility.ParseQueryString(new Uri(BrowsedUrl()).Query);
            Assert.Equal("imprintsearch", query["action"]);
            Assert.Equal("AS", query["ImprintSide1"]);
            Assert.Equal("32^partial", query["ImprintSide2"]);
            Assert.Equal("Code", query["SearchType"]);
            Assert.StartsWith("TXC_", query["pdxRefID"]);
            Assert.Equal("A&B Poison^amy^", query["institution"]);
        }

        [Fact]
        public void GetProductAfterALookupWritesTheChosenProduct()
        {
            InstallConfig();
            Assert.Equal(0, Helpers.Run(folder, "GetGUID"));
            Assert.Equal(0, Helpers.Run(folder, "TERM=aspirin INT=1"));
            Assert.Contains("SearchTerm=aspirin", BrowsedUrl());

            Assert.Equal(0, Helpers.Run(folder, "TERM=aspirin GetProduct"));

            Assert.Equal("\"0200101\",1100001,\"Aspirin 325 mg Tablet\"", File.ReadAllText(Path.Combine(Save, "code2.txt")));
            Assert.Contains("<productId>1100001</productId>", File.ReadAllText(Path.Combine(Save, "product.xml")));
        }

        [Fact]
        public void GetProductWithNoChosenProductLogsTheErrorCodeAndWritesNothing()
        {
            InstallConfig();

            Assert.Equal(0, Helpers.Run(folder, "TERM=aspirin GetProduct"));

            Assert.False(File.Exists(Path.Combine(Save, "code2.txt")));
            Assert.False(File.Exists(Path.Combine(Save, "product.xml")));
            Assert.Contains("Error Code: NO_DOCUMENT", File.ReadAllText(Path.Combine(folder, "ToxPDX-ErrorLog.txt")));
        }

        [Fact]
        public void ProductButtonFetchesTheDocumentAndShowsItForThreeSeconds()
        {
            Config config = ExampleConfig(service.Port);
            config.SearchTerm = "ibuprofen";
            Methods.FormatSearchString(config);
            new WebClient().DownloadString(Methods.BuildURL(config)); // the user's pick in the browser
            UserConfig userConfig = DefaultUserConfig();
            userConfig.SavedGUID = config.GUID;
            var window = new ToxPDX(config, userConfig, Methods);
            window.Show();
            config.Institution = "A&B Poison";
            config.Username = "amy";
            config.Password = "p&w";
            Assert.Equal("A&B Poison^amy^p&w", HttpUtility.ParseQueryString(new Uri(Methods.BuildInternetGetURL(config)).Query)["institution"]);

            window.checkForProdButton.PerformClick();

            Assert.Equal("Data Received!", window.checkForProdButton.Text);
            Assert.Equal("Generic: 0200103", Helpers.Field<Label>(window, "GenericCodeLabel").Text);
            Assert.Equal("PDX Code: 1100003", Helpers.Field<Label>(window, "pdxCodeLabel").Text);
            Assert.Equal("Name: Ibuprofen 200 mg Tablet", Helpers.Field<Label>(window, "tradeNameLabel").Text);
            Assert.Equal("\"0200103\",1100003,\"Ibuprofen 200 mg Tablet\"", File.ReadAllText(Path.Combine(SaveLocation, "code2.txt")));
            var until = DateTime.Now.AddSeconds(10);
            while (window.checkForProdButton.Text == "Data Received!" && DateTime.Now < until)
                Application.DoEvents();
            Assert.Equal("Push to toxiCALL®", window.checkForProdButton.Text);
            Assert.True(window.checkForProdButton.Enabled);
            Button minimizeToSystemTrayButton = Helpers.Field<Button>(window, "minimizeToSystemTrayButton");
            Assert.True(minimizeToSystemTrayButton.Visible && minimizeToSystemTrayButton.Enabled);

            string lacking = Path.Combine(SaveLocation, "lacking.txt"); // a document without its productId
            File.WriteAllText(lacking, "<PDXGetDocumentResponse><document><aapcc>0200104</aapcc></document></PDXGetDocumentResponse>");
            config.InternetHCS20WSURL = new Uri(lacking).AbsoluteUri;
            config.InternetHCS20WSGetSubURL = "?";
            window.checkForProdButton.PerformClick();
            Assert.Equal("No Data Received", window.checkForProdButton.Text);
            Assert.Equal("Generic: ", Helpers.Field<Label>(window, "GenericCodeLabel").Text);
        }

        [Fact]
        public void DroppedDocumentIsProcessedOnTheTimerTickInConfigurationMode()
        {
            Config config = ExampleConfig(service.Port, "\"InternetHCSVersion\":1,");
            config.ConfigOpen = true;
            config.Interval = 1;
            var window = new ToxPDX(config, DefaultUserConfig(), Methods);
            window.Show();
            string dropped = Path.Combine(SaveLocation, "pdx-1100002.xml");
            string document = "<document><aapcc>0200102</aapcc><productId>1100002</productId><tradeName>Acetaminophen 500 mg Tablet</tradeName></document>";

            File.WriteAllText(dropped, document.Substring(0, 40)); // still being written at the next tick
            Helpers.Pump();
            Helpers.Pump();
            Assert.True(File.Exists(dropped));

            File.WriteAllText(dropped, document);
            Helpers.Field<Button>(window, "deleteXMLFilesButton").PerformClick();
            Assert.False(File.Exists(dropped));

            File.WriteAllText(dropped, document);
            Assert.True(Helpers.WaitFor(Path.Combine(SaveLocation, "code2.txt")));
            Assert.Equal("\"0200102\",1100002,\"Acetaminophen 500 mg Tablet\"", File.ReadAllText(Path.Combine(SaveLocation, "code2.txt")));
            Assert.Equal("1100002", Helpers.Field<TextBox>(window, "pdxCodeTextBox").Text);
            Assert.False(File.Exists(dropped));
            Assert.True(File.Exists(Path.Combine(SaveLocation, "product.xml")));
        }

        public override void Dispose()
        {
            service.Dispose();
            base.Dispose();
        }
    }
}
