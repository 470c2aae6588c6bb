/*
 * Imports an ArcMap document by converting it to a WebMap and uploading each non-empty layer file
 * asynchronously. A background thread then waits for the uploads and the server import jobs before
 * it creates the web map. Each upload's completion handler starts a server import, records the job
 * id in pendingJobIds and allJobIds, and removes the layer from pendingUploadLayers. The wait
 * thread polls that list every five seconds until it is empty. OnProgress and OnCompleted must be
 * set before ImportArcgisMap is called, since both are invoked directly.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace SyreRia.service
{
    public delegate void ImportProgressEvent(string message, model.Layer layer);

    public delegate void ImportCompletedEvent(string message, ImportStatus status);

    public enum ImportStatus
    {
        Error,
        Completed,
        Pending,
    }

    public class ImportService
    {
        private Authentication auth;
        private ImportProgressEvent onProgress;
        private ImportCompletedEvent onCompleted;

        /// <summary>
        /// Layers whose upload has not finished. Upload callbacks and the wait thread both use it,
        /// and their accesses lock on the list.
        /// </summary>
        private List<model.Layer> pendingUploadLayers = new List<model.Layer>();
        /// <summary>
        /// Import jobs still being polled; an id is removed once its job's status is no longer
        /// PROCESSING.
        /// </summary>
        private List<long> pendingJobIds = new List<long>();
        /// <summary>
        /// Every started job id, kept so that the finished jobs can be fetched again after
        /// pendingJobIds has emptied.
        /// </summary>
        private List<long> allJobIds = new List<long>();
        /// <summary>
        /// Base exception from a failed upload callback. A later failure overwrites an earlier one,
        /// and the stored exception is rethrown on the wait thread once all uploads have ended.
        /// </summary>
        private Exception uploadError;

        public ImportService(Authentication auth)
        {
            this.auth = auth;
        }

        public ImportProgressEvent OnProgress { get => onProgress; set => onProgress = value; }
        public ImportCompletedEvent OnCompleted { get => onCompleted; set => onCompleted = value; }

        public void ImportArcgisMap(ESRI.ArcGIS.ArcMapUI.IMxDocument esriDoc)
        {
            reader.ArcMapDocConverter converter = new reader.ArcMapDocConverter();
            model.WebMap map = converter.Read(esriDoc);
            LayerService layerService = new LayerService(auth);

            // Filled before any upload starts, so that a fast completion finds its layer to
            // remove. As a copy, it also lets callbacks remove entries while map.Layers is being
            // enumerated.
            pendingUploadLayers = new List<model.Layer>(map.Layers);

            foreach (model.Layer layerOn in map.Layers)
            {
                // A layer with zero features is skipped unless its Type is "Raster". It leaves the
                // pending list so the wait thread does not wait on it, and a temporary file whose
                // path contains the marker is deleted.
                if (layerOn.FeatureCount == 0 && layerOn.Type != "Raster")
                {
                    lock (pendingUploadLayers)
                    {
                        pendingUploadLayers.Remove(layerOn);
                    }
                    OnProgress("Skipping empty layer: " + layerOn.Name, layerOn);
                    if (layerOn.FilePath.Contains("tmp-belrilio-arcgis") && File.Exists(layerOn.FilePath))
                        File.Delete(layerOn.FilePath);
                    continue;
                }

                UploadProgressChangedEventHandler onProgressUpload = (object sender, UploadProgressChangedEventArgs e) =>
                {
                    var percentage = e.ProgressPercentage;
                    // upload is 50% of progress. send file then import takes rest
                    if (percentage < 51)
                    {
                        // Values up to 50 are doubled, so 25 shows as 50% and 50 as 100%; 51 and
                        // above pass through unchanged, so 60 shows as 60%.
                        percentage = percentage * 2;
                    }

                    string message = string.Format("Upload {0} {1}% complete. ", layerOn.Name, percentage);
                    this.OnProgress.Invoke(message, layerOn);
                };

                // Each layer gets its own handler that closes over that layer, so the completion
                // knows which layer to import and remove.
                UploadFileCompletedEventHandler onCompleteUpload = HandleUploadFileComplete(layerOn);

                layerService.Upload(layerOn, onProgressUpload, onCompleteUpload);
            }

            // Waiting happens on a separate thread so that this method returns to the UI thread
            // while uploads proceed.
            Thread waitForImportsThread = new Thread(() => this.WaitForImportJobs(map));
            waitForImportsThread.Start();
        }

        /// <summary>
        /// Polls every five seconds until no uploads are pending, rethrows any recorded upload
        /// error, then polls job status every five seconds until none is PROCESSING. Any exception,
        /// including one from creating the web map, ends in OnCompleted with Error.
        /// </summary>
        private void WaitForImportJobs(model.WebMap map)
        {
            int waitForUploadsCount = 0;
            lock (pendingUploadLayers)
            {
                waitForUploadsCount = pendingUploadLayers.Count;
            }
            while (waitForUploadsCount > 0)
            {
                Thread.Sleep(5000);
                lock (pendingUploadLayers)
                {
                    waitForUploadsCount = pendingUploadLayers.Count;
                }
            }

            // uploads all finished so we can move on to creating the webmap
            ImportJobService importJobService = new ImportJobService(auth);
            try
            {
                if (uploadError != null)
                    throw uploadError;

                while (pendingJobIds.Count > 0)
                {
                    List<model.ImportJob> jobs = importJobService.FindJobs(pendingJobIds);

                    foreach (model.ImportJob job in jobs)
                    {
                        if (job.status != "PROCESSING")
                        {
                            // Removing here is allowed because the loop iterates the fetched jobs,
                            // not pendingJobIds.
                            pendingJobIds.Remove((long)job.id);
                            OnProgress.Invoke("Finished import for job id: " + job.id, null);
                        }
                    }
                    Thread.Sleep(5000);
                }

                OnProgress.Invoke("Creating web map...", null);

                // Queries allJobIds because pendingJobIds is empty by now. Every returned job's
                // layerId goes into the web map, whatever status the job ended with.
                List<model.ImportJob> finishedJobs = importJobService.FindJobs(allJobIds);
                var finishedLayerIds = finishedJobs.Select(item => (int)item.layerId);

                WebMapService webMapService = new WebMapService(auth);
                webMapService.Create(map,  finishedLayerIds);
                OnCompleted.Invoke("", ImportStatus.Completed);
            } catch (Exception e)
            {
                Console.WriteLine(e);
                OnCompleted.Invoke(e.Message, ImportStatus.Error);
            }
        }

        /// <summary>
        /// Builds the callback that turns a finished upload into a server import. It reads
        /// layerType and uploadDir from the JSON reply, starts the import and records the job id.
        /// The layer leaves the pending list and its temporary file is deleted whether or not this
        /// succeeds, so the wait thread always moves on.
        /// </summary>
        UploadFileCompletedEventHandler HandleUploadFileComplete(model.Layer layer)
        {
            UploadFileCompletedEventHandler onUploadComplete = (object sender, UploadFileCompletedEventArgs e) =>
            {
                LayerService layerService = new LayerService(auth);

                try
                {
                    var jsonData = Encoding.UTF8.GetString(e.Result);
                    var result = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonData);
                    // Replaces the layer type with the value from the upload reply, and
                    // StartImport then sends that value.
                    layer.Type = result["layerType"];
                    string uploadDir = result["uploadDir"];
                    long jobId = layerService.StartImport(uploadDir, layer);
                    lock (pendingJobIds)
                    {
                        pendingJobIds.Add(jobId);
                        allJobIds.Add(jobId);
                    }
                    OnProgress.Invoke("Upload for layer \"" + layer.Name + "\" completed!", layer);
                } catch (Exception ex)
                {
                    // a failed or cancelled upload fails the import, once the other uploads are done
                    Console.WriteLine(ex);
                    uploadError = ex.GetBaseException();
                }
                lock (pendingUploadLayers)
                {
                    pendingUploadLayers.Remove(layer);
                }
                if (layer.FilePath.Contains("tmp-belrilio-arcgis") && File.Exists(layer.FilePath))
                    File.Delete(layer.FilePath);
            };
            return onUploadComplete;
        }
    }
}
