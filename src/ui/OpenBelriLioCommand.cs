/*
 * Toolbar button, enabled when created, that opens the add-in's dockable window through the
 * extension's ShowDockableWindow.
 */
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Desktop.AddIns;

namespace SyreRia.ui
{
    public class OpenBelriLioCommand : ESRI.ArcGIS.Desktop.AddIns.Button
    {
        public IEditor _Editor;
        public static IFeature _Feature;

        public OpenBelriLioCommand()
        {
            this.Enabled = true;
        }

        protected override void OnClick()
        {
            BelriLioExtension.ShowDockableWindow();
        }
    }
}
