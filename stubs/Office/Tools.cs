// Stand-in for the VSTO runtime (Microsoft.Office.Tools), which loads an application-level
// add-in into Excel, Word or PowerPoint: the add-in's base class with the start and stop
// sequence the runtime drives, the factories and the collections the generated code creates.
using System;
using System.ComponentModel;
using Microsoft.Office.Core;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    /// <summary>Marks the class the runtime constructs as the add-in.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int index)
        {
            Index = index;
        }

        public int Index { get; }
    }

    /// <summary>The document's data cache, where a host offers one; an add-in has none.</summary>
    public interface ICachedDataHost
    {
        bool IsCacheInitialized { get; }
        void FillCachedData(object hostItem);
        void StartCaching(object hostItem, string propertyName);
        void StopCaching(object hostItem, string propertyName);
        bool IsCached(object hostItem, string propertyName);
        bool NeedsFill(object hostItem, string propertyName);
    }
}

namespace Microsoft.Office.Tools
{
    public class Factory
    {
    }

    public class CustomTaskPaneCollection : ISupportInitialize, IDisposable
    {
        public void BeginInit() { }
        public void EndInit() { }
        public void Dispose() { }
    }

    public abstract class AddInBase
    {
        private readonly IServiceProvider serviceProvider;

        /// <param name="serviceProvider">the host's: it serves the host items by their type</param>
        protected AddInBase(Factory factory, IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        protected ICachedDataHost DataHost => (ICachedDataHost)serviceProvider.GetService(typeof(ICachedDataHost));

        /// <summary>
        /// What the runtime does when the host loads the add-in; returns the ribbon object that it
        /// hands to the host.
        /// </summary>
        public static IRibbonExtensibility Load(AddInBase addIn)
        {
            addIn.Initialize();
            addIn.InitializeDataBindings();
            addIn.FinishInitialization();
            return addIn.CreateRibbonExtensibilityObject();
        }

        /// <summary>What the runtime does when the host unloads the add-in.</summary>
        public static void Unload(AddInBase addIn)
        {
            addIn.OnShutdown();
        }

        protected T GetHostItem<T>(Type type, string primaryCookie)
        {
            return (T)serviceProvider.GetService(type);
        }

        protected virtual void Initialize() { }
        protected virtual void InitializeDataBindings() { }
        protected virtual void FinishInitialization() { }
        protected void BeginInit() { }
        protected void EndInit() { }

        protected virtual IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return null;
        }

        protected virtual void OnStartup()
        {
            Startup?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnShutdown()
        {
            Shutdown?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Microsoft.Office.Tools.Excel
{
    public class SmartTagCollection : ISupportInitialize, IDisposable
    {
        public void BeginInit() { }
        public void EndInit() { }
        public void Dispose() { }
    }

    public class ApplicationFactory : Factory
    {
        public CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, object hostItemProvider, string primaryCookie, string identifier, object container)
        {
            return new CustomTaskPaneCollection();
        }

        public SmartTagCollection CreateSmartTagCollection(IServiceProvider serviceProvider, object hostItemProvider, string primaryCookie, string identifier, object container)
        {
            return new SmartTagCollection();
        }
    }
}
