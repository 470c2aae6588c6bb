/*
 * Builds a ServerWebMap from layer ids and posts it as JSON. For each id, in the order given, the
 * layer's JSON is fetched and added as raw text, and a legend node pointing at that id is added to
 * the layer tree.
 */
using SyreRia.mapbox;
using SyreRia.model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;

namespace SyreRia.service
{
    public class WebMapService
    {
        private Authentication auth;

        public WebMapService(Authentication auth)
        {
            this.auth = auth;
        }

        /// <summary>
        /// Makes one GET per layer before the single POST; an empty id list still posts a map that
        /// carries only the name and extent.
        /// </summary>
        public void Create(WebMap map, IEnumerable<int> layerIds)
        {
            ServerWebMap serverMap = new ServerWebMap();
            LayerService layerService = new LayerService(auth);
            foreach (int id in layerIds)
            {
                string json = layerService.FindOne(id);
                serverMap.RawJsonLayers.Add(json);

                LegendNode legendNode = new LegendNode();
                legendNode.layer = id;
                serverMap.LayerTree.nodeConfigs.Add(legendNode);
            }

            serverMap.Name = map.Name;
            serverMap.Extent = map.Extent;

            using (WebClient client = HttpClientBuilder.AuthenticatedClient(auth))
            {
                client.Headers.Add("Accept", "*/*");
                client.Headers.Add("Content-type", "application/json");
                string json = JsonConvert.SerializeObject(serverMap);
                Console.WriteLine(json);
                client.UploadString(ConfigProps.API_URL + "/rest/webmaps", "POST", json);
            }
        }
    }
}
