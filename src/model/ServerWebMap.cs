/*
 * Defines the web map payload that Newtonsoft serialises. The layers are held as raw JSON strings
 * handled by RawArrayJsonConverter, next to a layer tree of legend nodes, the map name, the extent
 * and an open flag.
 */
using GeoJSON.Net.Geometry;
using SyreRia.util;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SyreRia.model
{
    public class ServerWebMap
    {
        public ServerWebMap()
        {
            RawJsonLayers = new List<string>();
        }


        [JsonConverter(typeof(RawArrayJsonConverter))]
        [JsonProperty(PropertyName = "layers")]
        public List<string> RawJsonLayers { get; set; }

        [JsonProperty(PropertyName = "layerTree")]
        public LayerTree LayerTree = new LayerTree();

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "extent")]
        public MultiPoint Extent { get; set; }

        [JsonProperty(PropertyName = "open")]
        public bool Open = false;

    }

    public class LayerTree
    {
        public List<LegendNode> nodeConfigs = new List<LegendNode>();
    }

    public class LegendNode
    {
        public int layer;
        /// <summary>
        /// A new legend node defaults to an expanded, checked leaf, with layer left at 0 until it
        /// is set.
        /// </summary>
        public string type = "Leaf";
        public bool expanded = true;
        /// <summary>
        /// Because checked is a C# keyword, the field has a different name and is mapped back to
        /// the JSON name here.
        /// </summary>
        [JsonProperty(PropertyName = "checked")]
        public bool isChecked = true;
    }

}
