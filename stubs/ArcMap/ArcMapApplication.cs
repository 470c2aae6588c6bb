// Stand-in for ArcMap, the host program, which can't be had here. `ArcMap.exe PATH/Config.esriaddinx [data files…]`
// opens a document of the data files, shows a main window with a main menu bar and loads the add-in that the
// manifest names as ArcMap does: its startup object, its auto-loading extensions, its menus, buttons and
// dockable windows. It names none of the add-in's classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Desktop.AddIns;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;

namespace ArcMapStandIn
{
    public class ArcMapApplication : Form, IApplication, IMxApplication, IDockableWindowManager, IApplicationStatusEvents_Event, ICommandBars
    {
        private static readonly XNamespace ns = "http://schemas.esri.com/Desktop/AddIns";
        private static readonly string[] mainMenuBarIds = { "{1E739F59-E45F-11D1-9496-080009EEBECB}", "esriArcMapUI.MxMenuBar" };

        private XElement arcMapPart;
        private Assembly library;
        private string classNamespace;
        private object startupObject;

        public ArcMapApplication(IEnumerable<string> dataFiles)
        {
            Text = "ArcMap";
            Size = new System.Drawing.Size(1100, 700);
            MainMenuStrip = new MenuStrip();
            Controls.Add(MainMenuStrip);
            MainMenuBar = new CommandBar(this, MainMenuStrip.Items);
            MxDocument = new MxDocument { FocusMap = AddData.OpenMap(dataFiles), CommandBars = this };
            FormClosed += (sender, e) => Call(typeof(AddInEntryPoint), startupObject, "Shutdown");
        }

        public MxDocument MxDocument { get; }

        public IDocument Document { get { return MxDocument; } }

        public CommandBar MainMenuBar { get; }

        public Dictionary<string, DockWindow> DockableWindows { get; } = new Dictionary<string, DockWindow>();

        public event IApplicationStatusEvents_InitializedEventHandler Initialized;

        [STAThread]
        public static void Main(string[] args)
        {
            var app = new ArcMapApplication(args.Skip(1));
            app.LoadAddIn(args[0]);
            Application.Run(app);
        }

        public void LoadAddIn(string manifestPath)
        {
            XElement addIn = XDocument.Load(manifestPath).Root.Element(ns + "AddIn");
            library = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(manifestPath)), (string)addIn.Attribute("library")));
            classNamespace = (string)addIn.Attribute("namespace");
            arcMapPart = addIn.Element(ns + "ArcMap");

            startupObject = Activator.CreateInstance(library.GetTypes().Single(t => t.IsDefined(typeof(StartupObjectAttribute), false)));
            Call(typeof(AddInEntryPoint), startupObject, "Initialize", this);
            foreach (XElement extension in arcMapPart.Descendants(ns + "Extension").Where(e => (bool?)e.Attribute("autoLoad") == true))
                Call(typeof(Extension), Create(extension), "OnStartup");
            MxDocument.Open();
            Initialized?.Invoke();
        }

        internal XElement ManifestElement(string kind, string id)
        {
            return arcMapPart.Descendants(ns + kind).Single(e => (string)e.Attribute("id") == id);
        }

        internal object Create(XElement element)
        {
            return library.CreateInstance(classNamespace + "." + (string)element.Attribute("class"));
        }

        // calls a member of the add-in framework as ArcMap does, protected ones too
        internal static object Call(Type type, object target, string method, params object[] args)
        {
            return type.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        /// <summary>
        /// Only the main menu bar is found, by either of its two IDs. Any other bar or command
        /// gives null, and noRecurse and noCreate are ignored, whereas ArcMap's Find searches all
        /// its command bars and commands.
        /// </summary>
        public ICommandItem Find(object identifier, bool noRecurse, bool noCreate)
        {
            return mainMenuBarIds.Contains((identifier as UID)?.Value ?? identifier) ? MainMenuBar : null;
        }

        public IDockableWindow GetDockableWindow(UID id)
        {
            string windowId = (string)id.Value;
            if (!DockableWindows.TryGetValue(windowId, out DockWindow window))
            {
                object addIn = Create(ManifestElement("DockableWindow", windowId));
                typeof(DockableWindow).GetProperty("Hook", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(addIn, this);
                Control control = Control.FromHandle((IntPtr)Call(typeof(DockableWindow), addIn, "OnCreateChild"));
                control.Dock = DockStyle.Right;
                control.Visible = false;
                Controls.Add(control);
                control.BringToFront();
                DockableWindows[windowId] = window = new DockWindow { Control = control };
            }
            return window;
        }
    }

    public class DockWindow : IDockableWindow
    {
        public Control Control { get; set; }

        public void Show(bool show)
        {
            Control.Visible = show;
        }
    }

    // the main menu bar, or a menu on it, as ArcMap's command bars
    public class CommandBar : ICommandBar
    {
        private readonly ArcMapApplication app;
        private readonly ToolStripItemCollection items;

        public CommandBar(ArcMapApplication app, ToolStripItemCollection items)
        {
            this.app = app;
            this.items = items;
        }

        /// <summary>
        /// Only a string key of a menu that Add put here works; a UID, which ArcMap also takes,
        /// fails the string cast.
        /// </summary>
        public ICommandItem Find(object identifier)
        {
            return items.Find((string)identifier, false).FirstOrDefault()?.Tag as ICommandItem;
        }

        /// <summary>
        /// Only the ID of a Menu in the add-in's manifest can be added, and any other ID throws
        /// from Single, whereas ArcMap's Add also takes commands. Each button's class is created on
        /// its first click and reused after that.
        /// </summary>
        public ICommandItem Add(UID id)
        {
            XElement menu = app.ManifestElement("Menu", (string)id.Value);
            var menuItem = new ToolStripMenuItem((string)menu.Attribute("caption")) { Name = (string)id.Value };
            foreach (XElement item in menu.Descendants().Where(e => e.Attribute("refID") != null))
            {
                XElement button = app.ManifestElement("Button", (string)item.Attribute("refID"));
                object command = null;
                menuItem.DropDownItems.Add((string)button.Attribute("caption"), null, (sender, e) =>
                    ArcMapApplication.Call(typeof(ESRI.ArcGIS.Desktop.AddIns.Button), command = command ?? app.Create(button), "OnClick"));
            }
            menuItem.Tag = new CommandBar(app, menuItem.DropDownItems);
            items.Add(menuItem);
            return (ICommandItem)menuItem.Tag;
        }
    }
}
