using System.Data;

/// <summary>
/// The header a report layout prints above its rows.
/// </summary>
public class HeaderInformation
{
    /// <summary>An empty header table (Link, Hdr1, Hdr2, Address1, Address2, ReportName, FromDate, ToDate) for the
    /// caller to fill with one row.</summary>
    public DataTable CreateHeader()
    {
        DataTable header = new DataTable("Header");
        foreach (string column in new[] { "Link", "Hdr1", "Hdr2", "Address1", "Address2", "ReportName", "FromDate", "ToDate" })
            header.Columns.Add(column);
        return header;
    }
}
