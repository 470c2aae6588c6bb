/*
 * Holds the id templates for Mapbox style layers, and each template contains an {id} placeholder.
 * MapboxLayer's constructor appends a fresh GUID directly after that placeholder and keeps the
 * placeholder itself. For example, POLYGON_FILL_ID becomes "{id}<guid>-polygon-fill-style", so two
 * layers built from the same template never share an id.
 */
namespace SyreRia.mapbox
{
    /// <summary>
    /// Constant values used to construct mapped via style json
    /// </summary>
    public class StyleConstants
    {
        public const string POLYGON_FILL_ID = "{id}-polygon-fill-style";
        public const string POLYGON_STROKE_ID = "{id}-polygon-stroke-style";
        public const string LINE_STRING_STROKE_ID = "{id}-line-string-stroke-style";
        public const string POINT_STROKE_ID = "{id}-point-stroke-style";
        public const string POINT_FILL_ID = "{id}-point-fill-style";
        public const string POINT_ICON_ID = "{id}-point-icon-style";
        public const string RASTER_ID = "{id}-raster-style";
        public const string LABEL_POINT_ID = "{id}-label-point-style";
        public const string LABEL_POLYGON_ID = "{id}-label-polygon-style";
        public const string LABEL_LINESTRING_ID = "{id}-label-linestring-style";
        public const string FILL_EXTRUSION_ID = "{id}-belrilio-internal-fill-extrusion-style";
        public const string POINT_HEAT_MAP_ID = "{id}-belrilio-internal-heat-map-style";
        public const string POINT_HEAT_MAP_MAX_ZOOM_ID = "{id}-belrilio-internal-heat-map-max-zoomstyle";

    }
}
