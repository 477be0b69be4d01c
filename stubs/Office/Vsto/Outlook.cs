// Stands in for the VSTO runtime's Outlook add-in model (Microsoft.Office.Tools.Outlook): OutlookAddInBase with the
// start sequence and shutdown a host drives through IEntryPoint, the host item (Outlook's Application, handed out by
// the host's service provider), the ribbons and the form regions; Factory; the form region collections.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace Microsoft.Office.Tools.Outlook
{
    public class OutlookAddInBase : IEntryPoint
    {
        private readonly IServiceProvider serviceProvider;
        private readonly List<IFormRegion> formRegions = new List<IFormRegion>();

        /// <summary>
        /// Only the service provider is kept, and the factory, cookie and identifier are ignored
        /// here. The VSTO runtime builds its add-in implementation from them.
        /// </summary>
        public OutlookAddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            this.serviceProvider = serviceProvider;
        }

        public event EventHandler Startup;

        public event EventHandler Shutdown;

        protected ICachedDataProvider DataHost
        {
            get { return null; }
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void InitializeDataBindings()
        {
        }

        protected virtual void FinishInitialization()
        {
        }

        protected virtual IRibbonExtension[] CreateRibbonObjects()
        {
            return new IRibbonExtension[0];
        }

        protected virtual void OnStartup()
        {
            Startup?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnShutdown()
        {
            Shutdown?.Invoke(this, EventArgs.Empty);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// The host's object of the given type, e.g. Outlook's Application.
        /// </summary>
        protected T GetHostItem<T>(Type type, string primaryCookie)
        {
            object item = serviceProvider.GetService(type);
            if (item == null)
            {
                throw new InvalidOperationException("The host has no " + primaryCookie + " of type " + type.FullName + ".");
            }
            return (T)item;
        }

        /// <summary>
        /// The add-in's form regions (it registers none).
        /// </summary>
        public IList<IFormRegion> GetFormRegions()
        {
            return formRegions;
        }

        public object GetFormRegions(Microsoft.Office.Interop.Outlook.Explorer explorer, Type type)
        {
            // Every explorer and inspector gets a collection over the same list, which is always
            // empty, whatever window is passed.
            return Activator.CreateInstance(type, new object[] { formRegions });
        }

        public object GetFormRegions(Microsoft.Office.Interop.Outlook.Inspector inspector, Type type)
        {
            return Activator.CreateInstance(type, new object[] { formRegions });
        }

        void IEntryPoint.Initialize()
        {
            Initialize();
        }

        void IEntryPoint.InitializeDataBindings()
        {
            InitializeDataBindings();
        }

        /// <summary>
        /// The ribbons, created before Startup as Outlook asks for them when it loads the add-in; each one's Load follows.
        /// </summary>
        IRibbonExtension[] IEntryPoint.CreateRibbonObjects()
        {
            IRibbonExtension[] ribbons = CreateRibbonObjects();
            foreach (IRibbonExtension ribbon in ribbons)
            {
                (ribbon as RibbonBase)?.RaiseLoad();
            }
            return ribbons;
        }

        void IEntryPoint.FinishInitialization()
        {
            FinishInitialization();
        }

        void IEntryPoint.OnShutdown()
        {
            OnShutdown();
        }
    }

    /// <summary>
    /// Creates the runtime's objects for the add-in.
    /// </summary>
    public class Factory
    {
        private readonly RibbonFactory ribbonFactory = new RibbonFactory();

        public RibbonFactory GetRibbonFactory()
        {
            return ribbonFactory;
        }

        public CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider hostItemProvider, IServiceProvider serviceProvider, string primaryCookie, string identifier, object containerComponent)
        {
            return new CustomTaskPaneCollection();
        }
    }

    public interface IFormRegion
    {
    }

    public class FormRegionCollectionBase : ReadOnlyCollection<IFormRegion>
    {
        public FormRegionCollectionBase(IList<IFormRegion> list)
            : base(list)
        {
        }
    }
}
