/*
 * Holds a flat set of settings in private fields behind plain get/set properties. No property
 * checks, converts or derives anything, and the class carries no serialization attributes or hooks
 * of its own.
 */
using System;

namespace ToxPDX
{
    public class LegacyConfig
    {
        private int action;
        private string baseInternetURL;
        private string baseIntranetURL;
        private string browser;
        private string institution;
        private string internetURL;
        private string intranetURL;
        private int internetHCSVersion;
        private int intranetHCSVersion;
        private string password;
        private string saveLocation;
        private int searchType;
        private string source;
        private string username;

        private int hcsSource;

        /// <summary>
        /// A plain int with no link to SearchType. Unlike in Config, setting SearchType here leaves
        /// Action as it was, so callers must keep the two consistent.
        /// </summary>
        public int Action
        {
            get { return action; }
            set { action = value; }
        }

        /// <summary>
        /// The Internet and intranet addresses are each kept as one base URL plus one further URL.
        /// Config instead keeps separate page, web service and get addresses for each network.
        /// </summary>
        public string BaseInternetURL
        {
            get { return baseInternetURL; }
            set { baseInternetURL = value; }
        }

        public string BaseIntranetURL
        {
            get { return baseIntranetURL; }
            set { baseIntranetURL = value; }
        }

        public string Browser
        {
            get { return browser; }
            set { browser = value; }
        }

        public string Institution
        {
            get { return institution; }
            set { institution = value; }
        }

        public string InternetURL
        {
            get { return internetURL; }
            set { internetURL = value; }
        }

        public string IntranetURL
        {
            get { return intranetURL; }
            set { intranetURL = value; }
        }

        /// <summary>
        /// Stored as any int; nothing here limits which version numbers are accepted.
        /// </summary>
        public int InternetHCSVersion
        {
            get { return internetHCSVersion; }
            set { internetHCSVersion = value; }
        }

        public int IntranetHCSVersion
        {
            get { return intranetHCSVersion; }
            set { intranetHCSVersion = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public string SaveLocation
        {
            get { return saveLocation; }
            set { saveLocation = value; }
        }

        public int SearchType
        {
            get { return searchType; }
            set { searchType = value; }
        }

        public string Source
        {
            get { return source; }
            set { source = value; }
        }

        public string Username
        {
            get { return username; }
            set { username = value; }
        }

        public int HCSSource
        {
            get { return hcsSource; }
            set { hcsSource = value; }
        }
    }
}
