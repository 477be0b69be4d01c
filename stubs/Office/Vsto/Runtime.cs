// Stands in for the VSTO runtime (Microsoft.VisualStudio.Tools.Applications.Runtime): the attribute that marks the add-in's
// startup class, the calls with which a host starts and ends an add-in, and the type of an add-in's data host.
using System;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int index)
        {
        }
    }

    /// <summary>
    /// The host's side of an add-in: the start sequence (Initialize, InitializeDataBindings, CreateRibbonObjects,
    /// FinishInitialization, which raises Startup) and OnShutdown, which raises Shutdown.
    /// </summary>
    public interface IEntryPoint
    {
        void Initialize();
        void InitializeDataBindings();
        IRibbonExtension[] CreateRibbonObjects();
        void FinishInitialization();
        void OnShutdown();
    }

    /// <summary>
    /// The cache of data a document keeps for its code. An add-in has none: its DataHost is null.
    /// </summary>
    public interface ICachedDataProvider
    {
        bool IsCacheInitialized { get; }
        void FillCachedData(object hostItem);
        void StartCaching(object hostItem, string memberName);
        void StopCaching(object hostItem, string memberName);
        bool IsCached(object hostItem, string memberName);
        bool NeedsFill(object hostItem, string memberName);
    }
}
