/*
 * Converts the focus map of an ArcMap document into a WebMap. The result holds the map name, the
 * active view extent as two WGS 84 corner points, and one converted layer for each readable
 * feature or raster layer. Feature layers go to FeatureLayerConverter and raster layers to
 * RasterLayerConverter. Basemap sublayers are skipped without a message. Layers that cannot be
 * read, and any other layer type, are skipped with a console warning, so they never stop the
 * conversion.
 */
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using System;
using System.Collections.Generic;
using GeoJSON.Net.Geometry;
using System.IO;

namespace SyreRia.reader
{
    public class ArcMapDocConverter
    {

        public model.WebMap Read(IMxDocument doc)
        {
            model.WebMap mapBoxMap = new model.WebMap();
            mapBoxMap.Name = doc.FocusMap.Name;
            mapBoxMap.Extent = ReadExtent(doc.ActiveView.Extent);

            // A null type filter together with recursion set to true walks every layer, including
            // layers nested inside group layers.
            IEnumLayer layers = doc.FocusMap.get_Layers(null, true);
            
            ILayer esriLayer = layers.Next();
            while (esriLayer != null)
            {
                if (esriLayer is FeatureLayer)
                {
                    FeatureLayerConverter arcLayerReader = new FeatureLayerConverter();
                    FeatureLayer featureLayer = (FeatureLayer)esriLayer;
                    // A feature layer whose FeatureClass is null is skipped with a warning and is
                    // never passed to the converter.
                    if (featureLayer.FeatureClass == null) Console.WriteLine("Warning feature class is null can not read FeatureLayer");
                    else mapBoxMap.Layers.Add(arcLayerReader.Read(featureLayer));
                }
                else if (esriLayer is RasterLayer)
                {
                    RasterLayer rasterLayer = esriLayer as RasterLayer;
                    // A raster layer is added only if its FilePath points to a file that exists on
                    // disk; otherwise it is skipped with a warning.
                    if (!(File.Exists(rasterLayer.FilePath)))
                    {
                        Console.WriteLine("Warning raster file does not exit. File path:" + rasterLayer.FilePath);
                    }
                    else
                    {
                        RasterLayerConverter rasterConverter = new RasterLayerConverter();
                        mapBoxMap.Layers.Add(rasterConverter.Read(rasterLayer));
                    }
                }
                else if (esriLayer is BasemapSubLayer)
                {
                    // ignore ArcGIS Online Basemap - we just want raster tiles
                }
                else
                {
                    Console.WriteLine("Warning layer type not supported: " + 
                        esriLayer.Name + " " + 
                        SyreRia.util.ComApiUtils.FindComAllTypes(esriLayer, typeof(ILayer)));
                }

                // The enumerator returns null once it is exhausted, and that null value ends the
                // loop.
                esriLayer = layers.Next();
            }

            return mapBoxMap;
        }

        private MultiPoint ReadExtent(IEnvelope extent)
        {
            SpatialReferenceEnvironmentClass spRefEnvir = new SpatialReferenceEnvironmentClass();
            ISpatialReference spatialRef = spRefEnvir.CreateSpatialReference(4326);  //GCS_WGS_1984
            extent.Project(spatialRef);

            // GeoJSON.Net's Position takes latitude before longitude, so Y is passed first. The
            // first point holds the minimum X and Y, and the second point holds the maximum.
            GeoJSON.Net.Geometry.Point topLeft = new GeoJSON.Net.Geometry.Point(new GeoJSON.Net.Geometry.Position(extent.YMin, extent.XMin));
            GeoJSON.Net.Geometry.Point bottomRight = new GeoJSON.Net.Geometry.Point(new GeoJSON.Net.Geometry.Position(extent.YMax, extent.XMax));
            var points = new System.Collections.Generic.List<GeoJSON.Net.Geometry.Point> { topLeft, bottomRight };
            // The extent is carried as a two-point MultiPoint of its minimum and maximum corners,
            // not as a polygon.
            return new MultiPoint(points);
        }
    }
}
