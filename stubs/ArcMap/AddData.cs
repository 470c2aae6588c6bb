// Stand-in for ArcMap's Add Data (part of the ArcMap stand-in program): a layer for each data file, as ArcMap
// adds it to a new map named "Layers". A .shp is a shapefile layer (its extent and geometry type read from the
// file's header), a GeoJSON FeatureCollection a geodatabase feature class, and any other file a raster layer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Newtonsoft.Json.Linq;
using Path = System.IO.Path;

namespace ArcMapStandIn
{
    public static class AddData
    {
        public static Map OpenMap(IEnumerable<string> dataFiles)
        {
            var map = new Map { Name = "Layers" };
            foreach (string file in dataFiles)
            {
                string name = Path.GetFileNameWithoutExtension(file);
                string extension = Path.GetExtension(file).ToLower();
                if (extension == ".shp")
                    map.AddLayer(ReadShapefile(file, name, map));
                else if (extension == ".geojson" || extension == ".json")
                    map.AddLayer(ReadGeoJson(file, name, map));
                else
                    map.AddLayer(new RasterLayer { Name = name, FilePath = Path.GetFullPath(file) });
            }
            if (map.Extent == null)
                map.Extent = new Envelope { XMin = -180, YMin = -90, XMax = 180, YMax = 90 };
            return map;
        }

        private static FeatureLayer ReadShapefile(string file, string name, Map map)
        {
            esriGeometryType type;
            using (var reader = new BinaryReader(File.OpenRead(file)))
            {
                // Only the header is read here, the shape type at byte 32 and the bounding box
                // after it; no feature records are read, whereas ArcMap's layer draws the file's
                // features.
                reader.BaseStream.Seek(32, SeekOrigin.Begin);
                // Taking the remainder also turns MultiPatch, type 31, into 1, so a multipatch
                // shapefile becomes a point layer here, where ArcMap keeps it a multipatch layer.
                int shapeType = reader.ReadInt32() % 10; // the Z and M kinds add 10 and 20
                type = shapeType == 3 ? esriGeometryType.esriGeometryPolyline
                    : shapeType == 5 ? esriGeometryType.esriGeometryPolygon
                    : shapeType == 8 ? esriGeometryType.esriGeometryMultipoint : esriGeometryType.esriGeometryPoint;
                map.Extent = Union(map.Extent, reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble());
            }
            var featureClass = new FeatureClass { Name = name, Workspace = new Workspace { PathName = Path.GetDirectoryName(Path.GetFullPath(file)) } };
            return NewLayer(name, "Shapefile Feature Class", featureClass, type);
        }

        private static FeatureLayer ReadGeoJson(string file, string name, Map map)
        {
            JArray features = (JArray)JObject.Parse(File.ReadAllText(file))["features"];
            string[] fields = { "OBJECTID", "Shape" };
            List<string> properties = features.SelectMany(f => f["properties"] is JObject p ? p.Properties() : Enumerable.Empty<JProperty>())
                .Select(p => p.Name).Except(fields, StringComparer.OrdinalIgnoreCase).ToList();
            var featureClass = new FeatureClass(fields.Concat(properties).ToArray()) { Name = name };
            esriGeometryType type = esriGeometryType.esriGeometryPoint;
            foreach (JToken feature in features)
            {
                IGeometry shape = ToGeometry(feature["geometry"]);
                if (shape != null)
                {
                    type = shape.GeometryType;
                    foreach (IPoint point in shape is IPointCollection points ? Enumerable.Range(0, points.PointCount).Select(points.get_Point) : new[] { (IPoint)shape })
                        map.Extent = Union(map.Extent, point.X, point.Y, point.X, point.Y);
                }
                var values = new List<object> { featureClass.Features.Count + 1, shape };
                values.AddRange(properties.Select(p => (feature["properties"] as JObject)?[p]?.ToObject<object>()));
                featureClass.Features.Add(new Feature(values.ToArray()));
            }
            return NewLayer(name, "File Geodatabase Feature Class", featureClass, type);
        }

        private static IGeometry ToGeometry(JToken geometry)
        {
            if (geometry == null || geometry.Type == JTokenType.Null)
                return null;
            JToken coordinates = geometry["coordinates"];
            switch ((string)geometry["type"])
            {
                case "Point": return ToPoint(coordinates);
                case "MultiPoint": return AddPoints(new Multipoint(), coordinates);
                case "LineString": return AddPaths(new[] { coordinates });
                case "MultiLineString": return AddPaths(coordinates);
                case "Polygon": return AddRings(new Polygon(), coordinates);
                case "MultiPolygon": return coordinates.Aggregate(new Polygon(), AddRings);
                default: throw new NotSupportedException("GeoJSON geometry not supported: " + geometry["type"]);
            }
        }

        private static Point ToPoint(JToken position)
        {
            return new Point { X = (double)position[0], Y = (double)position[1] };
        }

        private static Polyline AddPaths(IEnumerable<JToken> paths)
        {
            var polyline = new Polyline();
            foreach (JToken path in paths)
                polyline.AddGeometry(AddPoints(new ESRI.ArcGIS.Geometry.Path(), path));
            return polyline;
        }

        // a GeoJSON polygon's first ring is its exterior, the others its holes
        private static Polygon AddRings(Polygon polygon, JToken rings)
        {
            foreach (JToken ring in rings)
                polygon.AddGeometry(AddPoints(new Ring { IsExterior = ring == rings.First() }, ring));
            return polygon;
        }

        private static PointCollection AddPoints(PointCollection shape, IEnumerable<JToken> positions)
        {
            foreach (JToken position in positions)
                shape.AddPoint(ToPoint(position));
            return shape;
        }

        private static Envelope Union(IEnvelope extent, double xMin, double yMin, double xMax, double yMax)
        {
            if (extent == null)
                return new Envelope { XMin = xMin, YMin = yMin, XMax = xMax, YMax = yMax };
            return new Envelope { XMin = Math.Min(extent.XMin, xMin), YMin = Math.Min(extent.YMin, yMin), XMax = Math.Max(extent.XMax, xMax), YMax = Math.Max(extent.YMax, yMax) };
        }

        // the symbol that ArcMap gives a new layer of this geometry type
        private static FeatureLayer NewLayer(string name, string dataSourceType, FeatureClass featureClass, esriGeometryType type)
        {
            var color = new RgbColor { RGB = 0x2A9A4C };
            ISymbol symbol = type == esriGeometryType.esriGeometryPolygon
                ? new SimpleFillSymbol { Color = color, Outline = new SimpleLineSymbol { Color = new RgbColor { RGB = 0x6E6E6E }, Width = 0.4 } }
                : type == esriGeometryType.esriGeometryPolyline ? new SimpleLineSymbol { Color = color, Width = 1 }
                : (ISymbol)new SimpleMarkerSymbol { Color = color, Size = 4 };
            return new FeatureLayer { Name = name, DataSourceType = dataSourceType, FeatureClass = featureClass, Renderer = new SimpleRenderer { Symbol = symbol } };
        }
    }
}
