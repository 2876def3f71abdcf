using System.Globalization;

namespace AssistCentral
{
    /// <summary>
    /// A supported language: its culture and its name as shown to the user.
    /// </summary>
    public class CultureName
    {
        public CultureInfo oCultureInfo;
        public string strName;
    }
}
