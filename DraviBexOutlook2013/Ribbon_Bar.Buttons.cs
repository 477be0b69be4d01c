/*
 * Declares the five ribbon button fields of the partial Ribbon_Bar class; they are internal, so
 * other classes in the add-in can reach them.
 */
namespace DraviBexOutlook2013
{
    /// <summary>
    /// The buttons Ribbon_Bar.Designer.cs creates.
    /// </summary>
    partial class Ribbon_Bar
    {
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnSync;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnState;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnConfig;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnWeb;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnAbout;
    }
}
