/*
 * Write-only Newtonsoft.Json converters that insert strings already holding JSON into the output
 * as raw JSON instead of quoted strings. RawJsonConverter handles a single string, and
 * RawArrayJsonConverter handles a list of them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SyreRia.util
{
    public class RawJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
           // The string is written unchanged, so it must already be valid JSON: a value of {"a":1}
           // appears as an object, not as a quoted string.
           writer.WriteRawValue(value.ToString());
        }
        
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
        
        public override  bool CanConvert(Type objectType)
        {
            return typeof(string).IsAssignableFrom(objectType);
        }
        
        public override bool CanRead
        {
            // Returning false keeps the serializer from calling ReadJson during deserialization.
            get { return false; }
        }
    }
    
    
    
    public class RawArrayJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            List<string> values = (value as List<string>);
            // An empty list is written as JSON null rather than as an empty array.
            if (values.Count == 0)
            {
                writer.WriteRawValue("null");
                return;
            }
            
            writer.WriteStartArray();
            
            foreach(var v in values)
                writer.WriteRawValue(v.ToString());
            
            writer.WriteEndArray();
        }
        
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
        
        public override  bool CanConvert(Type objectType)
        {
            return typeof(List<string>).IsAssignableFrom(objectType);
        }
        
        public override bool CanRead
        {
            get { return false; }
        }
    }
}
