// Stand-in for ArcMap's ArcObjects (ESRI.ArcGIS.esriSystem, ESRI.ArcGIS.Framework, ESRI.ArcGIS.Editor):
// the application, its command bars and its dockable windows, which the host program implements.
namespace ESRI.ArcGIS.esriSystem
{
    public interface UID
    {
        object Value { get; set; }
    }

    public class UIDClass : UID
    {
        public object Value { get; set; }
    }
}

namespace ESRI.ArcGIS.Framework
{
    using ESRI.ArcGIS.esriSystem;

    public interface IApplication
    {
        IDocument Document { get; }
    }

    public delegate void IApplicationStatusEvents_InitializedEventHandler();

    public interface IApplicationStatusEvents_Event
    {
        event IApplicationStatusEvents_InitializedEventHandler Initialized;
    }

    public interface IDocument
    {
        ICommandBars CommandBars { get; }
    }

    public interface ICommandItem
    {
    }

    public interface ICommandBars
    {
        ICommandItem Find(object identifier, bool noRecurse, bool noCreate);
    }

    public interface ICommandBar : ICommandItem
    {
        ICommandItem Find(object identifier);

        ICommandItem Add(UID id);
    }

    public interface IDockableWindowManager
    {
        IDockableWindow GetDockableWindow(UID id);
    }

    public interface IDockableWindow
    {
        void Show(bool show);
    }
}

namespace ESRI.ArcGIS.Editor
{
    public interface IEditor
    {
    }
}
