// Stand-in for Crystal Reports' report document (CrystalDecisions.CrystalReports.Engine.ReportDocument), which
// can't be had here; a report renderer is not rebuilt and no .rpt layout is read. Load, SetParameterValue, Close and
// Dispose do nothing (parameter values have no use without a layout, and no engine resources are held), the data
// tables the page hands over are kept, and an export writes those tables' rows in the plainest form of the asked
// format (a PDF of text lines).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using CrystalDecisions.Shared;

namespace CrystalDecisions.Shared
{
    public enum ExportFormatType
    {
        PortableDocFormat
    }
}

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument
    {
        private readonly Database database = new Database();

        public Database Database { get { return database; } }

        /// <summary>Does nothing: no layout is read.</summary>
        public void Load(string fileName)
        {
        }

        /// <summary>Does nothing: the layout's parameters have no use without a layout.</summary>
        public void SetParameterValue(string name, object value)
        {
        }

        /// <summary>Does nothing: no report engine resources are held.</summary>
        public void Close()
        {
        }

        /// <summary>Does nothing: no report engine resources are held.</summary>
        public void Dispose()
        {
        }

        /// <summary>Writes the report to the response as a download (a PDF: one line a row, columns separated by " | ").</summary>
        public void ExportToHttpResponse(ExportFormatType format, HttpResponse response, bool asAttachment, string attachmentName)
        {
            byte[] pdf = Pdf(Lines());
            response.Clear();
            response.ContentType = "application/pdf";
            response.AddHeader("Content-Disposition", (asAttachment ? "attachment" : "inline") + "; filename=" + attachmentName + ".pdf");
            response.BinaryWrite(pdf);
            response.End();
        }

        /// <summary>Each table with rows: its name, its column names, then its rows.</summary>
        private List<string> Lines()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, Table> t in database.Tables.All)
            {
                DataTable data = t.Value.Data;
                if (data == null || data.Rows.Count == 0)
                    continue;
                lines.Add(t.Key);
                List<string> cells = new List<string>();
                foreach (DataColumn c in data.Columns)
                    cells.Add(c.ColumnName);
                lines.Add(string.Join(" | ", cells));
                foreach (DataRow row in data.Rows)
                    lines.Add(string.Join(" | ", Array.ConvertAll(row.ItemArray, Convert.ToString)));
                lines.Add("");
            }
            return lines;
        }

        /// <summary>A PDF whose pages hold the lines in 8-point Courier, 70 lines a page.</summary>
        private static byte[] Pdf(List<string> lines)
        {
            const int perPage = 70;
            int pages = Math.Max(1, (lines.Count + perPage - 1) / perPage);
            List<string> objects = new List<string>();
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            StringBuilder kids = new StringBuilder();
            for (int p = 0; p < pages; p++)
                kids.Append(4 + 2 * p).Append(" 0 R ");
            objects.Add("<< /Type /Pages /Kids [" + kids + "] /Count " + pages + " >>");
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Courier >>");
            for (int p = 0; p < pages; p++)
            {
                StringBuilder text = new StringBuilder("BT /F1 8 Tf 10 TL 20 820 Td\n");
                for (int i = p * perPage; i < Math.Min(lines.Count, (p + 1) * perPage); i++)
                    text.Append('(').Append(Escape(lines[i])).Append(") Tj T*\n");
                text.Append("ET");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * p) + " 0 R >>");
                objects.Add("<< /Length " + text.Length + " >>\nstream\n" + text + "\nendstream");
            }
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        /// <summary>Keeps printable ASCII (others become '?') and escapes what a PDF string needs escaped.</summary>
        private static string Escape(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s)
            {
                if (c == '(' || c == ')' || c == '\\')
                    sb.Append('\\');
                sb.Append(c >= ' ' && c < 127 ? c : '?');
            }
            return sb.ToString();
        }
    }

    /// <summary>The report's data: its tables by name.</summary>
    public class Database
    {
        private readonly Tables tables = new Tables();

        public Tables Tables { get { return tables; } }
    }

    public class Tables
    {
        private readonly List<KeyValuePair<string, Table>> all = new List<KeyValuePair<string, Table>>();

        /// <summary>The tables in the order the page first named them.</summary>
        public IEnumerable<KeyValuePair<string, Table>> All { get { return all; } }

        /// <summary>The table of that name (a layout's tables are known by name; here one is kept for each name used).</summary>
        public Table this[string name]
        {
            get
            {
                foreach (KeyValuePair<string, Table> t in all)
                    if (t.Key == name)
                        return t.Value;
                Table table = new Table();
                all.Add(new KeyValuePair<string, Table>(name, table));
                return table;
            }
        }
    }

    public class Table
    {
        /// <summary>The rows given to the table.</summary>
        public DataTable Data { get; private set; }

        public void SetDataSource(DataTable data)
        {
            Data = data;
        }
    }
}
