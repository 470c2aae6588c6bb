/*
 * Streams a GeoJSON FeatureCollection to a text stream piece by piece instead of building it in
 * memory. Start writes the opening object and array, WriteFeature appends each feature as
 * serialized JSON, and End closes both and disposes the stream. The calls must come in that order,
 * and the output is valid JSON only after End.
 */
using System;
using System.IO;
using GeoJSON.Net.Feature;
using Newtonsoft.Json;

namespace SyreRia.reader
{
    public class GeoJsonWriter
    {
        
        private StreamWriter _stream;
        /// <summary>
        /// Tracks whether a feature has been written, so a comma goes before every feature except
        /// the first.
        /// </summary>
        private bool _wroteFeature;

        public GeoJsonWriter(StreamWriter stream)
        {
            Stream = stream;
        }

        public StreamWriter Stream
        {
            get => _stream;
            set => _stream = value;
        }

        public void Start()
        {
            Stream.WriteLine("{");
            Stream.WriteLine("\"type\": \"FeatureCollection\",");
            Stream.WriteLine("\"features\": [");
        }
        
        public void WriteFeature(GeoJSON.Net.Feature.Feature feature)
        {
            // Null features are skipped with a console warning and do not affect comma placement.
            if (feature == null)
            {
                Console.WriteLine("Warning unreadable null feature passed to json writer");
                return;
            }
            
            if (_wroteFeature)
                Stream.WriteLine(",");
            Stream.WriteLine(JsonConvert.SerializeObject(feature));
            _wroteFeature = true;
         
        }
        
        public void  End()
        {
            Stream.WriteLine("]");
            Stream.WriteLine("}");
            Stream.Close();
            Stream.Dispose();
        }
    }
}
