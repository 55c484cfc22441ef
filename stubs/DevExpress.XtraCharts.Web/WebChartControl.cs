// Stand-in for DevExpress's web chart control (DevExpress.XtraCharts.Web.WebChartControl), which can't be had
// here; a chart renderer is not rebuilt. It keeps the series points the page gives it (across postbacks, in view
// state), raises CustomDrawSeriesPoint for each point before rendering and ObjectSelected when a point is clicked,
// and renders the points as a plain list in the colours the page chose.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.XtraCharts.Web
{
    public class WebChartControl : WebControl, IPostBackEventHandler
    {
        private readonly List<Series> series = new List<Series>();
        private readonly Dictionary<SeriesPoint, DrawOptions> drawn = new Dictionary<SeriesPoint, DrawOptions>();

        public WebChartControl() : base(HtmlTextWriterTag.Div)
        {
        }

        public List<Series> Series { get { return series; } }

        public event CustomDrawSeriesPointEventHandler CustomDrawSeriesPoint;
        public event HotTrackEventHandler ObjectSelected;

        /// <summary>Lets the page colour each point before the chart is drawn.</summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            drawn.Clear();
            foreach (Series s in series)
            {
                foreach (SeriesPoint point in s.Points)
                {
                    DrawOptions options = s.ViewType == ViewType.Pie3D ? (DrawOptions)new Pie3DDrawOptions() : new PieDrawOptions();
                    if (CustomDrawSeriesPoint != null)
                        CustomDrawSeriesPoint(this, new CustomDrawSeriesPointEventArgs(s, point, options, new DrawOptions()));
                    drawn[point] = options;
                }
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            for (int i = 0; i < series.Count; i++)
            {
                PieSeriesViewBase view = series[i].View;
                writer.Write("<ul title=\"" + HttpUtility.HtmlAttributeEncode(series[i].Name) + "\">");
                for (int j = 0; j < series[i].Points.Count; j++)
                {
                    SeriesPoint point = series[i].Points[j];
                    DrawOptions options;
                    Color color = drawn.TryGetValue(point, out options) ? options.Color : Color.Empty;
                    writer.Write("<li" + (color.IsEmpty ? "" : " style=\"color:" + ColorTranslator.ToHtml(color) + "\"")
                        + (view.ExplodedPoints.Contains(point) ? " class=\"exploded\"" : "") + ">");
                    writer.Write("<a href=\"" + HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackClientHyperlink(this, i + ":" + j, true)) + "\">");
                    writer.Write(HttpUtility.HtmlEncode(Convert.ToString(point.Argument)) + "</a>: "
                        + string.Join(", ", Array.ConvertAll(point.Values, v => v.ToString(CultureInfo.InvariantCulture))) + "</li>");
                }
                writer.Write("</ul>");
            }
        }

        /// <summary>A click on a point: the page is told which series and point were selected.</summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            Page.ClientScript.ValidateEvent(UniqueID, eventArgument);
            string[] parts = eventArgument.Split(':');
            int i = int.Parse(parts[0], CultureInfo.InvariantCulture);
            int j = int.Parse(parts[1], CultureInfo.InvariantCulture);
            if (ObjectSelected != null && i < series.Count && j < series[i].Points.Count)
                ObjectSelected(this, new HotTrackEventArgs(series[i], series[i].Points[j]));
        }

        /// <summary>Keeps each series (name, view, points and which of them are exploded) for the next postback.</summary>
        protected override object SaveViewState()
        {
            List<object> state = new List<object>();
            foreach (Series s in series)
            {
                PieSeriesViewBase view = s.View;
                List<object> points = new List<object>();
                foreach (SeriesPoint point in s.Points)
                    points.Add(new object[] { Convert.ToString(point.Argument), point.Values, view.ExplodedPoints.Contains(point) });
                state.Add(new object[] { s.Name, (int)s.ViewType, points.ToArray() });
            }
            return new Pair(base.SaveViewState(), state.ToArray());
        }

        protected override void LoadViewState(object savedState)
        {
            Pair pair = (Pair)savedState;
            base.LoadViewState(pair.First);
            series.Clear();
            foreach (object[] saved in (object[])pair.Second)
            {
                Series s = new Series((string)saved[0], (ViewType)(int)saved[1]);
                foreach (object[] p in (object[])saved[2])
                {
                    SeriesPoint point = new SeriesPoint(p[0], (double[])p[1]);
                    s.Points.Add(point);
                    if ((bool)p[2])
                        s.View.ExplodedPoints.Add(point);
                }
                series.Add(s);
            }
        }
    }
}
