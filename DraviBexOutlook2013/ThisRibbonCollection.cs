namespace DraviBexOutlook2013
{
    /// <summary>
    /// The add-in's ribbons (VSTO generates this class).
    /// </summary>
    internal sealed partial class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonCollectionBase
    {
        /// <summary>
        /// The factory goes unchanged to the base class; this class adds nothing of its own.
        /// </summary>
        internal ThisRibbonCollection(Microsoft.Office.Tools.Ribbon.RibbonFactory factory) :
                base(factory)
        {
        }
    }
}
