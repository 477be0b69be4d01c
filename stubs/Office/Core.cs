// Stands in for Office's shared type library (Microsoft.Office.Core): the language settings, whose UI language is
// the current UI culture's LCID (1031 German, 1033 English), and the ribbon control sizes.
using System.Globalization;

namespace Microsoft.Office.Core
{
    public enum MsoAppLanguageID
    {
        msoLanguageIDUI = 2
    }

    public enum RibbonControlSize
    {
        RibbonControlSizeLarge = 1
    }

    public class LanguageSettings
    {
        internal LanguageSettings()
        {
        }

        public int this[MsoAppLanguageID id]
        {
            get { return get_LanguageID(id); }
        }

        public int get_LanguageID(MsoAppLanguageID id)
        {
            return CultureInfo.CurrentUICulture.LCID;
        }
    }
}
