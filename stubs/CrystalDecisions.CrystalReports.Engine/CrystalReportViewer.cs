// Stand-in for Crystal Reports' web viewer (CrystalDecisions.Web.CrystalReportViewer), which can't be had here; a
// report renderer is not rebuilt. Bound to a report document, it renders the document's data tables that hold
// rows as plain HTML tables (the table's name as caption, a header row of column names, then the rows).
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Web
{
    public class CrystalReportViewer : WebControl
    {
        public CrystalReportViewer() : base(HtmlTextWriterTag.Div)
        {
        }

        /// <summary>The report document to show.</summary>
        public object ReportSource { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            ReportDocument report = ReportSource as ReportDocument;
            if (report == null)
                return;
            foreach (KeyValuePair<string, CrystalDecisions.CrystalReports.Engine.Table> t in report.Database.Tables.All)
            {
                DataTable data = t.Value.Data;
                if (data == null || data.Rows.Count == 0)
                    continue;
                writer.Write("<table border=\"1\" class=\"" + HttpUtility.HtmlAttributeEncode(t.Key) + "\"><caption>" + HttpUtility.HtmlEncode(t.Key) + "</caption><tr>");
                foreach (DataColumn c in data.Columns)
                    writer.Write("<th>" + HttpUtility.HtmlEncode(c.ColumnName) + "</th>");
                writer.Write("</tr>");
                foreach (DataRow row in data.Rows)
                {
                    writer.Write("<tr>");
                    foreach (object value in row.ItemArray)
                        writer.Write("<td>" + HttpUtility.HtmlEncode(Convert.ToString(value)) + "</td>");
                    writer.Write("</tr>");
                }
                writer.Write("</table>");
            }
        }
    }
}
