/*
 * Runs when ArcMap starts the add-in. On the first load it shows the dockable window and records
 * that setup is done. It then subscribes to the document-open and application-initialized events.
 * Both events call LoadCustomMainMenu, which finds the main menu bar and adds the add-in menu only
 * when no bar with that name is already there, so repeated events do not stack duplicate menus.
 */
using SyreRia.Properties;

namespace SyreRia
{
  using ESRI.ArcGIS.Desktop.AddIns;
  using ESRI.ArcGIS.Framework;
  using ESRI.ArcGIS.esriSystem;

    /// <summary>
    /// BelriLio Extension
    /// </summary>
    public partial class BelriLioExtension : Extension
    {
        public BelriLioExtension()
        {
        }

        public static void ShowDockableWindow()
        {
            IDockableWindowManager windowMgr = ArcMap.DockableWindowManager;
            UIDClass uid = new UIDClass();
            // The window is looked up by this identifier string, so it has to match the one the
            // dockable window is registered under.
            uid.Value = "evmeria_SyreRia_DockableWindow1";
            IDockableWindow window = windowMgr.GetDockableWindow(uid);
            window.Show(true);
        }

        protected override void OnStartup()
        {
           
            if (ConfigProps.IsFirstLoad())
            {
                //do first time setup 
                ShowDockableWindow();
                // Clearing the flag and saving the settings makes later startups skip the window;
                // without Save the change would last only for this session.
                Settings.Default["firstLoad"] = false;
                Settings.Default.Save();
            }

            WireDocumentEvents();
            
        }

        private void WireDocumentEvents()
        {
            ArcMap.Events.OpenDocument += OnOpenDocument;
            ((IApplicationStatusEvents_Event)ArcMap.Application).Initialized += OnInitialized;
        }

        private void OnOpenDocument()
        {
            LoadCustomMainMenu();
        }

        private void OnInitialized()
        {
            LoadCustomMainMenu();
        }
        
        private void LoadCustomMainMenu()
        {
            var menuBar = GetMainMenuBar();
            var pUID = new UIDClass();
            // GetMainMenuBar returns null when its lookup throws, and in that case no menu is
            // added.
            if (menuBar == null) return;

            const string cMenuName = "BelriLioAddin_Menu";
            // Looking the menu up first keeps repeated OpenDocument and Initialized events from
            // adding it again.
            var pCommandBar = menuBar.Find(cMenuName) as ICommandBar;

            if (pCommandBar == null)
            {
                pUID.Value = cMenuName;
                pCommandBar = menuBar.Add(pUID) as ICommandBar;
            }
        }

        private ICommandBar GetMainMenuBar()
        {
            try
            {
                var pUID = new UIDClass();
                //these IDs should reflect the application engine type being used
                pUID.Value = "{1E739F59-E45F-11D1-9496-080009EEBECB}";
                var commandBars = ArcMap.Application.Document.CommandBars;
                // The GUID-form identifier is tried first and the name-form identifier only when
                // nothing is found; an exception in either lookup becomes a null result.
                var cbitem = commandBars.Find(pUID, false, false);
                if (cbitem == null)
                {
                    pUID.Value = "esriArcMapUI.MxMenuBar";
                    cbitem = commandBars.Find(pUID, false, false);
                }
                return (ICommandBar) cbitem;
            }
            catch
            {
                return null;
            }
        }
        
    }
}
