// The host's part, as Outlook and the VSTO runtime do it: loads the Outlook data (the stand-in's store, one file),
// constructs the add-in with the Factory and runs its start sequence; at the end shuts it down and saves the data.
using System;
using System.Collections.Generic;
using System.Linq;
using DraviBexOutlook2013;
using Microsoft.Office.Tools.Outlook;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace DraviBexHost
{
    public sealed class AddInHost : IServiceProvider
    {
        private readonly Microsoft.Office.Interop.Outlook.Application application;
        private readonly IEntryPoint addIn;
        private readonly IRibbonExtension[] ribbons;

        public AddInHost(string dataFile)
        {
            application = new Microsoft.Office.Interop.Outlook.Application(dataFile);
            addIn = new ThisAddIn(new Factory(), this);
            addIn.Initialize();
            addIn.InitializeDataBindings();
            ribbons = addIn.CreateRibbonObjects();
            addIn.FinishInitialization();
        }

        /// <summary>
        /// The add-in's ribbons.
        /// </summary>
        public IEnumerable<RibbonBase> Ribbons
        {
            get { return ribbons.OfType<RibbonBase>(); }
        }

        /// <summary>
        /// The tabs of the add-in's ribbons.
        /// </summary>
        public IEnumerable<RibbonTab> Tabs
        {
            get { return Ribbons.SelectMany(ribbon => ribbon.Tabs); }
        }

        /// <summary>
        /// The host items the add-in asks for: Outlook's Application.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return serviceType == typeof(Microsoft.Office.Interop.Outlook.Application) ? application : null;
        }

        public void Shutdown()
        {
            addIn.OnShutdown();
            application.Save();
        }
    }
}
