/*
 * Wraps a raster layer as a Layer by copying its name and file path and marking its type as
 * raster; no raster data is read or copied.
 */
using ESRI.ArcGIS.Carto;
using SyreRia.model;

namespace SyreRia.reader
{
    class RasterLayerConverter
    {
        public Layer Read(RasterLayer esriLayer)
        {
            return new Layer
            {
                Name = esriLayer.Name,
                FilePath = esriLayer.FilePath,
                Type = "Raster"
            };
        }
    }
}
