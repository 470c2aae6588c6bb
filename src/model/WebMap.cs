using System.Collections.Generic;
using GeoJSON.Net.Geometry;

namespace SyreRia.model
{
    /// <summary>
    /// Unlike ServerWebMap, this holds Layer objects rather than layer JSON strings and has no JSON
    /// attributes.
    /// </summary>
    public class WebMap 
    {
        
        public WebMap()
        {
            Layers = new List<Layer>();
        }

        // object with collection of Layer objects
        public List<Layer> Layers { get; set; }
       
        // the name of the map - based off mxd
        public string Name { get; set; }

        // extent of all merged layers
        public MultiPoint Extent { get; set; }
    }
}
