// Stand-in for ArcMap's ArcObjects (ESRI.ArcGIS.ArcMapUI, ESRI.ArcGIS.Carto): a document, its map of layers
// and their renderers, held in memory.
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.ArcMapUI
{
    public interface IMxApplication
    {
    }

    public interface IMxDocument
    {
        IMap FocusMap { get; }

        IActiveView ActiveView { get; }
    }

    public delegate void IDocumentEvents_OpenDocumentEventHandler();

    public interface IDocumentEvents_Event
    {
        event IDocumentEvents_OpenDocumentEventHandler OpenDocument;
    }

    public class MxDocument : IMxDocument, IDocument, IDocumentEvents_Event
    {
        public IMap FocusMap { get; set; }

        /// <summary>
        /// This is always the focus map, whereas ArcMap gives the page layout while layout view is
        /// active.
        /// </summary>
        public IActiveView ActiveView { get { return FocusMap as IActiveView; } }

        public ICommandBars CommandBars { get; set; }

        public event IDocumentEvents_OpenDocumentEventHandler OpenDocument;

        public void Open()
        {
            OpenDocument?.Invoke();
        }
    }
}

namespace ESRI.ArcGIS.Carto
{
    public interface ILayer
    {
        string Name { get; }
    }

    public interface IEnumLayer
    {
        ILayer Next();
    }

    public interface IMap
    {
        string Name { get; }

        IEnumLayer get_Layers(UID layerType, bool recursive);
    }

    public interface IActiveView
    {
        IEnvelope Extent { get; }
    }

    public class Map : IMap, IActiveView
    {
        private readonly List<ILayer> layers = new List<ILayer>();

        public string Name { get; set; }

        public IEnvelope Extent { get; set; }

        public void AddLayer(ILayer layer)
        {
            layers.Add(layer);
        }

        /// <summary>
        /// Both arguments are ignored, and every layer comes back in the order added. ArcMap yields
        /// only layers of the given type and enters group layers only when recursive is true.
        /// </summary>
        public IEnumLayer get_Layers(UID layerType, bool recursive)
        {
            return new EnumLayer(layers.GetEnumerator());
        }

        private class EnumLayer : IEnumLayer
        {
            private IEnumerator<ILayer> layers;

            public EnumLayer(IEnumerator<ILayer> layers) { this.layers = layers; }

            public ILayer Next() { return layers.MoveNext() ? layers.Current : null; }
        }
    }

    public interface IFeatureRenderer
    {
    }

    public interface ISimpleRenderer : IFeatureRenderer
    {
        ISymbol Symbol { get; }
    }

    public interface IUniqueValueRenderer : IFeatureRenderer
    {
        ISymbol DefaultSymbol { get; }
    }

    public interface IClassBreaksRenderer : IFeatureRenderer
    {
        int BreakCount { get; }

        ISymbol get_Symbol(int index);
    }

    public class SimpleRenderer : ISimpleRenderer
    {
        public ISymbol Symbol { get; set; }
    }

    public class UniqueValueRenderer : IUniqueValueRenderer
    {
        public ISymbol DefaultSymbol { get; set; }
    }

    public class ClassBreaksRenderer : IClassBreaksRenderer
    {
        public List<ISymbol> Symbols { get; } = new List<ISymbol>();

        public int BreakCount { get { return Symbols.Count; } }

        public ISymbol get_Symbol(int index) { return Symbols[index]; }
    }

    public interface IGeoFeatureLayer : ILayer
    {
        IFeatureRenderer Renderer { get; }
    }

    public class FeatureLayer : IGeoFeatureLayer
    {
        public string Name { get; set; }

        public IFeatureClass FeatureClass { get; set; }

        public string DataSourceType { get; set; }

        public IFeatureRenderer Renderer { get; set; }
    }

    public class RasterLayer : ILayer
    {
        public string Name { get; set; }

        public string FilePath { get; set; }
    }

    public class BasemapSubLayer : ILayer
    {
        public string Name { get; set; }
    }
}
