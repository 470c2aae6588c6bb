// Stand-in for ArcMap's ArcObjects (ESRI.ArcGIS.Desktop.AddIns): the add-in base classes that ArcMap
// creates from an add-in's manifest. The host program calls their protected members as ArcMap does.
using System;

namespace ESRI.ArcGIS.Desktop.AddIns
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
    }

    public abstract class AddInEntryPoint
    {
        protected virtual bool Initialize(object hook) { return true; }

        protected virtual void Shutdown() { }
    }

    public abstract class Extension
    {
        protected virtual void OnStartup() { }
    }

    public abstract class Button
    {
        public bool Enabled { get; set; }

        protected virtual void OnClick() { }
    }

    public abstract class DockableWindow : IDisposable
    {
        protected object Hook { get; private set; }

        protected virtual IntPtr OnCreateChild() { return IntPtr.Zero; }

        protected virtual void Dispose(bool disposing) { }

        public void Dispose() { Dispose(true); }
    }
}
