// Stand-in for the DevExpress WPF charts (DevExpress.Wpf.Charts), with the members that
// pellaVo.WPF's gsEditChart uses. The chart is a renderer: this ChartControl holds its
// diagram, series, labels, axes and legend as they are given, and draws none of them.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Wpf.Charts
{
    /// <summary>
    /// Each of these enums holds only the values the program sets, while the DevExpress ones have
    /// more, such as Numerical and DateTime for ScaleType, so their numeric values differ too.
    /// </summary>
    public enum HorizontalPosition { RightOutside }
    public enum ResolveOverlappingMode { Default }
    public enum LabelRenderMode { Rectangle }
    public enum PointView { Argument, ArgumentAndValues }
    public enum NumericFormat { Currency, Percent }
    public enum ScaleType { Qualitative }

    public class ChartControl : Control
    {
        public Legend Legend { get; set; }
        public Diagram Diagram { get; set; }
    }

    public class Legend
    {
        public HorizontalPosition HorizontalPosition { get; set; }
        public Visibility Visibility { get; set; }
    }

    public class Diagram
    {
        public Diagram() { Series = new List<Series>(); }
        public List<Series> Series { get; private set; }
    }

    public class XYDiagram2D : Diagram
    {
        public int LabelsResolveOverlappingMinIndent { get; set; }
        public AxisX2D AxisX { get; set; }
        public AxisY2D AxisY { get; set; }
    }

    public class XYDiagram3D : Diagram
    {
        public AxisX3D AxisX { get; set; }
        public AxisY3D AxisY { get; set; }
    }

    public class SimpleDiagram2D : Diagram { }
    public class SimpleDiagram3D : Diagram { }

    public class Axis
    {
        public AxisTitle Title { get; set; }
    }
    public class AxisX2D : Axis { }
    public class AxisY2D : Axis { }
    public class AxisX3D : Axis { }
    public class AxisY3D : Axis { }

    public class AxisTitle
    {
        public string Text { get; set; }
    }

    public class SeriesLabel
    {
        public ResolveOverlappingMode ResolveOverlappingMode { get; set; }
        public LabelRenderMode RenderMode { get; set; }
        public bool Visible { get; set; }
    }

    public class NumericOptions
    {
        public NumericFormat Format { get; set; }
    }

    public class PointOptions
    {
        public PointView PointView { get; set; }
        public NumericOptions ValueNumericOptions { get; set; }
    }

    public class Series
    {
        public SeriesLabel Label { get; set; }
        public string DisplayName { get; set; }
        public PointOptions LegendPointOptions { get; set; }
        public PointOptions PointOptions { get; set; }
        public string ValueDataMember { get; set; }
        public string ArgumentDataMember { get; set; }
        public object DataSource { get; set; }
    }

    public class RingMarker2DModel { }

    public class AreaSeries2D : Series
    {
        public double Transparency { get; set; }
        public int MarkerSize { get; set; }
        public bool MarkerVisible { get; set; }
        public RingMarker2DModel MarkerModel { get; set; }
    }

    public class LineSeries2D : Series { }
    public class BarSideBySideSeries2D : Series { }
    public class BarSeries3D : Series { }
    public class AreaSeries3D : Series { }

    public class PieSeries : Series
    {
        public ScaleType ArgumentScaleType { get; set; }
        public double HoleRadiusPercent { get; set; }
    }
    public class PieSeries2D : PieSeries { }
    public class PieSeries3D : PieSeries { }
}
