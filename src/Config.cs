/*
 * Holds the application's settings as a data contract. Some members are derived: they turn numeric
 * codes into the strings used for lookups. Setting SearchType also sets Action, and the
 * ActionString and SearchTypeString getters rebuild their text from Action and SearchType on every
 * read, so the three agree as long as SearchType is set after Action. During deserialization,
 * OnDeserializing first loads defaults from a fresh AppDefaults, the stored values then overwrite
 * them, and OnDeserialized fills FileErrorRetryAttempts only if it is still null. The constructor
 * and finalizer only write trace lines.
 */
using System;
using System.Runtime.Serialization;

namespace ToxPDX
{
    [DataContract]
    public class Config
    {
        /// <summary>
        /// The values stored in SearchType count up by position: Product=0, Imprint=1, ProductID=2,
        /// ActiveIngredients=3 and GenericCode=4. The SearchType setter maps Imprint to the imprint
        /// action and the other four to the monograph action.
        /// </summary>
        public enum SearchTypeLabel
        {
            Product,
            Imprint,
            ProductID,
            ActiveIngredients,
            GenericCode
        }

        /// <summary>
        /// The values that Action stores; ActionString maps them to the lookup's action names.
        /// </summary>
        public enum ActionTypeLabel
        {
            ToxicologicalMonograph = 0,
            Imprint = 1
        }

        /// <summary>
        /// Constructor - Do NOT put any initialization code that requires something to already exist here.
        /// </summary>
        public Config()
        {
            // Both lines go through SaveClientTrace.ClientOutput, so they reach the client trace
            // file only while SaveClientTrace.enableClientTrace is true; apart from the property
            // initializers, nothing is set here.
            SaveClientTrace.ClientOutput("Config Class Constructor Start");
            SaveClientTrace.ClientOutput("Config Class Constructor End");
        }

        /// <summary>
        /// Destructor - traces finalization.
        /// </summary>
        ~Config()
        {
            // Runs on the garbage collector's finalizer thread at a time the collector chooses, so
            // these lines can appear in the trace long after the object was last used.
            SaveClientTrace.ClientOutput("Config Class Destructor Start");
            SaveClientTrace.ClientOutput("Config Class Destructor End");
        }

        #region Members
        /// <summary>
        /// Holds an ActionTypeLabel value as an int. The SearchType setter overwrites it, so a
        /// value set here lasts only until SearchType is next set to 0 through 4.
        /// </summary>
        [DataMember]
        public int Action { get; set; }

        // Case Number
        [DataMember]
        public string CaseNumber { get; set; } = "";

        /// <summary>
        /// The ActionString getter overwrites this field whenever Action is 0 or 1. Only for other
        /// Action values does a string put in by the setter or by deserialization come back out.
        /// </summary>
        private string _ActionString;
        [DataMember]
        public string ActionString
        {
            get
            {
                // Example: after SearchType = 1, the setter has made Action 1, so this returns
                // "imprintsearch". With Action 7, no case matches and the last stored string is
                // returned, which is null if none was ever stored.
                switch (Action)
                {
                    case (int)ActionTypeLabel.ToxicologicalMonograph:
                        _ActionString = "toxsearch";
                        break;
                    case (int)ActionTypeLabel.Imprint:
                        _ActionString = "imprintsearch";
                        break;
                }
                return _ActionString;
            }
            set
            {
                _ActionString = value;
            }
        }

        [DataMember]
        public bool AllowMultipleInstances { get; set; }

        private string _Browser;
        [DataMember]
        public string Browser
        {
            get { return _Browser; }
            set { _Browser = value; }
        }

        [DataMember]
        public string CaseTool { get; set; }

        // Config File
        [DataMember]
        public string ConfigFile { get; set; } = "";

        // Config Full File
        [DataMember]
        public string ConfigPath { get; set; } = "";

        /// <summary>
        /// Marked IgnoreDataMember, so this flag is not saved or loaded with the rest of the
        /// settings.
        /// </summary>
        [IgnoreDataMember]
        public bool ConfigOpen { get; set; }

        // Directory
        [DataMember]
        public string Directory { get; set; } = "";

        // Document Type
        [DataMember]
        public string DocSearchType { get; set; } = "";

        // Document Imprint Side1
        [DataMember]
        public string ImprintSide1 { get; set; } = "";

        // Document Imprint Side2
        [DataMember]
        public string ImprintSide2 { get; set; } = "";

        /// <summary>
        /// The 2 comes only from this initializer; OnDeserializing does not assign Interval, so
        /// Interval is not among the AppDefaults values applied while loading.
        /// </summary>
        [DataMember]
        public int Interval { get; set; } = 2;

        // User Key
        [DataMember]
        public string Key { get; set; } = "";

        // Key File
        [DataMember]
        public string KeyFile { get; set; } = "";

        // OS Version
        [DataMember]
        public string OSVersion { get; set; } = "";

        [DataMember]
        public string DocType { get; set; }

        [DataMember]
        public bool EnableTrace { get; set; }

        [DataMember]
        public bool EnableClientTraceCode { get; set; }

        /// <summary>
        /// Also IgnoreDataMember, so this Guid is not saved with the settings.
        /// </summary>
        [IgnoreDataMember]
        public Guid GUID { get; set; }

        [DataMember]
        public int HCSSource { get; set; }

        // Institution
        [DataMember]
        public string Institution { get; set; }

        // HCS 2.0
        // Internet
        [DataMember]
        public string InternetHCS20URL { get; set; }

        [DataMember]
        public string InternetHCS20SubURL { get; set; }

        // Intranet
        [DataMember]
        public string IntranetHCS20URL { get; set; }

        [DataMember]
        public string IntranetHCS20SubURL { get; set; }

        // HCS 2.0 - Web Service URLs
        // Internet
        [DataMember]
        public string InternetHCS20WSURL { get; set; }

        [DataMember]
        public string InternetHCS20WSSubURL { get; set; }

        // Intranet
        [DataMember]
        public string IntranetHCS20WSURL { get; set; }

        [DataMember]
        public string IntranetHCS20WSSubURL { get; set; }

        // HCS 2.0 - Web Service Get URLs
        [DataMember]
        public string InternetHCS20WSGetSubURL { get; set; }

        [DataMember]
        public string IntranetHCS20WSGetSubURL { get; set; }

        // HCS Versions - 2 or 3
        [DataMember]
        public int InternetHCSVersion { get; set; }

        [DataMember]
        public int IntranetHCSVersion { get; set; }

        [DataMember]
        public DateTime LastDownload { get; set; }

        // Need to distinguish between loading for the first time and no
        // value being specified on purpose.
        [DataMember]
        public int? FileErrorRetryAttempts { get; set; }

        // PDX Timeout
        [DataMember]
        public int SharedEnvPDXTimeout { get; set; }

        // Password
        [DataMember]
        public string Password { get; set; } = "";

        // Response Format
        [DataMember]
        public string ResponseFormat { get; set; }

        // Save Location
        [DataMember]
        public string SaveLocation { get; set; }

        [DataMember]
        public string SearchTerm { get; set; } = "";

        private int _SearchType;

        [DataMember]
        public int SearchType
        {
            get { return _SearchType; }

            set
            {
                // Stored first because the switch below reads the value back through the
                // SearchType getter.
                _SearchType = value;
                // Example: SearchType = 3 (ActiveIngredients) sets Action to 0, so ActionString
                // gives "toxsearch". A value outside 0 through 4, such as 9, is stored but leaves
                // Action unchanged.
                switch (SearchType)
                {
                    case (int)SearchTypeLabel.Product:
                    case (int)SearchTypeLabel.ProductID:
                    case (int)SearchTypeLabel.ActiveIngredients:
                    case (int)SearchTypeLabel.GenericCode:
                        Action = (int)ActionTypeLabel.ToxicologicalMonograph;
                        break;
                    case (int)SearchTypeLabel.Imprint:
                        Action = (int)ActionTypeLabel.Imprint;
                        break;
                    default:
                        break;
                }
            }
        }

        private string _SearchTypeString;

        [DataMember]
        public string SearchTypeString
        {
            get
            {
                // Imprint and GenericCode both give "Code", so the two share one label, and
                // SearchType 3 gives "Ingredient". For values outside 0 through 4, the last stored
                // string is returned, which is null if none was ever set or loaded.
                switch (SearchType)
                {
                    case (int)SearchTypeLabel.Product:
                        _SearchTypeString = "Product";
                        break;
                    case (int)SearchTypeLabel.Imprint:
                        _SearchTypeString = "Code";
                        break;
                    case (int)SearchTypeLabel.ProductID:
                        _SearchTypeString = "Id";
                        break;
                    case (int)SearchTypeLabel.ActiveIngredients:
                        _SearchTypeString = "Ingredient";
                        break;
                    case (int)SearchTypeLabel.GenericCode:
                        _SearchTypeString = "Code";
                        break;
                }
                return _SearchTypeString;
            }
            set
            {
                _SearchTypeString = value;
            }
        }

        [DataMember]
        public bool SharedEnvironment { get; set; }

        [DataMember]
        public string Source { get; set; }

        [DataMember]
        public string TerminateOnTitle { get; set; }

        [DataMember]
        public bool UseDefaultBrowser { get; set; }

        [DataMember]
        public string Username { get; set; } = "";
        #endregion

        #region Methods
        /// <summary>
        /// Runs after all stored members are read. If FileErrorRetryAttempts is still null here,
        /// because the stored data lacked it or held null, it gets the AppDefaults value; any
        /// stored number, including 0, is kept.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext c)
        {
            AppDefaults ad = new AppDefaults();
            FileErrorRetryAttempts = FileErrorRetryAttempts == null ? ad.FileErrorRetryAttempts : FileErrorRetryAttempts;
        }

        /// <summary>
        /// Runs before any stored member is read, so each value assigned here acts as the fallback
        /// for a member that the stored data leaves out.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext c)
        {
            // Defaults
            AppDefaults ad = new AppDefaults();
            Action = ad.Action;
            AllowMultipleInstances = ad.AllowMultipleInstances;
            Browser = ad.Browser;
            CaseTool = ad.CaseTool;
            DocType = ad.DocType;
            EnableTrace = ad.EnableTrace;
            EnableClientTraceCode = ad.EnableClientTraceCode;
            HCSSource = ad.HCSSource;
            Institution = ad.Institution;
            // HCS 2.0
            // Internet
            InternetHCS20URL = ad.InternetHCS20URL;
            InternetHCS20SubURL = ad.InternetHCS20SubURL;
            // Intranet
            IntranetHCS20URL = ad.IntranetHCS20URL;
            IntranetHCS20SubURL = ad.IntranetHCS20SubURL;
            // HCS 2.0 - Web Service URLs
            // Internet
            InternetHCS20WSURL = ad.InternetHCS20WSURL;
            InternetHCS20WSSubURL = ad.InternetHCS20WSSubURL;
            // Intranet
            IntranetHCS20WSURL = ad.IntranetHCS20WSURL;
            IntranetHCS20WSSubURL = ad.IntranetHCS20WSSubURL;
            // HCS 2.0 - Web Service Get URLs
            InternetHCS20WSGetSubURL = ad.InternetHCS20WSGetSubURL;
            IntranetHCS20WSGetSubURL = ad.IntranetHCS20WSGetSubURL;
            // HCS Versions - 2 or 3
            InternetHCSVersion = ad.InternetHCSVersion;
            IntranetHCSVersion = ad.IntranetHCSVersion;

            KeyFile = ad.KeyFile;
            LastDownload = ad.LastDownload;
            SharedEnvPDXTimeout = ad.SharedEnvPDXTimeout;
            ResponseFormat = ad.ResponseFormat;
            SaveLocation = ad.SaveLocation;
            // Assigned after Action, so if the default SearchType is 0 through 4, the setter
            // replaces the Action default set above with the matching action.
            SearchType = ad.SearchType;
            SharedEnvironment = ad.SharedEnvironment;
            Source = ad.Source;
            TerminateOnTitle = ad.TerminateOnTitle;
            UseDefaultBrowser = ad.UseDefaultBrowser;
        }
        #endregion
    }
}
