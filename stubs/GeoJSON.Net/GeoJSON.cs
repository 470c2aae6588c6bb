// A small replacement for the GeoJSON.Net package, which is not served here: the geometries and the feature
// that the add-in writes, serialized by Newtonsoft as GeoJSON (RFC 7946), a position as [longitude, latitude].
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace GeoJSON.Net
{
    public abstract class GeoJSONObject
    {
        [JsonProperty("type", Order = -2)]
        public string Type { get { return GetType().Name; } }
    }
}

namespace GeoJSON.Net.Geometry
{
    public interface IPosition
    {
        double Latitude { get; }

        double Longitude { get; }
    }

    [JsonConverter(typeof(PositionConverter))]
    public class Position : IPosition
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public override bool Equals(object obj)
        {
            return obj is Position other && other.Latitude == Latitude && other.Longitude == Longitude;
        }

        public override int GetHashCode()
        {
            return Latitude.GetHashCode() ^ Longitude.GetHashCode();
        }
    }

    internal class PositionConverter : JsonConverter<Position>
    {
        public override void WriteJson(JsonWriter writer, Position value, JsonSerializer serializer)
        {
            writer.WriteStartArray();
            writer.WriteValue(value.Longitude);
            writer.WriteValue(value.Latitude);
            writer.WriteEndArray();
        }

        /// <summary>
        /// Reading a position from JSON always throws in this stub, while GeoJSON.Net reads a
        /// [longitude, latitude] array back into a Position.
        /// </summary>
        public override Position ReadJson(JsonReader reader, Type objectType, Position existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }

    public interface IGeometryObject
    {
    }

    public class Point : GeoJSONObject, IGeometryObject
    {
        public Point(IPosition coordinates) { Coordinates = coordinates; }

        [JsonProperty("coordinates")]
        public IPosition Coordinates { get; }
    }

    public class MultiPoint : GeoJSONObject, IGeometryObject
    {
        public MultiPoint(List<Point> points) { Coordinates = points.Select(p => p.Coordinates).ToList(); }

        [JsonProperty("coordinates")]
        public List<IPosition> Coordinates { get; }
    }

    public class LineString : GeoJSONObject, IGeometryObject
    {
        /// <summary>
        /// Any list is accepted here, while GeoJSON.Net's LineString throws when given fewer than
        /// two positions.
        /// </summary>
        public LineString(List<IPosition> coordinates) { Coordinates = coordinates; }

        [JsonProperty("coordinates")]
        public List<IPosition> Coordinates { get; }
    }

    public class Polygon : GeoJSONObject, IGeometryObject
    {
        /// <summary>
        /// Rings are accepted unchecked here, while GeoJSON.Net's Polygon throws unless every ring
        /// is a closed LineString of at least four positions.
        /// </summary>
        public Polygon(List<LineString> rings) { Coordinates = rings.Select(r => r.Coordinates).ToList(); }

        [JsonProperty("coordinates")]
        public List<List<IPosition>> Coordinates { get; }
    }

    public class MultiPolygon : GeoJSONObject, IGeometryObject
    {
        public MultiPolygon(List<Polygon> polygons) { Coordinates = polygons.Select(p => p.Coordinates).ToList(); }

        [JsonProperty("coordinates")]
        public List<List<List<IPosition>>> Coordinates { get; }
    }

    public class MultiLineString : GeoJSONObject, IGeometryObject
    {
        public MultiLineString(List<LineString> lines) { Coordinates = lines.Select(l => l.Coordinates).ToList(); }

        [JsonProperty("coordinates")]
        public List<List<IPosition>> Coordinates { get; }
    }
}

namespace GeoJSON.Net.Feature
{
    using GeoJSON.Net.Geometry;

    public class Feature : GeoJSONObject
    {
        public Feature(IGeometryObject geometry, Dictionary<string, object> properties, string id)
        {
            Geometry = geometry;
            Properties = properties;
            Id = id;
        }

        [JsonProperty("id")]
        public string Id { get; }

        [JsonProperty("geometry")]
        public IGeometryObject Geometry { get; }

        [JsonProperty("properties")]
        public Dictionary<string, object> Properties { get; }
    }
}
