/*
 * Holds the application's settings, each with a default value, so a newly constructed instance is
 * already a complete configuration. The XmlSerializer attributes let the class be written to and
 * read from XML. On reading, each element present replaces the initializer's value and each absent
 * element keeps the default. The background color travels as an HTML color string through a paired
 * property.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security.Permissions;
using System.Xml.Serialization;


namespace ToxPDX
{
	public class AppDefaults
	{
		public bool AllowMultipleInstances { get; set; } = true;
		public string Browser { get; set; } = @"C:\Program Files\Internet Explorer\iexplore.exe";
		public string CaseTool { get; set; } = @"TXC";
		public string DocType { get; set; } = "POISINDEX-PROD";
		/// <summary>
		/// Nullable, so a stored value may come back as null instead of a number, and readers must
		/// handle null as well as the default of 3.
		/// </summary>
		public int? FileErrorRetryAttempts { get; set; } = 3;
		public string Institution { get; set; } = "PoisonControl";
		public string InternetHCS20URL { get; set; } = "http://www.micromedexsolutions.com";
		public string InternetHCS20SubURL { get; set; } = "/micromedex2/librarian/pdxaccess?";
		public string IntranetHCS20URL { get; set; } = "http://www.micromedexsolutions.com";
		public string IntranetHCS20SubURL { get; set; } = "/micromedex2/librarian/pdxaccess?";
		public string InternetHCS20WSURL { get; set; } = "http://www.micromedexsolutions.com";
		public string InternetHCS20WSSubURL { get; set; } = "/micromedex2/librarian/pdxwssearch?";
		public string IntranetHCS20WSURL { get; set; } = "http://www.micromedexsolutions.com";
		public string IntranetHCS20WSSubURL { get; set; } = "/micromedex2/librarian/pdxwssearch?";
		public string InternetHCS20WSGetSubURL { get; set; } = "/micromedex2/librarian/pdxwsgetdocument?";
		public string IntranetHCS20WSGetSubURL { get; set; } = "/micromedex2/librarian/pdxwsgetdocument?";
		public int InternetHCSVersion { get; set; } = 2;
		public int IntranetHCSVersion { get; set; } = 1;
		/// <summary>
		/// Resolved against the application's base directory when the instance is constructed, so
		/// the default path follows wherever the executable runs from.
		/// </summary>
		public string KeyFile { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ToxPDX.key");
		/// <summary>
		/// Defaults to the local time of construction, not to an empty date.
		/// </summary>
		public DateTime LastDownload { get; set; } = DateTime.Now;
		public int SharedEnvPDXTimeout { get; set; } = 3600;
		public string ResponseFormat { get; set; } = "xml";
		public string SaveLocation { get; set; } = @"C:\Users\Public\Documents\PDXTemp";
		/// <summary>
		/// Empty means zero position and zero size until a value is assigned.
		/// </summary>
		public Rectangle ScreenWorkingArea { get; set; } = Rectangle.Empty;
		public bool SharedEnvironment { get; set; } = true;
		public string Source { get; set; } = "caseTool";
		public string TerminateOnTitle { get; set; } = "Toxicall";
		/// <summary>
		/// DarkGray is written out through ToxPDXFormBackColorHtml as a color string and read back
		/// through FromHtml.
		/// </summary>
		[XmlIgnore]
		public Color ToxPDXFormBackColor { get; set; } = Color.DarkGray;
		/// <summary>
		/// ToxPDXFormBackColor as XmlSerializer writes and reads it, since Color has no settable members.
		/// </summary>
		[XmlElement("ToxPDXFormBackColor")]
		public string ToxPDXFormBackColorHtml
		{
			get { return ColorTranslator.ToHtml(ToxPDXFormBackColor); }
			// A string that FromHtml cannot parse makes reading the XML fail here.
			set { ToxPDXFormBackColor = ColorTranslator.FromHtml(value); }
		}
		public Point ToxPDXFormLocation { get; set; } = new Point(200, 200);
		public double ToxPDXFormOpacity { get; set; } = 1;
		public bool UseDefaultBrowser { get; set; } = true;

		#region Command Option Defaults

	    public int Action { get; set; } = 0;
		public bool EnableTrace { get; set; } = false;	// default to false
        public bool EnableClientTraceCode { get; set; }
		public int HCSSource { get; set; } = 0;
		public bool MinimizedToSystemTray { get; set; } = false;
		public int SearchType { get; set; } = 0;

		#endregion

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor, and the property initializers
		/// run first, so reading starts from the defaults.
		/// </summary>
		public AppDefaults() { }
	}
}
