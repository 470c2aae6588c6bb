// Stand-in for ArcMap's ArcObjects (ESRI.ArcGIS.Geometry): geometries that hold their points in memory.
// The stand-in's maps hold WGS84 coordinates, so projecting to WGS84 keeps them.
using System.Collections.Generic;

namespace ESRI.ArcGIS.Geometry
{
    public enum esriGeometryType
    {
        esriGeometryPoint = 1,
        esriGeometryMultipoint = 2,
        esriGeometryPolyline = 3,
        esriGeometryPolygon = 4,
        esriGeometryPath = 6,
        esriGeometryRing = 11,
    }

    public interface IGeometry
    {
        esriGeometryType GeometryType { get; }
    }

    public interface IPoint : IGeometry
    {
        double X { get; }

        double Y { get; }
    }

    public class Point : IPoint
    {
        public double X { get; set; }

        public double Y { get; set; }

        public esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPoint; } }
    }

    public interface IPointCollection
    {
        int PointCount { get; }

        IPoint get_Point(int index);
    }

    public abstract class PointCollection : IGeometry, IPointCollection
    {
        protected readonly List<IPoint> points = new List<IPoint>();

        public abstract esriGeometryType GeometryType { get; }

        public int PointCount { get { return points.Count; } }

        public IPoint get_Point(int index) { return points[index]; }

        public void AddPoint(IPoint point) { points.Add(point); }
    }

    public class Multipoint : PointCollection
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryMultipoint; } }
    }

    public interface IGeometryCollection
    {
        int GeometryCount { get; }

        IGeometry get_Geometry(int index);

        void AddGeometry(IGeometry part);
    }

    // a polyline's paths or a polygon's rings; as a point collection it holds the points of all its parts
    public abstract class Polycurve : PointCollection, IGeometryCollection
    {
        private readonly List<IGeometry> parts = new List<IGeometry>();

        public int GeometryCount { get { return parts.Count; } }

        public IGeometry get_Geometry(int index) { return parts[index]; }

        public void AddGeometry(IGeometry part)
        {
            parts.Add(part);
            var partPoints = (IPointCollection)part;
            for (int i = 0; i < partPoints.PointCount; i++)
                AddPoint(partPoints.get_Point(i));
        }
    }

    public class Path : PointCollection
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPath; } }
    }

    public interface IRing : IGeometry
    {
        bool IsExterior { get; }
    }

    // ArcObjects tells an exterior ring by its orientation; here whoever makes the ring says it
    public class Ring : PointCollection, IRing
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryRing; } }

        public bool IsExterior { get; set; }
    }

    public class Polyline : Polycurve
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPolyline; } }
    }

    public interface IPolygon : IGeometry
    {
        void Close();
    }

    public class Polygon : Polycurve, IPolygon
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPolygon; } }

        /// <summary>
        /// Only the combined point list gets a closing copy of the first point, and only if that
        /// point differs from the last; the rings stay as they are, whereas ArcObjects closes every
        /// ring.
        /// </summary>
        public void Close()
        {
            IPoint first = points[0], last = points[points.Count - 1];
            if (first.X != last.X || first.Y != last.Y)
                points.Add(new Point { X = first.X, Y = first.Y });
        }
    }

    public interface ISpatialReference
    {
        int FactoryCode { get; }
    }

    public class SpatialReferenceEnvironmentClass
    {
        /// <summary>
        /// Any code is accepted and only the code is kept, whereas ArcObjects builds the full
        /// coordinate system and rejects a code it does not know.
        /// </summary>
        public ISpatialReference CreateSpatialReference(int factoryCode)
        {
            return new SpatialReference { FactoryCode = factoryCode };
        }

        private class SpatialReference : ISpatialReference
        {
            public int FactoryCode { get; set; }
        }
    }

    public interface IEnvelope
    {
        double XMin { get; }

        double YMin { get; }

        double XMax { get; }

        double YMax { get; }

        void Project(ISpatialReference spatialReference);
    }

    public class Envelope : IEnvelope
    {
        public double XMin { get; set; }

        public double YMin { get; set; }

        public double XMax { get; set; }

        public double YMax { get; set; }

        public ISpatialReference SpatialReference { get; private set; }

        public void Project(ISpatialReference spatialReference)
        {
            SpatialReference = spatialReference;
        }
    }
}
