/*
 * Lists the file extensions that may belong to one shapefile; FeatureLayerConverter zips every
 * existing file with these extensions.
 */
namespace SyreRia.util
{
    public class GeoUtils
    {
        public static readonly string[] SHAPE_FILE_EXTENSIONS = 
        {".shp",".shx",".dbf",".prj",".sbn",".sbx",".fbn",".fbx",".ain",
            ".aih",".ixs",".mxs",".atx",".shp.xml",".cpg",".qix"}; 
    }
}
