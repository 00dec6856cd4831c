/*
 * Data holder for one chart series: its kind, its name, the fields for labels and values, and the
 * source object.
 */
namespace pellaVo.WPF
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using pellaVo.Persistence;

    public class gsEditChartSeries
    {
        public gsEditChart.SeriesChartKindEnum SeriesChartKind;
        public string Name;
        public gsField DisplayName;
        public gsField ValueName;
        public Object DataSource;
    }
}
