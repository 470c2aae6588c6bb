/*
 * Holds an import job's id, layer id and status, any of which may be null.
 */
namespace SyreRia.model
{
    public class ImportJob
    {
        public long? id { get; set; }

        public int? layerId { get; set; }

        public string status { get; set; }

    }
}
