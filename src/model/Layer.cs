/*
 * Data holder for one layer handed on from ArcMap: file path, name, type, description, feature
 * count and an optional style held as serialized JSON text.
 */
namespace SyreRia.model
    
{
    public class Layer
    {
        private string filePath;
        private string name;
        private string type;
        private string description;
        private int featureCount;
        private string style;

        /// <summary>
        /// New layers default to a vector type and a fixed description. RasterLayerConverter
        /// overrides Type, and the feature converter fills in path, name and count.
        /// </summary>
        public Layer()
        {
            Type = "Vector";
            Description = "Imported from ArcMap desktop";
        }

        public string FilePath
        {
            get => filePath;
            set => filePath = value;
        }

        public string Name
        {
            get => name;
            set => name = value;
        }

        public string Type
        {
            get => type;
            set => type = value;
        }

        public string Description
        {
            get => description;
            set => description = value;
        }

        public int FeatureCount
        {
            get => featureCount;
            set => featureCount = value;
        }

        public string Style
        {
            get => style;
            set => style = value;
        }
    }
}
