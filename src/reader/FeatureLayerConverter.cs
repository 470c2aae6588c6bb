/*
 * Turns an ArcMap feature layer into a Layer whose FilePath points at a file in a temporary
 * folder. Shapefile-backed layers with a workspace path are zipped from their files on disk. Every
 * other layer is read through a feature cursor and streamed by GeoJsonWriter into a .geojson file,
 * with each Esri geometry converted to its GeoJSON.Net form. When the layer carries rendering
 * information, its symbology is converted to a Mapbox style and stored as JSON. ReadFeatures fills
 * the field list that ReadFeature reads from, so ReadFeature depends on ReadFeatures running
 * first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using Ionic.Zip;
using SyreRia.mapbox;
using SyreRia.model;
using SyreRia.util;
using GeoJSON.Net.Feature;
using GeoJSON.Net.Geometry;

namespace SyreRia.reader
{
    public class FeatureLayerConverter
    {
        /// <summary>
        /// ReadFeatures sets these for the layer being read, and ReadFeature uses them to index row
        /// values; enumerating two layers interleaved on one instance would mix them.
        /// </summary>
        private int fieldCount;
        private List<string> fieldNames;

        public SyreRia.model.Layer Read(FeatureLayer featureLayer)
        {
            // The temp folder must exist before either reader writes its zip or GeoJSON file
            // there; CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(TempPath());
            SyreRia.model.Layer layer;
            if (CanUseRawFile(featureLayer))
                layer = ReadFromRawFile(featureLayer);
            else
                layer = ReadFromFeatureCursor(featureLayer);
         
            if (featureLayer is IGeoFeatureLayer)
            {
                var mapboxConverter = new ArcToMapboxStyleConverter((IGeoFeatureLayer)featureLayer);
                MapboxStyle style = mapboxConverter.Convert();
                // The style is kept only when the conversion produced at least one style layer;
                // otherwise Style stays null.
                if (style.Layers.Count > 0) layer.Style = style.SerializeToJson();
            }
            return layer;
        }

        private Boolean CanUseRawFile(FeatureLayer featureLayer)
        {
            // A layer qualifies for direct file copying only when its data source type mentions
            // shape, in any letter case, and its dataset has a workspace path.
            if (!featureLayer.DataSourceType.ToLower().Contains("shape"))
                return false;
   
            IDataset ds = featureLayer.FeatureClass as IDataset;
            if (ds == null)
                return false;

            return (ds.Workspace != null && ds.Workspace.PathName != null);
        }
    
        private SyreRia.model.Layer ReadFromRawFile(FeatureLayer featureLayer)
        {
            IDataset ds = featureLayer.FeatureClass as IDataset;
            String workspacePath = ds.Workspace.PathName;
    
            var results = new SyreRia.model.Layer();
            results.Name = featureLayer.Name;
            results.FilePath = Path.Combine(TempPath(), featureLayer.Name + ".zip");
            results.FeatureCount = 1;

            using (ZipFile zip = new ZipFile())
            {
                // Each extension is tried against the dataset name in the workspace folder: for a
                // dataset named roads, .shp gives roads.shp. Only files that exist go into the
                // archive.
                foreach (string ext in  GeoUtils.SHAPE_FILE_EXTENSIONS)
                {
                    String file = Path.Combine(workspacePath, ds.Name + ext);
                    if (File.Exists(file))
                    {
                        System.Console.WriteLine(file);
                        zip.AddFile(file);
                    }
                }
    
                zip.Save(results.FilePath);
            }

            return results;
        }

        private SyreRia.model.Layer ReadFromFeatureCursor(FeatureLayer featureLayer)
        {
            var results = new SyreRia.model.Layer();
            results.Name = featureLayer.Name;
            
            String tempFile = Path.Combine(TempPath(), featureLayer.Name + ".geojson");
            
            // count tallies the non-null features from ReadFeatures, which never yields null, so
            // it equals the number of features written.
            int count = 0;
            GeoJsonWriter writer = null;
            try
            {
                StreamWriter stream = new StreamWriter(tempFile);
                writer = new GeoJsonWriter(stream);
                writer.Start();
                foreach (var feature in ReadFeatures(featureLayer))
                {
                    if (feature != null)
                        count++;
                    writer.WriteFeature(feature);
                }
            }
            finally
            {
                // End closes the JSON array and object and disposes the stream, so the file is
                // finished even when reading throws partway. If creating the stream or the writer
                // failed, writer is null and nothing is closed.
                if (writer != null)writer.End();
            }
            
            results.FilePath = tempFile;
            results.FeatureCount = count;
            
            return results;
        }

        public IEnumerable<GeoJSON.Net.Feature.Feature> ReadFeatures (FeatureLayer layer)
        {
            IFields fields = layer.FeatureClass.Fields;
            // The second argument requests a recycling cursor, whose feature object may be reused
            // by the next NextFeature call, so each feature is fully converted before the cursor
            // advances.
            IFeatureCursor features = layer.FeatureClass.Search(new QueryFilter(), true);
            IFeature rowOn = features.NextFeature();
            
            fieldCount = fields.FieldCount;
            fieldNames = new List<string>();
            
            // Field names are captured once per layer in field index order, so ReadFeature can
            // pair each value with its name by position.
            for (int count = 0; count < fieldCount; count++)
                fieldNames.Add(fields.get_Field(count).Name);
   
            // Because this method is an iterator, none of its code runs until enumeration begins,
            // and rows without usable geometry are skipped.
            while (rowOn != null)
            {
                GeoJSON.Net.Feature.Feature result = ReadFeature(rowOn, layer);
                if (result !=null)
                    yield return result;
                        
                rowOn = features.NextFeature();
            }
        }

        private GeoJSON.Net.Feature.Feature ReadFeature(IFeature rowOn, FeatureLayer layer)
        {
            var attributes = new Dictionary<string, object>();

            // Every field, including the shape and the object ID, is copied first. The shape is
            // then taken out and removed so it does not appear among the properties.
            for (int count = 0; count < fieldCount; count++)
                attributes.Add(fieldNames[count], rowOn.get_Value(count));

            //skip NULL geometries
            if (attributes[layer.FeatureClass.ShapeFieldName] == null || attributes[layer.FeatureClass.ShapeFieldName] is DBNull)
                return null;

            ESRI.ArcGIS.Geometry.IGeometry esriGeometry =
                (ESRI.ArcGIS.Geometry.IGeometry) attributes[layer.FeatureClass.ShapeFieldName];

            var geometry = ConvertEsriGeometry(esriGeometry);
            attributes.Remove(layer.FeatureClass.ShapeFieldName);
                
            // The object ID value is cast directly to int and becomes the feature id string; 42
            // becomes "42".
            var id = ((int) attributes[layer.FeatureClass.OIDFieldName]).ToString();

            // A geometry type that ConvertEsriGeometry does not handle gives null, and the row is
            // dropped.
            if (geometry != null)
                return new GeoJSON.Net.Feature.Feature(geometry, attributes, id);
            
            return null;
        }
        
        /// <summary>
        /// Maps polygon, multipoint, polyline and point geometries to GeoJSON.Net types; any other
        /// type is logged to the console and yields null.
        /// </summary>
        private static IGeometryObject ConvertEsriGeometry(ESRI.ArcGIS.Geometry.IGeometry esriGeometry)
        {
            IGeometryObject geometry = null;
            switch (esriGeometry.GeometryType)
            {
                case ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon:
                    // each exterior ring starts a polygon, and its interior rings follow it
                    var polygonRings = new List<List<LineString>>();
                    var rings = (ESRI.ArcGIS.Geometry.IGeometryCollection) esriGeometry;
                    for (int i = 0; i < rings.GeometryCount; i++)
                    {
                        // A ring whose last point differs from its first gets the first point
                        // appended, because a GeoJSON linear ring must end where it starts.
                        var polyPoints = ReadPointsAsPositions(rings.get_Geometry(i));
                        if (!polyPoints.Last().Equals(polyPoints.First()))
                            polyPoints.Add(polyPoints.First());
                        // An exterior ring opens a new polygon, and each following interior ring
                        // joins the most recent one. The sequence exterior, interior, exterior
                        // gives two polygons, the first with a hole.
                        if (((ESRI.ArcGIS.Geometry.IRing) rings.get_Geometry(i)).IsExterior)
                            polygonRings.Add(new List<LineString>());
                        polygonRings.Last().Add(new LineString(polyPoints));
                    }
                    var polygons = polygonRings.Select(polyLines => new Polygon(polyLines)).ToList();
                    // A single polygon is returned as a Polygon; two or more are wrapped together
                    // in one MultiPolygon.
                    geometry = polygons.Count == 1 ? (IGeometryObject) polygons[0] : new MultiPolygon(polygons);
                    break;
                case ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryMultipoint:
                    geometry = new MultiPoint(ReadPointCollection(esriGeometry));
                    break;
                case ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolyline:
                    var lineStrings = new List<LineString>();
                    var paths = (ESRI.ArcGIS.Geometry.IGeometryCollection) esriGeometry;
                    for (int i = 0; i < paths.GeometryCount; i++)
                        lineStrings.Add(new LineString(ReadPointsAsPositions(paths.get_Geometry(i))));
                    // A polyline always becomes a MultiLineString, even when it has only one path.
                    geometry = new MultiLineString(lineStrings);
                    break;
                case ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPoint:
                    ESRI.ArcGIS.Geometry.Point pt = (ESRI.ArcGIS.Geometry.Point) esriGeometry;
                    // GeoJSON.Net's Position takes latitude then longitude, so Y goes first and X
                    // second. Coordinates are passed through as they are, with no reprojection.
                    var position = new Position(pt.Y, pt.X);
                    geometry = new GeoJSON.Net.Geometry.Point(position);
                    break;
                default:
                    Console.WriteLine("Warning unknown esri geometry type: " + esriGeometry.GeometryType);
                    break;
            }
            
            return geometry;
        }

        
        private static List<IPosition> ReadPointsAsPositions(ESRI.ArcGIS.Geometry.IGeometry esriGeometry)
        {
            ESRI.ArcGIS.Geometry.IPointCollection pointCollection = (ESRI.ArcGIS.Geometry.IPointCollection) esriGeometry;
            // A polygon passed here is closed in place before its points are read, which changes
            // the source geometry object.
            if (esriGeometry is ESRI.ArcGIS.Geometry.IPolygon)
                ((ESRI.ArcGIS.Geometry.IPolygon)esriGeometry).Close();
                
            var points = new List<IPosition>();
            for (int i = 0; i < pointCollection.PointCount; i++)
                points.Add(new Position(pointCollection.get_Point(i).Y, pointCollection.get_Point(i).X));

            return points;
        }

        private static List<GeoJSON.Net.Geometry.Point> ReadPointCollection (ESRI.ArcGIS.Geometry.IGeometry esriGeometry)
        {
            var result = new List<GeoJSON.Net.Geometry.Point>();
            foreach (IPosition p in ReadPointsAsPositions(esriGeometry))
                result.Add(new GeoJSON.Net.Geometry.Point(p));
            return result;
        }
        
        private static String TempPath()
        {
         
        
            // Every output goes into this one fixed subfolder of the user's temp directory, shared
            // by all calls.
            return Path.Combine(Path.GetTempPath(), "tmp-belrilio-arcgis");
        }
    }
}
