/*
 * Builds features and renderers from the ArcObjects classes these tests compile against, runs them
 * through the add-in's converters and checks the JSON that comes out. One test writes a feature
 * layer to a GeoJSON file and reads the file back; the other turns renderers into Mapbox style
 * layers through the Style helper.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Newtonsoft.Json.Linq;
using SyreRia.reader;
using Xunit;
using Path = ESRI.ArcGIS.Geometry.Path;

public class ConverterTests
{
    /// <summary>
    /// Reads xy as x, y pairs, so (1, 2, 3, 4) adds the points (1, 2) and (3, 4); an odd count
    /// makes the last xy[i + 1] throw IndexOutOfRangeException.
    /// </summary>
    private static T Shape<T>(T shape, params double[] xy) where T : PointCollection
    {
        for (int i = 0; i < xy.Length; i += 2)
            shape.AddPoint(new Point { X = xy[i], Y = xy[i + 1] });
        return shape;
    }

    private static T Parts<T>(T shape, params PointCollection[] parts) where T : Polycurve
    {
        foreach (PointCollection part in parts)
            shape.AddGeometry(part);
        return shape;
    }

    [Fact]
    public void FeatureLayerNotAShapefileIsWrittenAsGeoJson()
    {
        var featureClass = new FeatureClass("OBJECTID", "Shape", "name");
        featureClass.Features.Add(new Feature(1, new Point { X = 10, Y = 50 }, "a"));
        featureClass.Features.Add(new Feature(2, Shape(new Multipoint(), 1, 2, 3, 4), "b"));
        featureClass.Features.Add(new Feature(3, Parts(new Polyline(), Shape(new Path(), 0, 0, 1, 1), Shape(new Path(), 5, 5, 6, 6)), "c"));
        featureClass.Features.Add(new Feature(4, null, "no shape"));
        // One exterior ring with one hole inside it, which must become a single Polygon with two
        // rings.
        featureClass.Features.Add(new Feature(5, Parts(new Polygon(), Shape(new Ring { IsExterior = true }, 0, 0, 4, 0, 4, 4), Shape(new Ring(), 2, 1, 3, 1, 3, 2)), "d"));
        // Two exterior rings, which must become a MultiPolygon of two one-ring polygons.
        featureClass.Features.Add(new Feature(6, Parts(new Polygon(), Shape(new Ring { IsExterior = true }, 0, 0, 1, 0, 1, 1), Shape(new Ring { IsExterior = true }, 5, 5, 6, 5, 6, 6)), "e"));
        var layer = new FeatureLayer { Name = "things", FeatureClass = featureClass, DataSourceType = "File Geodatabase Feature Class",
            Renderer = new SimpleRenderer { Symbol = new SimpleMarkerSymbol { Color = Rgb(0, 0, 0), Size = 4 } } };

        var result = new FeatureLayerConverter().Read(layer);

        // Six features went in and the one with a null shape is dropped, leaving five; that is why
        // id 4 is missing below.
        Assert.Equal(5, result.FeatureCount);
        Assert.Equal("circle", (string)JObject.Parse(result.Style)["layers"][0]["type"]);
        var features = (JArray)JObject.Parse(File.ReadAllText(result.FilePath))["features"];
        Assert.Equal(new[] { "1", "2", "3", "5", "6" }, features.Select(f => (string)f["id"]));
        Assert.Equal("a", (string)features[0]["properties"]["name"]);
        // The FeatureClass's shape field is not copied into the properties.
        Assert.Null(features[0]["properties"]["Shape"]);
        Assert.Equal("{\"type\":\"Point\",\"coordinates\":[10.0,50.0]}", features[0]["geometry"].ToString(Newtonsoft.Json.Formatting.None));
        Assert.Equal("[[1.0,2.0],[3.0,4.0]]", features[1]["geometry"]["coordinates"].ToString(Newtonsoft.Json.Formatting.None));
        Assert.Equal("{\"type\":\"MultiLineString\",\"coordinates\":[[[0.0,0.0],[1.0,1.0]],[[5.0,5.0],[6.0,6.0]]]}", features[2]["geometry"].ToString(Newtonsoft.Json.Formatting.None));
        // Each ring comes back closed: the three points given are followed by the first one again,
        // so (0,0) (4,0) (4,4) ends with (0,0).
        Assert.Equal("{\"type\":\"Polygon\",\"coordinates\":[[[0.0,0.0],[4.0,0.0],[4.0,4.0],[0.0,0.0]],[[2.0,1.0],[3.0,1.0],[3.0,2.0],[2.0,1.0]]]}", features[3]["geometry"].ToString(Newtonsoft.Json.Formatting.None));
        Assert.Equal("{\"type\":\"MultiPolygon\",\"coordinates\":[[[[0.0,0.0],[1.0,0.0],[1.0,1.0],[0.0,0.0]]],[[[5.0,5.0],[6.0,5.0],[6.0,6.0],[5.0,5.0]]]]}", features[4]["geometry"].ToString(Newtonsoft.Json.Formatting.None));
    }

    private static IColor Rgb(int r, int g, int b)
    {
        // Packs red into the low byte and blue into the high one, so Rgb(0x12, 0x34, 0x56) gives
        // 0x563412, which the converter must write as "#123456".
        return new RgbColor { RGB = r | g << 8 | b << 16 };
    }

    private static JArray Style(IFeatureRenderer renderer)
    {
        var layer = new FeatureLayer { Name = "styled", Renderer = renderer };
        return (JArray)JObject.Parse(new ArcToMapboxStyleConverter(layer).Convert().SerializeToJson())["layers"];
    }

    [Fact]
    public void RenderersAndSymbolsBecomeMapboxStyleLayers()
    {
        var outline = new SimpleLineSymbol { Color = Rgb(0, 0, 255), Width = 2 };
        // A fill symbol with an outline yields two style layers: the fill, then a line for the
        // outline.
        var fill = Style(new SimpleRenderer { Symbol = new SimpleFillSymbol { Color = Rgb(255, 0, 0), Outline = outline } });
        Assert.Equal(new[] { "fill", "line" }, fill.Select(l => (string)l["type"]));
        Assert.Equal("#FF0000", (string)fill[0]["paint"]["fill-color"]);
        Assert.Equal("#0000FF", (string)fill[1]["paint"]["line-color"]);
        Assert.Equal(2.0, (double)fill[1]["paint"]["line-width"]);
        Assert.StartsWith("{id}", (string)fill[0]["id"]);

        var line = Style(new UniqueValueRenderer { DefaultSymbol = new SimpleLineSymbol { Color = Rgb(0x12, 0x34, 0x56), Width = 3 } });
        Assert.Equal("line", (string)line.Single()["type"]);
        Assert.Equal("#123456", (string)line[0]["paint"]["line-color"]);

        var breaks = new ClassBreaksRenderer();
        breaks.Symbols.Add(new SimpleMarkerSymbol { Color = Rgb(0, 255, 0), Size = 6 });
        breaks.Symbols.Add(new SimpleMarkerSymbol { Color = Rgb(1, 1, 1), Size = 9 });
        // Only the first class break's symbol is expected in the style, green with size 6; the
        // second symbol adds nothing.
        var marker = Style(breaks).Single();
        Assert.Equal("circle", (string)marker["type"]);
        Assert.Equal("#00FF00", (string)marker["paint"]["circle-color"]);
        Assert.Equal(6.0, (double)marker["paint"]["circle-radius"]);
        Assert.Equal(3, (int)marker["order"]);

        // A class-breaks renderer with no symbols gives no style layers at all.
        Assert.Empty(Style(new ClassBreaksRenderer()));
    }
}
