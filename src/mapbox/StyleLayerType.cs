/*
 * Four style layer kinds, named in lower case as written.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyreRia.mapbox
{
    public enum StyleLayerType
    {
        fill,
        symbol,
        line,
        circle,
    }
}
