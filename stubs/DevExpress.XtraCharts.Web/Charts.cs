// Stand-in for DevExpress's chart types (DevExpress.XtraCharts), which can't be had here: the series, points,
// pie views and draw options that the dashboard's chart handlers use, with only the members they call.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.XtraCharts
{
    public enum ViewType { Pie, Pie3D }
    public enum FillMode { Solid }
    public enum FillMode3D { Solid, Gradient }
    public enum PieSeriesLabelPosition { Inside }

    /// <summary>A point of a series: its argument (the slice's name) and its values.</summary>
    public class SeriesPoint
    {
        public SeriesPoint(object argument, params double[] values)
        {
            Argument = argument;
            Values = values;
        }

        public object Argument { get; private set; }
        public double[] Values { get; private set; }
    }

    public class SeriesLabel
    {
        public PieSeriesLabelPosition Position { get; set; }
    }

    /// <summary>The points of a pie that are drawn pulled out of it.</summary>
    public class ExplodedSeriesPointCollection : List<SeriesPoint>
    {
        /// <summary>Explodes the point, or puts it back when it is exploded.</summary>
        public void ToggleExplodedState(SeriesPoint point)
        {
            if (!Remove(point))
                Add(point);
        }
    }

    public class PieSeriesViewBase
    {
        private readonly ExplodedSeriesPointCollection explodedPoints = new ExplodedSeriesPointCollection();
        public ExplodedSeriesPointCollection ExplodedPoints { get { return explodedPoints; } }
    }

    /// <summary>A named series of points, drawn as a 2D or a 3D pie.</summary>
    public class Series
    {
        private readonly List<SeriesPoint> points = new List<SeriesPoint>();
        private readonly SeriesLabel label = new SeriesLabel();

        public Series(string name, ViewType viewType)
        {
            Name = name;
            ViewType = viewType;
            View = new PieSeriesViewBase();
        }

        public string Name { get; private set; }
        public ViewType ViewType { get; private set; }
        public PieSeriesViewBase View { get; private set; }
        public List<SeriesPoint> Points { get { return points; } }
        public SeriesLabel Label { get { return label; } }
    }

    public class DrawOptions
    {
        public Color Color { get; set; }
    }

    public class GradientFillOptionsBase
    {
    }

    public class FillStyle2D
    {
        private readonly GradientFillOptionsBase options = new GradientFillOptionsBase();
        public FillMode FillMode { get; set; }
        public GradientFillOptionsBase Options { get { return options; } }
    }

    public class FillStyle3D
    {
        public FillMode3D FillMode { get; set; }
    }

    public class PieDrawOptions : DrawOptions
    {
        private readonly FillStyle2D fillStyle = new FillStyle2D();
        public FillStyle2D FillStyle { get { return fillStyle; } }
    }

    public class Pie3DDrawOptions : DrawOptions
    {
        private readonly FillStyle3D fillStyle = new FillStyle3D();
        public FillStyle3D FillStyle { get { return fillStyle; } }
    }

    /// <summary>What the page may change before a point is drawn: its colour and its legend's colour.</summary>
    public class CustomDrawSeriesPointEventArgs : EventArgs
    {
        public CustomDrawSeriesPointEventArgs(Series series, SeriesPoint point, DrawOptions seriesDrawOptions, DrawOptions legendDrawOptions)
        {
            Series = series;
            SeriesPoint = point;
            SeriesDrawOptions = seriesDrawOptions;
            LegendDrawOptions = legendDrawOptions;
        }

        public Series Series { get; private set; }
        public SeriesPoint SeriesPoint { get; private set; }
        public DrawOptions SeriesDrawOptions { get; private set; }
        public DrawOptions LegendDrawOptions { get; private set; }
    }

    public delegate void CustomDrawSeriesPointEventHandler(object sender, CustomDrawSeriesPointEventArgs e);

    /// <summary>The object the user selected (a series) and the point of it (AdditionalObject).</summary>
    public class HotTrackEventArgs : EventArgs
    {
        public HotTrackEventArgs(object obj, object additionalObject)
        {
            Object = obj;
            AdditionalObject = additionalObject;
        }

        public object Object { get; private set; }
        public object AdditionalObject { get; private set; }
        public bool Cancel { get; set; }
    }

    public delegate void HotTrackEventHandler(object sender, HotTrackEventArgs e);
}
