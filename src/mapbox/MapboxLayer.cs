using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace SyreRia.mapbox
{
    /// <summary>
    /// One entry of a Mapbox style's layers array, serialized by Newtonsoft under the property
    /// names below.
    /// </summary>
    public class MapboxLayer
    {
        /// <summary>
        /// Constructs a MapboxLayer object. Appends GUID to IDs in order to prevent duplicate id conflicts.
        /// </summary>
        /// <param name="type">StyleLayerType enum value (e.g. StyleLayerType.fill)</param>
        /// <param name="id">i.e {id}-polygon-stroke-style GUID substitution</param>
        public MapboxLayer(StyleLayerType type, string id)
        {
            Paint = new MapboxPaint();
            Type = type;
            string guid = System.Guid.NewGuid().ToString();
            // The GUID goes right after the placeholder and "{id}" stays in place. For example,
            // "{id}-polygon-fill-style" becomes "{id}<guid>-polygon-fill-style". An id without
            // "{id}" is kept unchanged and gets no GUID.
            Id = id.Replace("{id}", "{id}"+guid);
        }

        /// <summary>
        /// Written as the enum member name (for example "fill"), not as its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty(PropertyName = "type")]
        public StyleLayerType Type { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "paint")]
        public MapboxPaint Paint { get; set; }

        /// <summary>
        /// Left null unless set. SerializeToJson drops nulls, so layers without an order have no
        /// "order" key.
        /// </summary>
        [JsonProperty(PropertyName = "order")]
        public int? Order { get; set; }
    }

    /// <summary>
    /// Only the properties matching the layer's type are set. The rest stay null and are left out
    /// when serialized.
    /// </summary>
    public class MapboxPaint
    {
        [JsonProperty(PropertyName = "fill-color")]
        public string FillColor { get; set; }
        [JsonProperty(PropertyName = "line-width")]
        public double? LineWidth { get; set; }
        [JsonProperty(PropertyName = "line-color")]
        public string LineColor { get; set; }
        [JsonProperty(PropertyName = "circle-color")]
        public string CircleColor { get; set; }
        [JsonProperty(PropertyName = "circle-radius")]
        public double? CircleRadius { get; set; }

    }

    /// <summary>
    /// Represents the style/symbology of a map. It contains a list of MapboxLayer objects and is used to display a data group
    /// on Mapbox.
    /// </summary>
    public class MapboxStyle
    {
        public MapboxStyle()
        {
            Layers = new List<MapboxLayer>();
        }

        [JsonProperty(PropertyName = "layers")]
        public List<MapboxLayer> Layers { get; set; }

        /// <summary>
        /// Uses Newtonsoft to serialize objects into valid JSON
        /// </summary>
        public string SerializeToJson()
        {
            // Ignoring nulls keeps unset paint properties and Order out of the JSON instead of
            // writing explicit nulls.
            JsonSerializerSettings settings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore };
            Formatting formatting = Formatting.Indented;

            return JsonConvert.SerializeObject(this, formatting, settings);
        }
    }
}
