using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ArcMapStandIn;
using Newtonsoft.Json.Linq;
using SyreRia;
using SyreRia.service;
using Xunit;

public class UploadTests
{
    [Fact]
    public void UploadSendsTheMapsLayersAndBuildsItsWebMap()
    {
        TestServer.LogIn("demo", "secret").Dispose();
        Authentication auth = ConfigProps.GetSavedAuth();
        string data = Path.Combine(Path.GetDirectoryName(typeof(UploadTests).Assembly.Location), "data");
        var progress = new List<string>();
        // Stays Pending until OnCompleted runs, and that ends the wait loop below.
        ImportStatus status = ImportStatus.Pending;
        var importService = new ImportService(auth)
        {
            OnProgress = (message, layer) => { lock (progress) progress.Add(message); },
            OnCompleted = (message, result) => status = result,
        };

        using (var app = new ArcMapApplication(new[] { "roads.geojson", "points.shp", "dem.tif", "empty.geojson" }.Select(f => Path.Combine(data, f))))
            importService.ImportArcgisMap(app.MxDocument);

        // the uploads answer on the program's UI thread, as in ArcMap
        for (DateTime end = DateTime.Now.AddMinutes(1); status == ImportStatus.Pending && DateTime.Now < end; Thread.Sleep(50))
            Application.DoEvents();
        Assert.Equal(ImportStatus.Completed, status);
        Assert.Contains("Skipping empty layer: empty", progress);
        Assert.Contains("Creating web map...", progress);

        // Single holds only while this is the one web map in the run's data folder; the server
        // numbers map files by how many the folder holds.
        JObject webMap = JObject.Parse(File.ReadAllText(Directory.GetFiles(Path.Combine(TestServer.DataFolder, "webmaps")).Single()));
        Assert.Equal("Layers", (string)webMap["name"]);
        Assert.Equal("[[-0.2,51.49],[-0.1,51.6]]", webMap["extent"]["coordinates"].ToString(Newtonsoft.Json.Formatting.None));
        Assert.Equal(new[] { "dem", "points", "roads" }, webMap["layers"].Select(l => (string)l["name"]).OrderBy(n => n));
        Assert.Equal(3, webMap["layerTree"]["nodeConfigs"].Count());
        JToken roads = webMap["layers"].Single(l => (string)l["name"] == "roads");
        // The server counts the features in the uploaded GeoJSON, so the roads file must hold two.
        Assert.Equal(2, (int)roads["featureCount"]);
        Assert.Equal("line", (string)roads["style"]["layers"][0]["type"]);
        // dem.tif has none of the server's vector extensions (.geojson, .json or .zip), so the
        // server calls it Raster.
        Assert.Equal("Raster", (string)webMap["layers"].Single(l => (string)l["name"] == "dem")["type"]);

        // one job is answered as an object, several as an array
        Assert.Equal("COMPLETED", new ImportJobService(auth).FindJobs(new List<long> { 1 }).Single().status);
    }

    [Fact]
    public void UploadTheServerRefusesEndsWithAnError()
    {
        TestServer.LogIn("demo", "secret").Dispose();
        Authentication auth = ConfigProps.GetSavedAuth();
        // Any token missing from the server's session table makes it answer 401 Not logged in.
        auth.Token = "a session the server no longer holds";
        string data = Path.Combine(Path.GetDirectoryName(typeof(UploadTests).Assembly.Location), "data");
        ImportStatus status = ImportStatus.Pending;
        string error = null;
        var importService = new ImportService(auth)
        {
            OnProgress = (message, layer) => { },
            OnCompleted = (message, result) => { error = message; status = result; },
        };

        using (var app = new ArcMapApplication(new[] { Path.Combine(data, "roads.geojson") }))
            importService.ImportArcgisMap(app.MxDocument);

        for (DateTime end = DateTime.Now.AddSeconds(30); status == ImportStatus.Pending && DateTime.Now < end; Thread.Sleep(50))
            Application.DoEvents();
        Assert.Equal(ImportStatus.Error, status);
        Assert.Contains("401", error);
    }
}
