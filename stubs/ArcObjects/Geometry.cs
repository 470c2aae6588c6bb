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

    public class Polyline : PointCollection
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPolyline; } }
    }

    public interface IPolygon : IGeometry
    {
        void Close();
    }

    public class Polygon : PointCollection, IPolygon
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPolygon; } }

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
