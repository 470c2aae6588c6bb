/*
 * Makes the layer calls to the server, each through an authenticated WebClient from
 * HttpClientBuilder: an asynchronous file upload, a POST that starts an import, and a GET of one
 * layer's JSON.
 */
using GeoJSON.Net.Feature;
using SyreRia.model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;

namespace SyreRia.service
{
    public class LayerService
    {
        private Authentication auth;

        public LayerService(Authentication auth)
        {
            this.auth = auth;
        }

        /// <summary>
        /// Returns as soon as the upload has started; its progress and outcome arrive only through
        /// the two handlers.
        /// </summary>
        public void Upload(model.Layer layer, UploadProgressChangedEventHandler onProgressChanged, UploadFileCompletedEventHandler onComplete)
        {
            using (WebClient client = HttpClientBuilder.AuthenticatedClient(auth))
            {
                client.UploadFileAsync(new Uri(ConfigProps.UPLOAD_O_MATIC_URL + "/upload-layer"), layer.FilePath);
                client.UploadProgressChanged += onProgressChanged;
                client.UploadFileCompleted += onComplete;
            }
            
        }

        /// <summary>
        /// Sends the layer metadata as query parameters with an empty POST body. fileSize is read
        /// from the local file, so that file must still exist when this is called. The reply must
        /// hold importJobId as a numeric string, or the lookup or the parse throws.
        /// </summary>
        public long StartImport(string uploadDir, model.Layer layer)
        {
            using (WebClient client = HttpClientBuilder.AuthenticatedClient(auth))
            {
                var builder = new UriBuilder(ConfigProps.API_URL + "/import/create-layer-preupload.action?");
                var query = HttpUtility.ParseQueryString(string.Empty);
                query["layerName"] = layer.Name;
                query["layerType"] = layer.Type;
                query["layerDescription"] = layer.Description;
                query["uploadDir"] = uploadDir;
                query["fileSize"] = new FileInfo(layer.FilePath).Length.ToString();
                query["folder"] = "";
                query["style"] = layer.Style;
                builder.Query = query.ToString();
                string url = builder.ToString();
                string responseStr = client.UploadString(url, "POST", "");
                var result = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseStr);
                return long.Parse(result["importJobId"]);
            }
        }

        public string FindOne(int id)
        {
            using (WebClient client = HttpClientBuilder.AuthenticatedClient(auth))
            {
                return client.DownloadString(ConfigProps.API_URL + "/rest/belriliolayers/" + id);
            }
        }
    }
}
