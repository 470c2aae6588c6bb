using System.IO;
using System.Linq;
using System.Windows.Forms;
using ArcMapStandIn;
using SyreRia.Properties;
using Xunit;

// Starts the ArcMap stand-in on the real manifest, as the README's start command does.
public class HostTests
{
    internal const string WindowId = "evmeria_SyreRia_DockableWindow1";

    internal static ArcMapApplication Start(params string[] dataFiles)
    {
        // ArcMap loads an add-in once a process: forget the application of an earlier start
        typeof(Settings).Assembly.GetType("SyreRia.ArcMap").GetField("s_app", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
        var app = new ArcMapApplication(dataFiles);
        app.LoadAddIn(Path.Combine(Path.GetDirectoryName(typeof(HostTests).Assembly.Location), "Config.esriaddinx"));
        app.Show();
        return app;
    }

    private static ToolStripMenuItem[] BelriLioMenus(ArcMapApplication app)
    {
        return app.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Where(i => i.Text == "BelriLio").ToArray();
    }

    [Fact]
    public void AddInLoadsOpensTheWindowOnFirstStartAndItsMenuOpensIt()
    {
        // Marks the next start as the first, with no saved log-in, and saves this so the add-in
        // reads it on load.
        Settings.Default.firstLoad = true;
        Settings.Default.authToken = "";
        Settings.Default.Save();
        using (ArcMapApplication first = Start())
        {
            Assert.True(first.DockableWindows[WindowId].Control.Visible);
            Assert.False(Settings.Default.firstLoad);
            // After a document is opened, the BelriLio menu must still appear exactly once.
            first.MxDocument.Open();
            Assert.Single(BelriLioMenus(first));
            first.Close();
        }

        using (ArcMapApplication next = Start())
        {
            // The first start cleared firstLoad, so this start opens no window until the menu item
            // is clicked.
            Assert.Empty(next.DockableWindows);
            ToolStripItem open = BelriLioMenus(next).Single().DropDownItems.Cast<ToolStripItem>().Single();
            Assert.Equal("Open BelriLio", open.Text);
            open.PerformClick();
            Assert.True(next.DockableWindows[WindowId].Control.Visible);
            // The saved token was emptied above, so the window offers to log in.
            Assert.Equal("Log in", next.DockableWindows[WindowId].Control.Controls["loginButton"].Text);
            next.Close();
        }
    }
}
