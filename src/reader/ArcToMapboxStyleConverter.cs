/*
 * Converts an ArcGIS feature layer's renderer into a MapboxStyle. Convert starts a new style and
 * picks a handler by renderer type. Each handler passes one symbol to ConvertSymbolToLayers, which
 * chooses fill, line or marker conversion and appends the resulting MapboxLayer objects.
 * Unique-value renderers contribute only their default symbol, and class-breaks renderers only the
 * symbol of their first break, so the colours of individual values or classes do not appear in the
 * output. All colours pass through OleColorToHex and come out as "#RRGGBB" strings.
 */
using ESRI.ArcGIS.Carto;
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Display;
using SyreRia.mapbox;
using System.Drawing;
using SyreRia.util;

namespace SyreRia.reader
{
    /// <summary>
    /// Converts ArcGIS simple features renderer layers to mapbox style format.
    /// NOTE: only a subset of the features are implemented.  This needs to be prioritized when new
    /// requirements arrive.
    /// </summary>
    public class ArcToMapboxStyleConverter
    {
        /// <summary>
        /// Each Convert call replaces this with a new style. The renderer handlers add to it, so
        /// they rely on Convert having set it first.
        /// </summary>
        private MapboxStyle style;


        public ArcToMapboxStyleConverter(IGeoFeatureLayer esriLayer)
        {
            this.esriLayer = esriLayer;
        }

        public IGeoFeatureLayer esriLayer { get; set; }

        public MapboxStyle Convert()
        {
            style = new MapboxStyle();
            IFeatureRenderer renderer = esriLayer.Renderer;

            // The checks run in order and the first matching interface wins. A renderer of any
            // other type produces an empty style and a console warning.
            if (renderer is ISimpleRenderer)
                ConvertSimpleRenderer((ISimpleRenderer)renderer);
            else if (renderer is IUniqueValueRenderer)
                ConvertUniqueValueRenderer((IUniqueValueRenderer)renderer);
            else if (renderer is IClassBreaksRenderer)
                ConvertClassBreaksRenderer((IClassBreaksRenderer)renderer);
            else
                Console.WriteLine("Warning renderer style type not supported by converter " + 
                    esriLayer.Name + " " +
                    ComApiUtils.FindComAllTypes(renderer, typeof(IFeatureRenderer)));

            return style;
        }

        private void ConvertSimpleRenderer(ISimpleRenderer renderer)
        {
            List<MapboxLayer> mapboxLayers = ConvertSymbolToLayers(renderer.Symbol);
            style.Layers.AddRange(mapboxLayers);
        }

        private void ConvertUniqueValueRenderer(IUniqueValueRenderer renderer)
        {
            List<MapboxLayer> mapboxLayers = ConvertSymbolToLayers(renderer.DefaultSymbol);
            style.Layers.AddRange(mapboxLayers);
        }

        private void ConvertClassBreaksRenderer(IClassBreaksRenderer renderer)
        {
            // With zero breaks nothing is added, and Convert returns an empty style.
            if (renderer.BreakCount > 0)
            {
                List<MapboxLayer> mapboxLayers = ConvertSymbolToLayers(renderer.get_Symbol(0));
                style.Layers.AddRange(mapboxLayers);
            }
        }

        private List<MapboxLayer> ConvertSymbolToLayers(ISymbol symbol)
        {
            List<MapboxLayer> layers = new List<MapboxLayer>();
            // A symbol that is none of these three kinds adds no layers, and only a warning is
            // written.
            if (symbol is IFillSymbol)
                layers.AddRange(ConvertFillSymbol((IFillSymbol)symbol));
            else if (symbol is ILineSymbol)
                layers.AddRange(ConvertLineSymbol((ILineSymbol)symbol));
            else if (symbol is IMarkerSymbol)
                layers.AddRange(ConvertMarkerSymbol((IMarkerSymbol)symbol));
            else
                Console.WriteLine("Warning renderer symbol type not supported  " +
                    esriLayer.Name + " " +
                    ComApiUtils.FindComType(symbol, typeof(ISymbol)));

            return layers;
        }

        private List<MapboxLayer> ConvertFillSymbol(IFillSymbol symbol)
        {
            List<MapboxLayer> layers = new List<MapboxLayer>();
            // A fill symbol produces two layers: a fill layer for the polygon interior and a line
            // layer for its outline. Each gets its own GUID-suffixed id.
            MapboxLayer fillLayer = new MapboxLayer(StyleLayerType.fill, StyleConstants.POLYGON_FILL_ID);
            fillLayer.Paint.FillColor = OleColorToHex(symbol.Color);
            layers.Add(fillLayer);

            MapboxLayer lineLayer = new MapboxLayer(StyleLayerType.line, StyleConstants.POLYGON_STROKE_ID);
            lineLayer.Paint.LineColor = OleColorToHex(symbol.Outline.Color);
            lineLayer.Paint.LineWidth = symbol.Outline.Width;
            layers.Add(lineLayer);
            return layers;
        }

        private List<MapboxLayer> ConvertMarkerSymbol(IMarkerSymbol symbol)
        {
            List<MapboxLayer> layers = new List<MapboxLayer>();
            // A marker with a null Color produces no layers at all.
            if (symbol.Color == null) return layers;

            MapboxLayer pointLayer = new MapboxLayer(StyleLayerType.circle, StyleConstants.POINT_FILL_ID);
            pointLayer.Paint.CircleColor = OleColorToHex(symbol.Color);
            pointLayer.Paint.CircleRadius = symbol.Size;
            // Order is set only on point layers. Fill and line layers leave it null, and
            // SerializeToJson ignores null values, so the order key is omitted for them.
            pointLayer.Order = 3;
            layers.Add(pointLayer);
            return layers;
        }

        private List<MapboxLayer> ConvertLineSymbol(ILineSymbol symbol)
        {
            List<MapboxLayer> layers = new List<MapboxLayer>();
            MapboxLayer lineLayer = new MapboxLayer(StyleLayerType.line, StyleConstants.LINE_STRING_STROKE_ID);
            lineLayer.Paint.LineColor = OleColorToHex(symbol.Color);
            lineLayer.Paint.LineWidth = symbol.Width;
            layers.Add(lineLayer);
            return layers;
        }

        private static String OleColorToHex(IColor oleColor)
        {
            // FromOle reads the OLE value as 0x00BBGGRR. ToArgb returns 0xAARRGGBB, and the mask
            // drops the alpha byte. For pure red, the OLE value 0x0000FF becomes ARGB 0xFFFF0000,
            // which masks to 0xFF0000 and prints as "#FF0000". X6 pads to six digits, so blue
            // prints as "#0000FF".
            Color color = ColorTranslator.FromOle(oleColor.RGB);
            string hex = string.Format("#{0:X6}", (color.ToArgb() & 0xFFFFFF));
            return hex;
        }
    }
}
