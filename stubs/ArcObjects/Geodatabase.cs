// Stand-in for ArcMap's ArcObjects (ESRI.ArcGIS.Geodatabase): a feature class that holds its fields and
// features in memory, its dataset name and its workspace.
using System.Collections.Generic;

namespace ESRI.ArcGIS.Geodatabase
{
    /// <summary>
    /// Keeps one feature class's fields and features in memory; its cursor returns them in list
    /// order, then null.
    /// </summary>
    public interface IWorkspace
    {
        string PathName { get; }
    }

    public class Workspace : IWorkspace
    {
        public string PathName { get; set; }
    }

    public interface IDataset
    {
        string Name { get; }

        IWorkspace Workspace { get; }
    }

    public interface IField
    {
        string Name { get; }
    }

    public class Field : IField
    {
        public string Name { get; set; }
    }

    public interface IFields
    {
        int FieldCount { get; }

        IField get_Field(int index);
    }

    public interface IFeature
    {
        object get_Value(int index);
    }

    public class Feature : IFeature
    {
        public Feature(params object[] values) { Values = values; }

        public object[] Values { get; }

        public object get_Value(int index) { return Values[index]; }
    }

    public interface IFeatureCursor
    {
        IFeature NextFeature();
    }

    public interface IQueryFilter
    {
    }

    public class QueryFilter : IQueryFilter
    {
    }

    public interface IFeatureClass
    {
        IFields Fields { get; }

        string ShapeFieldName { get; }

        string OIDFieldName { get; }

        IFeatureCursor Search(IQueryFilter filter, bool recycling);
    }

    public class FeatureClass : IFeatureClass, IDataset, IFields
    {
        public FeatureClass(params string[] fieldNames)
        {
            foreach (string name in fieldNames)
                FieldList.Add(new Field { Name = name });
        }

        public List<IField> FieldList { get; } = new List<IField>();

        public List<IFeature> Features { get; } = new List<IFeature>();

        public string Name { get; set; }

        public IWorkspace Workspace { get; set; }

        public IFields Fields { get { return this; } }

        public int FieldCount { get { return FieldList.Count; } }

        public IField get_Field(int index) { return FieldList[index]; }

        public string ShapeFieldName { get; set; } = "Shape";

        public string OIDFieldName { get; set; } = "OBJECTID";

        /// <summary>
        /// Filter and recycling are ignored, so every feature comes back as its own object, unlike
        /// ArcObjects, which applies the filter and, when recycling, reuses one feature object.
        /// </summary>
        public IFeatureCursor Search(IQueryFilter filter, bool recycling)
        {
            return new FeatureCursor(Features.GetEnumerator());
        }

        private class FeatureCursor : IFeatureCursor
        {
            private IEnumerator<IFeature> features;

            public FeatureCursor(IEnumerator<IFeature> features) { this.features = features; }

            public IFeature NextFeature() { return features.MoveNext() ? features.Current : null; }
        }
    }
}
