// The fields ThisAddIn.4.cs uses, and the one Globals.ThisAddIn uses (VSTO generates it).
using System;
using System.Collections.Generic;
using DraviBex.Common;

namespace DraviBexOutlook2013
{
    public partial class ThisAddIn
    {
        internal Microsoft.Office.Interop.Outlook.Application Application;
        internal Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes;
        private object missing;
        private Settings _Settings;
        private List<string> _TextResources;
        private TimeZoneInfo AppTimeZoneInfo;
        private bool isSyncNow = false;
        /// <summary>
        /// Readonly, so one object is created per add-in instance and the reference never changes
        /// afterwards.
        /// </summary>
        private readonly object syncLock = new object();
        private bool syncCalendarComplete = false;
        private bool syncContactsComplete = false;
        private int minuteCounter = 0;
        private bool googleSyncAtStartupDone = false;
        private Ribbon_Bar _ribbonBar;
    }

    internal sealed partial class Globals
    {
        /// <summary>
        /// Static, so a single reference is shared by all code that goes through Globals rather
        /// than held per instance.
        /// </summary>
        private static ThisAddIn _ThisAddIn;
    }
}
