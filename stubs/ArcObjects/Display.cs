// Stand-in for ArcMap's ArcObjects (ESRI.ArcGIS.Display): symbols and an RGB colour that hold their values.
namespace ESRI.ArcGIS.Display
{
    public interface IColor
    {
        /// <summary>The colour as an OLE colour, 0x00BBGGRR.</summary>
        int RGB { get; }
    }

    /// <summary>
    /// Holds only the packed value; ArcObjects' RgbColor also exposes Red, Green and Blue parts.
    /// </summary>
    public class RgbColor : IColor
    {
        public int RGB { get; set; }
    }

    public interface ISymbol
    {
    }

    public interface ILineSymbol : ISymbol
    {
        IColor Color { get; }

        double Width { get; }
    }

    public interface IFillSymbol : ISymbol
    {
        IColor Color { get; }

        ILineSymbol Outline { get; }
    }

    public interface IMarkerSymbol : ISymbol
    {
        IColor Color { get; }

        double Size { get; }
    }

    public class SimpleLineSymbol : ILineSymbol
    {
        public IColor Color { get; set; }

        public double Width { get; set; }
    }

    public class SimpleFillSymbol : IFillSymbol
    {
        public IColor Color { get; set; }

        public ILineSymbol Outline { get; set; }
    }

    public class SimpleMarkerSymbol : IMarkerSymbol
    {
        public IColor Color { get; set; }

        public double Size { get; set; }
    }
}
