/*
 * Holds the add-in's process-wide entry points: the add-in object and the Outlook tools factory,
 * each assigned once by the host at start-up, plus ribbon and form-region collections built on
 * first read from those two. Ribbons depends on Factory and FormRegions depends on ThisAddIn, so
 * both must be set before either collection is read.
 */
#pragma warning disable 1591

namespace DraviBexOutlook2013 {
    using System;
    
    
    /// <summary>
    ///   Provides references to the globally accessible instances created by Outlook at run time.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "16.0.0.0")]
    internal sealed partial class Globals {
        
        private Globals() {
        }
        
        /// <summary>
        /// Write-once: the first assignment is kept and any later one throws NotSupportedException;
        /// assigning null leaves the slot open for another write.
        /// </summary>
        internal static ThisAddIn ThisAddIn {
            get {
                return Globals._ThisAddIn;
            }
            set {
                if ((Globals._ThisAddIn == null)) {
                    Globals._ThisAddIn = value;
                }
                else {
                    throw new System.NotSupportedException();
                }
            }
        }
        
        private static Microsoft.Office.Tools.Outlook.Factory _factory;
        
        /// <summary>
        /// Same write-once rule as ThisAddIn; the Ribbon_Bar constructor reads it, so it must be
        /// set before any ribbon is created.
        /// </summary>
        internal static Microsoft.Office.Tools.Outlook.Factory Factory {
            get {
                return Globals._factory;
            }
            set {
                if ((Globals._factory == null)) {
                    Globals._factory = value;
                }
                else {
                    throw new System.NotSupportedException();
                }
            }
        }
        
        private static ThisRibbonCollection _ThisRibbonCollection;
        
        internal static ThisRibbonCollection Ribbons {
            get {
                // Built on first access and cached, so later reads return the same instance.
                if ((Globals._ThisRibbonCollection == null)) {
                    Globals._ThisRibbonCollection = new ThisRibbonCollection(Globals.Factory.GetRibbonFactory());
                }
                return Globals._ThisRibbonCollection;
            }
        }
        
        private static ThisFormRegionCollection _ThisFormRegionCollection;
        
        internal static ThisFormRegionCollection FormRegions {
            get {
                if ((Globals._ThisFormRegionCollection == null)) {
                    Globals._ThisFormRegionCollection = new ThisFormRegionCollection(Globals.ThisAddIn.GetFormRegions());
                }
                return Globals._ThisFormRegionCollection;
            }
        }
    }
}
#pragma warning restore 1591
