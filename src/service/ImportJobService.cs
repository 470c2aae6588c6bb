/*
 * Fetches import job records for a list of IDs with one authenticated GET request, using the
 * session passed to the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using SyreRia.model;
using Newtonsoft.Json;

namespace SyreRia.service
{
    public class ImportJobService
    {
        
        private Authentication auth;

        public ImportJobService(Authentication auth)
        {
            this.auth = auth;
        }

        public List<ImportJob> FindJobs(List<long> ids)
        {
            using (var client = HttpClientBuilder.AuthenticatedClient(auth))
            {
                // IDs are joined with commas into the path, so 3 and 7 give /rest/importjobs/3,7.
                // An empty list makes Aggregate throw InvalidOperationException.
                string url = ConfigProps.API_URL + "/rest/importjobs/" +
                             ids.Select(a => a.ToString())
                                 .Aggregate((i, j) => i + "," + j);
                string result = client.DownloadString(url);

                // With one ID the reply is parsed as a single object, with more as an array; both
                // cases return a list.
                if (ids.Count == 1)
                    return new List<ImportJob>() { JsonConvert.DeserializeObject<ImportJob>(result)};
                return JsonConvert.DeserializeObject<List<ImportJob>>(result);
            }
        }
    }
}
