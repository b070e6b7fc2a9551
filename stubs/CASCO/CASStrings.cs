// Stand-in for the maker's CASCO.Text.CASStrings, which can't be had here: only GetOptionData,
// the one member ToxPDX calls.
namespace CASCO.Text
{
    public static class CASStrings
    {
        /// <summary>
        /// Returns the value of OPTION=value in a space-joined command line: the option begins the
        /// line or follows a space, and its value runs to the next space. defaultValue when absent.
        /// The last argument is passed as false by every caller; this stand-in has no other mode.
        /// </summary>
        public static string GetOptionData(string commandLine, string option, string defaultValue, bool flag)
        {
            string name = option + "=";
            foreach (string part in commandLine.Split(' '))
            {
                if (part.StartsWith(name))
                {
                    return part.Substring(name.Length);
                }
            }
            return defaultValue;
        }
    }
}
