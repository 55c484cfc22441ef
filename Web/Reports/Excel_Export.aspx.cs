using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BusinessAccessLayer;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System.Data.OleDb;
using System.Text;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using NPOI.SS.UserModel; 
using NPOI.XSSF.UserModel;

public partial class Reports_Excel_Export : Base.BasePage
{
    /// <summary>
    /// The DataSet to export arrives through the session key Export_ExcelData, and the report
    /// options arrive through the query string.
    /// </summary>
    GetReports rptEmp = new GetReports();
    /// <summary>
    /// ReportName keeps the raw query value. ExportToExcel's rptName starts equal to it but is
    /// later replaced by display titles, and the two are compared in different places.
    /// </summary>
    string ReportName = string.Empty;
    string frmDate = string.Empty;
    string toDate = string.Empty;

   
    /// <summary>
    /// rptoption picks the exported table (0 for the first, otherwise the second) and the Canteen
    /// layout. reportType only enters the package 161 Monthly Attendance caps.
    /// </summary>
    int rptoption;
    int reportType;

    /// <summary>
    /// Missing parameters keep their defaults: empty strings and 0. A non-numeric rptoption or
    /// reportType makes Convert.ToInt32 throw here, outside the try below.
    /// </summary>
    protected override void Page_Load(object sender, EventArgs e)
    {
        if (Request.QueryString["ReportName"] != null)
        {
            ReportName = Convert.ToString(Request.QueryString["ReportName"]);
        }
        if (Request.QueryString["FrmDate"] != null)
        {
            frmDate = Convert.ToString(Request.QueryString["FrmDate"]);
        }
        if (Request.QueryString["toDate"] != null)
        {
            toDate = Convert.ToString(Request.QueryString["toDate"]);
        }
        if (Request.QueryString["rptoption"] != null)
        {
            rptoption = Convert.ToInt32(Request.QueryString["rptoption"]);
        }
        if (Request.QueryString["reportType"] != null)
        {
            reportType = Convert.ToInt32(Request.QueryString["reportType"]);
        }
        // The export runs only when a DataSet is waiting in the session; otherwise the page
        // renders normally.
        if (Session["Export_ExcelData"] != null)
        {
            // Cleared before the export, which ends the response.
            DataSet dsExport = (DataSet)Session["Export_ExcelData"];
            Session["Export_ExcelData"] = null;
            try
            {
                ExportToExcel(dsExport, ReportName, frmDate, toDate);
            }
            catch (Exception ex)
            {
                Message(ex.ToString());
            }
        }

    }

    #region ExportToXLS Method     

    /// <summary>
    /// This method is used to export data to Excel from a DataSet
    /// </summary>
    /// <param name="dsData">DataSet</param>
    /// <param name="rptName">Sheet Name</param>
    public void ExportToExcel(DataSet dsData, string rptName, string frmDate, string toDate)
    {
        // This runs first, on the raw report name, and edits dsData in place. The column group,
        // spans and headers below all see the trimmed set of columns.
        dsData = RemoveUnwantedFields(rptName, dsData);
        string style = "";

        #region Style Tags
        // The workbook is HTML that Excel reads. The x: namespace and the mso-* style properties
        // are Office extensions that browsers ignore.
        style = @"<HTML xmlns:x='urn:schemas-microsoft-com:office:excel'>";
        style += @"<HEAD><meta charset='utf-8'><style type=""text/css""> " +
            @" <!--table";
        style += @"  @page {mso-header-data:'&CMultiplication Table\000ADate\: &D\000APage &P';" +
        @"mso-page-orientation:landscape;}";
        style += "br{mso-data-placement:same-cell;}";
        // Classes xl65 to xl74 are referenced by name in the cells written below and in
        // GetCellStyleClass, so renaming one means changing both places.
        style += ".style0{color:#000000;font-size:11.0pt;font-weight:400;font-style:normal;" +
        "text-decoration:none;font-family:Calibri;mso-font-charset:134;" +
        "border:none;" +
        "mso-protection:locked visible;" +
        "mso-style-name:'Normal';" +
        "mso-style-id:0;}";
        style += "td{mso-style-parent:style0;padding-top:1px;" +
        "padding-right:1px;padding-left:1px;mso-ignore:padding;" +
        "color:#000000;font-size:11.0pt;font-weight:400;font-style:normal;" +
        "text-decoration:none;font-family:Calibri;" +
        "mso-font-charset:134;" +
        "border:none;" +
        "mso-protection:locked visible;}";
        style += ".xl65{" +
        "mso-style-parent:style0;" +
        "text-align:center;" +
        "white-space:normal;" +
        "font-size:14.0pt;" +
        "font-weight:700;" +
        "mso-generic-font-family:auto;" +
        "mso-font-charset:134;" +
        "border:.5pt solid windowtext;" +

        "}";
        style += ".xl66{ " +
        "mso - style - parent:style0; " +
        "text - align:center; " +
        "white - space:normal; " +
        "font - size:16.0pt; " +
        "mso - font - charset:134; " +
        "border: .5pt solid windowtext;" +
        "}";
        style += ".xl67" +
        "{mso-style-parent:style0;" +
        "text-align:center;" +
        "white-space:normal;" +
        "font-size:12.0pt;" +
        "font-weight:700;" +
        "mso-generic-font-family:auto;" +
        "mso-font-charset:134;" +
        "\tborder:.5pt solid windowtext;" +
        "}";
        style += ".xl68" +
        "{ " +
        "mso - style - parent:style0; " +
        "text - align:center; " +
        "white - space:normal; " +
        "mso - pattern:auto none; " +
        "background:#00B0F0;" +
        "color:#F2F2F2;" +
        "font-size:12.0pt;" +
        "font-weight:700;" +
        "mso-font-charset:134;" +
        "border:.5pt solid windowtext;" +
        "}";

        style += ".xl69" +
        "{"+
        "mso-style-parent:style0;"+
        " text - align:center;"+
        "white-space:normal;"+
        "mso-pattern:autonone;"+
        "background:#00B0F0;"+
        "color:#F2F2F2;"+
        "font-size:12.0pt;"+
        "font-weight:700;"+
        "mso-font-charset:134;"+
        "border:.5ptsolidwindowtext;" +
        "}";

        style += ".xl70" +
        "{"+
        "mso-style-parent:style0;"+
        "white-space:normal;"+
        "mso-font-charset:134;"+
        "border:.5pt solid windowtext;"+
        "text-align:left;" +
        "}";
        // xl71 applies a day-month-year format. Each C# "\\" emits one backslash, which escapes
        // the hyphen for Excel's format parser.
        style += ".xl71" + "{" +
        "mso-style-parent:style0;" +
       "mso-number-format:'dd\\-mm\\-yyyy';" +
        "white-space:normal;" +
        "mso-font-charset:134;" +
        "border:.5pt solid windowtext;" +
        "text-align:left;" +
        "}";
        style += ".xl72" + "{" +
        "mso-style-parent:style0;" +
        "white-space:normal;" +
        "mso-font-charset:134;" +
        "border:.5pt solid windowtext;" +
        "text-align:right;" +

        "}";
        // xl73 shows two decimals, so 7.5 appears as 7.50.
        style += ".xl73" +
        "{" +

        "mso-style-parent:style0;" +
        "mso-number-format:'0.00';" +
        "white-space:normal;" +
        "mso-font-charset:134;" +
        "border:.5pt solid windowtext;" +
         "text-align:right;" +
        "}";
        // xl74 shows hours and minutes; the colon is backslash-escaped the same way as the date
        // hyphens.
        style += ".xl74" +
        "{" +
        "mso-style-parent:style0;" +
        "mso-number-format:'hh\\:mm';" +
        "white-space:normal;" +
        "mso-font-charset:134;" +
        "border:.5pt solid windowtext;" +
        "text-align:center;" +
        "}";
        style += @"td{ " +
        "mso - style - parent:style0; " +
        "padding - top:1px; " +
        "padding - right:1px; " +
        "padding - left:1px; " +
        "mso - ignore:padding; " +
        "color:#000000;" +
        "font-size:11.0pt;" +
        "font-weight:400;" +
        "font-style:normal;" +
        "text-decoration:none;" +
        "font-family:Calibri;" +
        "mso-font-charset:134;" +
        "border:none;" +
        "mso-protection:locked visible;}";
        style += @"--></style>";
        // The conditional comment is read only by Office, which takes the worksheet name and print
        // options from it; browsers treat it as a comment.
        style += "<!--[if gte mso 9]><xml><x:ExcelWorkbook><x:ExcelWorksheets><x:ExcelWorksheet>";
        // The key is lower-cased with spaces removed, so both "8 Days Working" and "8DaysWorking"
        // reach the same branch; the second comparison accepts an alternate spelling. From here
        // rptName holds the display title, and the file name, title row, column span and row caps
        // all compare against it. RemoveUnwantedFields has already run with the raw name.
        string rptNameKey = rptName.ToLower().Replace(" ", "");

        if (rptNameKey.Contains("8daysworking") || rptNameKey == "8dayswokring")
        {
            rptName = "Continuous Working 8 Days";
        }

        if (rptNameKey.Contains("9daysworking") || rptNameKey == "9dayswokring")
        {
            rptName = "Continuous Working 9 Days";
        }
        if (rptNameKey.Contains("10daysworking") || rptNameKey == "10dayswokring")
        {
            rptName = "Continuous Working 10 Days";
        }
        if (rptNameKey.Contains("continuoswokring") || rptNameKey == "continuosworking")
        {
            rptName = "Continuous Working All Days";
        }
        if (rptNameKey.Contains("cl-blockeddateil") || rptNameKey == "cl-blockeddateil")
        {
            rptName = "CL Blocked Details- 240 Day";
        }
        // The title is HTML-encoded before it goes into the XML block, and the sheet name is the
        // title plus " Report".
        style = style + "<x:Name>" + HttpUtility.HtmlEncode(rptName) + " Report</x:Name><x:WorksheetOptions><x:Print><x:ValidPrinterInfo/>";
        style += "</x:Print></x:WorksheetOptions></x:ExcelWorksheet></x:ExcelWorksheets></x:ExcelWorkbook>";
        style += "</xml><![endif]--></HEAD><body>";
        #endregion


        DataTable dtExport;
        DataTable dt1 = new DataTable();
        // dt1 stays an empty table for every other report, so the flag checks that test
        // dt1.Rows.Count never fire for them.
        if (rptName == "OverTimeSanction" && dsData.Tables.Count > 1 && dsData.Tables[1] != null)
        {
            dt1 = dsData.Tables[1];
        }

        // rptoption 0 exports the first table and any other value exports the second, so a
        // non-zero option requires dsData to hold two tables. Canteen uses 1 for its summary
        // layout.
        if (rptoption == 0)
        {
            dtExport = dsData.Tables[0];
        }
        else
        {
            dtExport = dsData.Tables[1];
        }


        style += "<table border='1' cellspacing='0' cellpadding='0' style='border-collapse:collapse;table-layout:auto;'>";

        // Generate column group
        style += GenerateColGroup(dtExport, rptName, dt1);

        string filename = "";
        int colspan = GetColspanValue(rptName);
        if (rptName == "Canteen")
        {
            // For Canteen, an option other than 0 or 1 leaves the file name empty, giving just
            // ".xls", and keeps the span from GetColspanValue.
            switch (rptoption)
            {
                case 0:
                    filename = string.Format("Canteen - Occasion wise Detail Report-{0:d}", DateTime.Now).Replace("/", "-").Replace(" ", "");
                    colspan = 8;
                    break;

                case 1:
                    filename = string.Format("Canteen - Occasion wise Summary Report-{0:d}", DateTime.Now).Replace("/", "-").Replace(" ", "");
                    colspan = 6;
                    break;
            }
        }
        else
        {
            // rptName becomes part of the format string, so a brace in a title throws
            // FormatException. {0:d} is the current culture's short date; replacing "/" and
            // removing spaces keeps separators and gaps out of the name. Example: "Raw Data"
            // yields "RawDataReport-" followed by the date with "-" between its parts.
            filename = string.Format(rptName + "Report-{0:d}", DateTime.Now).Replace("/", "-").Replace(" ", "");
        }



        // The file name is not quoted in the header. That is why spaces were removed above and why
        // ToHeaderFileName strips characters that would end or split the header value.
        string attachment = "attachment; filename =" + ToHeaderFileName(filename) + ".xls";

        // ClearContent discards anything the page has buffered, so the file starts with the style
        // block. The attachment header and Excel content type make the browser save the HTML table
        // as an .xls file that Excel opens.
        Response.ClearContent();
        Response.AddHeader("content-disposition", attachment);
        Response.ContentType = "application/vnd.ms-excel";

        Response.Write(style);

        DataTable dtheader = new DataTable();
        // colspan should be +1 because sl.no is added indiviually in for loop (i=0) 
        if (colspan == 9)
        {
            colspan = dtExport.Columns.Count + 1;
        }
        // OverTimeSanction gets neither the organisation header nor the title row, so its table
        // starts with the column headers.
        if (rptName != "OverTimeSanction")
        {
            // The organisation row appears only when the session holds a non-zero parentLevelId
            // and getHeader returns at least one row; the text is the first cell of the first row.
            // A missing session value converts to 0, so the row is skipped.
            if (Convert.ToInt32(Session["parentLevelId"]) != 0)
            {
                dtheader = rptEmp.getHeader(Convert.ToInt32(Session["parentLevelId"]));
                if (dtheader.Rows.Count > 0)
                {
                    Response.Write("<tr height='28' style='height:21.00pt;'>");
                   Response.Write(


"<td width = '1060.47' height = '28' class='xl65' style='height:21.00pt;width:795.35pt;border-right:.5pt solid windowtext;border-bottom:.5pt solid windowtext;' colspan=" + colspan + ">" + Convert.ToString(dtheader.Rows[0][0]) + "</td>");
                    Response.Write("</tr>");
                }
            }
            Response.Write("<tr height='25' style='height:19.50pt;'>");

            // These renames must stay before the title switch and the row loop, because the title
            // text and the body caps compare against the spaced names such as "Early Exit".
            if (rptName == "OnDutyEntry")
            {
                rptName = "OnDuty Entry";
            }
            else if (rptName == "LateEntry")
            {
                rptName = "Late Entry";
            }
            else if (rptName == "EarlyExit")
            {
                rptName = "Early Exit";
            }
            else if (rptName == "ShiftNotAllocated")
            {
                rptName = "Shift Not Allocated";
            }
            switch (rptName)
            {
                case "Canteen":
                    if (rptoption == 0) //Detail Report
                    {
                        // x:str makes Excel keep the title as text. A Canteen option other than 0
                        // or 1 writes no title cell, leaving an empty row.
                        Response.Write(@"<td height='26' class='xl67' style='height: 19.50pt; border - right:.5pt solid windowtext; border - bottom:.5pt solid windowtext;' colspan=" + colspan + @" x:str>Canteen - Occasion wise Detail  Report From - " + HttpUtility.HtmlEncode(frmDate) + " To " + HttpUtility.HtmlEncode(toDate) + "</td>");
                    }
                    else if (rptoption == 1) //Summary Report
                    {
                        Response.Write(@"<td height='26' class='xl67' style='height: 19.50pt; border - right:.5pt solid windowtext; border - bottom:.5pt solid windowtext;' colspan=" + colspan + @" x:str>Canteen - Occasion wise Summary  Report From - " + HttpUtility.HtmlEncode(frmDate) + " To " + HttpUtility.HtmlEncode(toDate) + "</td>");
                    }
                    break;
                default:
                    Response.Write(@"<td height='26' class='xl67' style='height: 19.50pt; border - right:.5pt solid windowtext; border - bottom:.5pt solid windowtext;' colspan=" + colspan + @" x:str>" + HttpUtility.HtmlEncode(rptName) + " Report From - " + HttpUtility.HtmlEncode(frmDate) + " To " + HttpUtility.HtmlEncode(toDate) + "</td>");
                    break;
            }
            Response.Write("</tr>");
        }

        // mso-height-alt is in twentieths of a point: 15.75pt × 20 = 315.
        Response.Write("<tr height='21' style='height:15.75pt;mso-height-source:userset;mso-height-alt:315;'>");

        int i = 0;
        // The serial-number column comes before the data columns. It is the reason the spans and
        // the column group each add one.
        Response.Write(@"<td height='21' class='xl69' style='height: 15.75pt;' x:str>Sl.No.</td>");
        int slNo = 1;
        // i counts the columns accepted so far and is compared before it is incremented. For
        // example, i > 15 lets 16 columns through, which matches the body's j > 15 cap.
        foreach (DataColumn column in dtExport.Columns)
        {
            // These header skips key off ReportName, the raw query value. The body caps further
            // down key off rptName, which by then holds the display title.
            if ((ReportName == "Daily Wages Penalty Summary" || ReportName == "Daily Wages Penalty Detail") && (column.ColumnName.ToUpper() == "MONTHNO"))
            {
                continue;
            }
            if ((ReportName == "Worked Days") && (column.ColumnName.ToUpper() == "TOTAL DAYS WORKED1"))
            {
                continue;
            }
            // The package "161" condition here must stay in step with the body cap and with
            // ShouldSkipColumn, or headers, widths and cells stop lining up.
            if ((ReportName == "Monthly Attendance") && (reportType != 1) && (Convert.ToString(Session["packageID"]) == "161") && (i > 24))
            {
                continue;
            }
            if ((ReportName == "Labour - Monthly Attendance") && (i > 15))
            {
                continue;
            }
            // The OverTimeSanction header allows at most 31 columns, which matches the body's j >
            // 30 cap.
            if ((ReportName == "OverTimeSanction") && (i > 30))
            {
                continue;
            }
            i++;

            if (rptName == "OverTimeSanction")
            {
                if ((column.ColumnName.ToUpper() == "HRSOT") || (column.ColumnName.ToUpper() == "OFFOT") || (column.ColumnName.ToUpper() == "HOLOT"))
                {
                    switch (column.ColumnName.ToUpper())
                    {
                        case "HRSOT":
                            // These three captions come from the Text of the page controls of the
                            // same name, not from the column name.
                            Response.Write("<td class='xl68'>" + HRSOT.Text + "</td>");
                            break;
                        case "OFFOT":
                            Response.Write("<td class='xl68'>" + OFFOT.Text + "</td>");
                            break;
                        case "HOLOT":
                            Response.Write("<td class='xl68'>" + HOLOT.Text + "</td>");
                            break;
                    }
                    continue;
                }
            }
            if (rptName == "Canteen")
            {
                if ((column.ColumnName.ToUpper() == "PUNCHDATE") || (column.ColumnName.ToUpper() == "PUNCHTYPENAME") || (column.ColumnName.ToUpper() == "DEPTWISEPUNCHCOUNT") || (column.ColumnName.ToUpper() == "LEVEL NAME") || (column.ColumnName.ToUpper() == "LEVELNAME") || (column.ColumnName.ToUpper() == "SHIFT_SHORTNAME") || (column.ColumnName.ToUpper() == "EMPLOYEE_FIRSTNAME") || (column.ColumnName.ToUpper() == "CLK_PUNCHDATETIME") || (column.ColumnName.ToUpper() == "CLK_PUNCHTYPE") || (column.ColumnName.ToUpper() == "CLK_DATE") || (column.ColumnName.ToUpper() == "EMPLOYEE_CODE_ID") || (column.ColumnName.ToUpper() == "CONTRACTOR_NAME") || (column.ColumnName.ToUpper() == "DATE_240TH_COMPLETED"))
                {
                    switch (column.ColumnName.ToUpper())
                    {
                        case "EMPLOYEE_CODE_ID":
                            Response.Write("<td class='xl68'>Employee ID</td>");
                            break;
                        case "PUNCHDATE":
                            Response.Write("<td class='xl68'>Date</td>");
                            break;
                        case "PUNCHTYPENAME":
                            Response.Write("<td class='xl68'>Occasion Description</td>");
                            break;
                        case "DEPTWISEPUNCHCOUNT":
                            Response.Write("<td class='xl68'>No. of Employee(s)</td>");
                            break;
                        case "LEVEL NAME":
                        case "LEVELNAME":
                            Response.Write("<td class='xl68'>Department Name</td>");
                            break;
                        case "SHIFT_SHORTNAME":
                            Response.Write("<td class='xl68'>Shift</td>");
                            break;
                        case "EMPLOYEE_FIRSTNAME":
                            Response.Write("<td class='xl68'>Employee Name</td>");
                            break;
                        case "CLK_PUNCHDATETIME":
                            Response.Write("<td class='xl68'>Punch Time</td>");
                            break;
                        case "CLK_PUNCHTYPE":
                            Response.Write("<td class='xl68'>Occasion</td>");
                            break;
                        case "CLK_DATE":
                            Response.Write("<td class='xl68'>Date</td>");
                            break;
                    }
                    continue;
                }
            }

            if (rptName == "Monthly Attendance")
            {
                if (Convert.ToString(Session["packageID"]) != "" && Convert.ToString(Session["packageID"]) == "161")
                {
                    if ((column.ColumnName.ToUpper() == "INTIME1") || (column.ColumnName.ToUpper() == "OUTTIME1") || (column.ColumnName.ToUpper() == "INTIME2") || (column.ColumnName.ToUpper() == "OUTTIME2") || (column.ColumnName.ToUpper() == "INTIME3") || (column.ColumnName.ToUpper() == "OUTTIME3") || (column.ColumnName.ToUpper() == "INTIME4") || (column.ColumnName.ToUpper() == "OUTTIME4") || (column.ColumnName.ToUpper() == "INTIME5") || (column.ColumnName.ToUpper() == "OUTTIME5") || (column.ColumnName.ToUpper() == "ACUTALWORKEDHOURS"))
                    {
                        switch (column.ColumnName.ToUpper())
                        {
                            case "INTIME1":
                                Response.Write("<td class='xl68'>In Time 1</td>");
                                break;
                            case "OUTTIME1":
                                Response.Write("<td class='xl68'>Out Time 1</td>");
                                break;
                            case "INTIME2":
                                Response.Write("<td class='xl68'>In Time 2</td>");
                                break;
                            case "OUTTIME2":
                                Response.Write("<td class='xl68'>Out Time 2</td>");
                                break;
                            case "INTIME3":
                                Response.Write("<td class='xl68'>In Time 3</td>");
                                break;
                            case "OUTTIME3":
                                Response.Write("<td class='xl68'>Out Time 3</td>");
                                break;
                            case "INTIME4":
                                Response.Write("<td class='xl68'>In Time 4</td>");
                                break;
                            case "OUTTIME4":
                                Response.Write("<td class='xl68'>Out Time 4</td>");
                                break;
                            case "INTIME5":
                                Response.Write("<td class='xl68'>In Time 5</td>");
                                break;
                            case "OUTTIME5":
                                Response.Write("<td class='xl68'>Out Time 5</td>");
                                break;
                            case "ACUTALWORKEDHOURS":
                                Response.Write("<td class='xl68'>Acutal Worked Hours</td>");
                                break;

                        }
                        continue;
                    }
                }
            }
            if (rptName == "Over Time")
            {
                // For Over Time, the actual and modified OT columns get fixed captions instead of
                // the ones GenerateExcelHeaders would give.
                if ((column.ColumnName.ToUpper() == "ACTHOLOT") || (column.ColumnName.ToUpper() == "ACTOFFOT") || (column.ColumnName.ToUpper() == "ACTHRSOT") || (column.ColumnName.ToUpper() == "HRSOT") || (column.ColumnName.ToUpper() == "OFFOT") || (column.ColumnName.ToUpper() == "HOLOT"))
                {
                    switch (column.ColumnName.ToUpper())
                    {
                        case "HRSOT":
                            Response.Write("<td class='xl68'>Modified Week day OT</td>");
                            break;
                        case "OFFOT":
                            Response.Write("<td class='xl68'>Modified Week Off OT</td>");
                            break;
                        case "HOLOT":
                            Response.Write("<td class='xl68'>Modified Holiday OT</td>");
                            break;
                        case "ACTHRSOT":
                            Response.Write("<td class='xl68'>Week day OT</td>");
                            break;
                        case "ACTOFFOT":
                            Response.Write("<td class='xl68'>Weekly Off OT</td>");
                            break;
                        case "ACTHOLOT":
                            Response.Write("<td class='xl68'>Holiday OT</td>");
                            break;
                    }
                    continue;
                }
            }

            // Control the exported columns dynamically
            if (rptName == "OverTimeSanction")
            {
                // With no flag row, an OverTimeSanction column other than the three OT captions
                // above gets no header cell at all. The body likewise writes only the serial
                // number for such rows.
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    switch (column.ColumnName)
                    {
                        case "SPEC_NormOT1":
                        case "Modified_Spec_NormOTHrs1":

                            // The flags come by name from the first row of the second table. One
                            // flag governs both the actual and the modified column of a pair, so
                            // both appear or both vanish.
                            if (Convert.ToInt32(dt1.Rows[0]["isShownSpecialOT"]) == 0)
                            {
                                // continue skips this column in the foreach loop, so no header
                                // cell is written for it.
                                continue;
                            }
                            GenerateExcelHeaders(column);
                            break;

                        case "SPEC_NormOT2":
                        case "Modified_Spec_NormOTHrs2":

                            if (Convert.ToInt32(dt1.Rows[0]["NormalSPOT2"]) == 0)
                            {
                                continue;
                            }
                            GenerateExcelHeaders(column);
                            break;

                        case "SPEC_OffOT1":
                        case "Modified_Spec_OffOTHrs1":

                            if (Convert.ToInt32(dt1.Rows[0]["OffSPOT1"]) == 0)
                            {
                                continue;
                            }
                            GenerateExcelHeaders(column);
                            break;

                        case "SPEC_OffOT2":
                        case "Modified_Spec_OffOTHrs2":

                            if (Convert.ToInt32(dt1.Rows[0]["OffSPOT2"]) == 0)
                            {
                                continue;
                            }
                            GenerateExcelHeaders(column);
                            break;

                        case "SPEC_HOLOT1":
                        case "Modified_Spec_HolOTHrs1":

                            if (Convert.ToInt32(dt1.Rows[0]["HolidaySPOT1"]) == 0)
                            {
                                continue;
                            }
                            GenerateExcelHeaders(column);
                            break;

                        case "SPEC_HOLOT2":
                        case "Modified_Spec_HolOTHrs2":

                            if (Convert.ToInt32(dt1.Rows[0]["HolidaySPOT2"]) == 0)
                            {
                                continue;
                            }
                            GenerateExcelHeaders(column);
                            break;

                        case "Shift_Allow":
                        case "Modified_Shift_Allow":

                            if (Convert.ToInt32(dt1.Rows[0]["ShiftAllow"]) == 0)
                            {
                                continue;
                            }
                            GenerateExcelHeaders(column);
                            break;

                        case "Food_Allow":
                        case "Modified_Food_Allow":

                            if (Convert.ToInt32(dt1.Rows[0]["FoodAllow"]) == 0)
                            {
                                continue;
                            }
                            GenerateExcelHeaders(column);
                            break;

                        case "Meal_Allow":
                        case "Modified_Meal_Allow":

                            if (Convert.ToInt32(dt1.Rows[0]["MealAllow"]) == 0)
                            {
                                continue;
                            }
                            GenerateExcelHeaders(column);
                            break;

                        case "SH_Allow":
                        case "Modified_SH_Allow":

                            if (Convert.ToInt32(dt1.Rows[0]["SHAllow"]) == 0)
                            {
                                continue;
                            }
                            GenerateExcelHeaders(column);
                            break;

                        default:
                            GenerateExcelHeaders(column);
                            break;

                    }
                }
            }
            else
            {
                // All other reports take the caption from GenerateExcelHeaders, which falls back
                // to the raw column name.
                GenerateExcelHeaders(column);
            }
        }

        Response.Write(@"</tr>");

        

            // Subtotal state carried across rows; both strings empty means no employee has been
            // seen yet.
            string currentEmpId="";
            string nextEmpId="";

            // slNo rises by one per data row, whether or not any of the row's cells were skipped.
            foreach (DataRow row in dtExport.Rows)
            {
                Response.Write(@"<tr height='40' style='height:16.00pt;'>");
                for (int j = 0; j < dtExport.Columns.Count; j++)
                {
                    // The per-report caps work on the raw column index: break ends the row after
                    // index N, leaving N + 1 data cells plus the serial cell. Several match the
                    // title spans in GetColspanValue. Raw Data keeps indexes 0–6, so 7 cells + 1 =
                    // 8. General Monthly keeps 0–12, so 13 + 1 = 14. Changing a cap means changing
                    // the title span and the matching header cap with it.
                    if ((rptName == "Daily Wages Penalty Summary" || rptName == "Daily Wages Penalty Detail") && (j > 9))
                    {
                        break;
                    }
                    if ((rptName == "Labour - Monthly Attendance") && (j > 15))
                    {
                        break;
                    }
                    if ((rptName == "Early Entry") && (j > 9))
                    {
                        break;
                    }
                    if ((rptName == "Early Exit") && (j > 9))
                    {
                        break;
                    }
                    if ((rptName == "Worked Days") && (j > 5))
                    {
                        break;
                    }
                    if ((rptName == "Punctuality") && (j > 5))
                    {
                        break;
                    }

                    if ((rptName == "CL Blocked Details- 240 Day") && (j > 7))
                    {
                        break;
                    }
                    if ((rptName == "Continuous Working 8 Days") && (j > 7))
                    {
                        break;
                    }
                    if ((rptName == "Continuous Working 9 Days") && (j > 7))
                    {
                        break;
                    }
                    if ((rptName == "Continuous Working 10 Days") && (j > 7))
                    {
                        break;
                    }
                    if ((rptName == "Continuous Working All Days") && (j > 7))
                    {
                        break;
                    }
                    if ((rptName == "General Monthly") && (j > 12))
                    {
                        break;
                    }
                    if ((rptName == "Raw Data") && (j > 6))
                    {
                        break;
                    }
                    if ((rptName == "Monthly Attendance") && (reportType != 1) && (Convert.ToString(Session["packageID"]) == "161") && (j > 24))
                    {
                        break;
                    }
                    if ((rptName == "OverTimeSanction") && (j > 30))
                    {
                        break;
                    }
                    if (rptName == "OverTimeSanction")
                    {
                        // The serial number is written first, even when the flag row is missing.
                        if (j == 0)
                        {
                            Response.Write(@"<td height='20' class='xl70' style='height: 16.00pt;' x:num>" + slNo + "</td>");
                        }
                        if (dt1 != null && dt1.Rows.Count > 0)
                        {
                            // OverTimeSanction body cells are picked by position, not by name.
                            // Indexes 10 to 29 must hold the ten flag-controlled pairs in the same
                            // order the header switch lists them: the SPEC_NormOT1 pair at 10–11
                            // through the SH_Allow pair at 28–29. If the columns move, the wrong
                            // cells are hidden.
                            switch (j)
                            {
                                // Special OT and allowance columns
                                case 10:
                                case 11:
                                    // A body cell shows only when its flag is exactly 1, while the
                                    // header hides only when the flag is 0. Header and body
                                    // therefore line up only while every flag holds 0 or 1.
                                    if (Convert.ToInt32(dt1.Rows[0]["isShownSpecialOT"]) != 1)
                                    {
                                        // Inside a switch, continue moves on to the next column of
                                        // the for loop, so the cell is left out entirely rather
                                        // than written empty.
                                        continue;
                                    }
                                    Response.Write("<td class='xl70'>" + row[j].ToString() + "</td>");
                                    break;

                                case 12:
                                case 13:
                                    if (Convert.ToInt32(dt1.Rows[0]["NormalSPOT2"]) != 1)
                                    {
                                        continue;
                                    }
                                    Response.Write("<td class='xl70'>" + row[j].ToString() + "</td>");
                                    break;

                                case 14:
                                case 15:
                                    if (Convert.ToInt32(dt1.Rows[0]["OffSPOT1"]) != 1)
                                    {
                                        continue;
                                    }
                                    Response.Write("<td class='xl70'>" + row[j].ToString() + "</td>");
                                    break;

                                case 16:
                                case 17:
                                    if (Convert.ToInt32(dt1.Rows[0]["OffSPOT2"]) != 1)
                                    {
                                        continue;
                                    }
                                    Response.Write("<td class='xl70'>" + row[j].ToString() + "</td>");
                                    break;

                                case 18:
                                case 19:
                                    if (Convert.ToInt32(dt1.Rows[0]["HolidaySPOT1"]) != 1)
                                    {
                                        continue;
                                    }
                                    Response.Write("<td class='xl70'>" + row[j].ToString() + "</td>");
                                    break;

                                case 20:
                                case 21:
                                    if (Convert.ToInt32(dt1.Rows[0]["HolidaySPOT2"]) != 1)
                                    {
                                        continue;
                                    }
                                    Response.Write("<td class='xl70'>" + row[j].ToString() + "</td>");
                                    break;

                                case 22:
                                case 23:
                                    if (Convert.ToInt32(dt1.Rows[0]["ShiftAllow"]) != 1)
                                    {
                                        continue;
                                    }
                                    Response.Write("<td class='xl70'>" + row[j].ToString() + "</td>");
                                    break;

                                case 24:
                                case 25:
                                    if (Convert.ToInt32(dt1.Rows[0]["FoodAllow"]) != 1)
                                    {
                                        continue;
                                    }
                                    Response.Write("<td class='xl70'>" + row[j].ToString() + "</td>");
                                    break;

                                case 26:
                                case 27:
                                    if (Convert.ToInt32(dt1.Rows[0]["MealAllow"]) != 1)
                                    {
                                        continue;
                                    }
                                    Response.Write("<td class='xl70'>" + row[j].ToString() + "</td>");
                                    break;

                                case 28:
                                case 29:
                                    if (Convert.ToInt32(dt1.Rows[0]["SHAllow"]) != 1)
                                    {
                                        continue;
                                    }
                                    Response.Write("<td class='xl70'>" + row[j].ToString() + "</td>");
                                    break;

                                default:
                                    Response.Write("<td class='xl70'>" + row[j].ToString() + "</td>");
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // This is an exact, case-sensitive name match, unlike the upper-cased
                        // comparisons elsewhere. This column takes class xl71 directly instead of
                        // going through GetCellStyleClass.
                        if (dtExport.Columns[j].ColumnName == "EMployeeCategory")
                        {
                            Response.Write("<td class='xl71'>" + row[j].ToString() + "</td>");
                        }
                        else
                        {
                            if (dtExport.Columns[j].ColumnName == "EMPLOYEE_ID")
                            {
                                // currentEmpId is the employee whose rows are being written.
                                // nextEmpId is set only when a row carries a different id, which
                                // arms the subtotal check just below.
                                if (currentEmpId != "")
                                {
                                    if (currentEmpId != row[j].ToString())
                                    {
                                        nextEmpId = row[j].ToString();
                                    }
                                    else
                                    {
                                        currentEmpId = row[j].ToString();
                                    }
                                }
                                else
                                {
                                    currentEmpId = row[j].ToString();
                                }
                            }
                            // The subtotal is written when the employee id changes. The id is read
                            // at the EMPLOYEE_ID column, and on a change the previous employee's
                            // totals are written and their row closed before this row continues in
                            // a fresh <tr>. The layout lines up only when EMPLOYEE_ID is the first
                            // column: the totals then fill the row opened above, and the serial
                            // number goes into the new one.
                            if (IsSubTot_Rqurd.Text == "1"  && ((rptName == "Monthly Attendance")))
                            {
                                if (currentEmpId != "" && nextEmpId != "")
                                {
                                    if (currentEmpId != nextEmpId)
                                    {
                                        // Totals are read from the second table of the DataSet, so
                                        // the subtotal mode requires dsData to carry that table.
                                        subTotalBind(dsData.Tables[1], currentEmpId);
                                        currentEmpId = nextEmpId;
                                        nextEmpId = "";
                                        Response.Write("<tr>");
                                    }
                                }
                            }
                            if (j == 0)
                            {
                                Response.Write(@"<td height='20' class='xl70' style='height: 16.00pt;' x:num>" + slNo + "</td>");
                            }
                            // This check runs after the serial cell, so the serial number is still
                            // written when MONTHNO happens to be the first column.
                            if ((rptName == "Daily Wages Penalty Summary" || rptName == "Daily Wages Penalty Detail") && (dtExport.Columns[j].ColumnName.ToUpper() == "MONTHNO"))
                            {
                                continue;
                            }
                            // In the generic path the class depends on the column name and the
                            // value, and the value is HTML-encoded before it is written.
                            string cellClass = GetCellStyleClass(dtExport.Columns[j].ColumnName, row[j].ToString());
                            Response.Write(@"<td class='" + cellClass + @"'>" + HttpUtility.HtmlEncode(Convert.ToString(row[j])) + "</td>");
                        }
                    }
                }
                  slNo = slNo + 1;
                Response.Write("</tr>");
            }

            //for last row sub total value is missed 
            if (IsSubTot_Rqurd.Text == "1" && ((rptName == "Monthly Attendance")))
            {
                // After the loop slNo - 1 equals the row count, so the last employee's totals are
                // written whenever the subtotal option is on for Monthly Attendance.
                if (slNo - 1 == dtExport.Rows.Count)
                {
                    subTotalBind(dsData.Tables[1], currentEmpId);
                }
            }


        Response.Write(@"</BODY></HTML>");
        // Response.End stops page processing, so none of the page's own markup is appended to the
        // downloaded file.
        Response.End();
    }

    /// <summary>
    /// This builds the &lt;colgroup&gt; so Excel sizes columns from their content. It must emit one
    /// &lt;col&gt; per header cell: the first for the serial number, then one for each column
    /// ShouldSkipColumn keeps.
    /// </summary>
    private string GenerateColGroup(DataTable dt, string rptName, DataTable dt1)
    {
        StringBuilder colGroup = new StringBuilder("<colgroup>");
        // 50 × 36.5 = 1825, the same scale used for the data columns below.
        colGroup.Append("<col width='50' style='mso-width-source:userset;mso-width-alt:1825;'>");

        int i = 0;
        foreach (DataColumn dc in dt.Columns)
        {
            // colIndex here is the raw position, so it counts skipped columns too.
            if (ShouldSkipColumn(dc.ColumnName, rptName, i, dt1))
            {
                i++;
                continue;
            }

            // Width starts from the header text length as GetDisplayHeaderName gives it, then
            // widens to the longest value in the column.
            int maxLen = GetDisplayHeaderName(dc.ColumnName).Length;
            // Every row is visited for every kept column, so the cost grows with rows × columns.
            foreach (DataRow row in dt.Rows)
            {
                if (row[dc] != null)
                {
                    int len = row[dc].ToString().Length;
                    if (len > maxLen)
                        maxLen = len;
                }
            }

            // Adjust width logically
            int width = Math.Max(60, Math.Min(400, maxLen * 10));
            // Width is 10 per character, held between 60 and 400, and mso-width-alt is that times
            // 36.5, truncated. Examples: 12 characters give 120 and 4380; 3 give 30, raised to 60,
            // and 2190; 50 give 500, lowered to 400, and 14600.
            int mswidth = (int)(width * 36.5);

            colGroup.AppendFormat("<col width='{0}' style='mso-width-source:userset;mso-width-alt:{1};'>", width, mswidth);
            i++;
        }

        colGroup.Append("</colgroup>");
        return colGroup.ToString();
    }
    /// <summary>
    /// This decides which columns get no &lt;col&gt;. Its rules mirror the header loop's skips
    /// (MONTHNO, TOTAL DAYS WORKED1, the caps and the OverTimeSanction flags) and key off
    /// ReportName, the raw query value. A change to a skip in one place needs the same change in
    /// the other.
    /// </summary>
    private bool ShouldSkipColumn(string columnName, string rptName, int colIndex, DataTable dt1)
    {
        string name = columnName.ToUpper();

        switch (ReportName)
        {
            case "Daily Wages Penalty Summary":
            case "Daily Wages Penalty Detail":
                if (name == "MONTHNO") return true;
                break;
            case "Worked Days":
                if (name == "TOTAL DAYS WORKED1") return true;
                break;
            case "Monthly Attendance":
                // Because colIndex is the raw position, this cap also counts columns that were
                // skipped.
                if (reportType != 1 && Convert.ToString(Session["packageID"]) == "161" && colIndex > 24) return true;
                break;
            case "Labour - Monthly Attendance":
                if (colIndex > 15) return true;
                break;
            case "OverTimeSanction":
                if (colIndex > 30) return true;
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    if (columnName == "SPEC_NormOT1" || columnName == "Modified_Spec_NormOTHrs1")
                        if (Convert.ToInt32(dt1.Rows[0]["isShownSpecialOT"]) == 0) return true;
                    if (columnName == "SPEC_NormOT2" || columnName == "Modified_Spec_NormOTHrs2")
                        if (Convert.ToInt32(dt1.Rows[0]["NormalSPOT2"]) == 0) return true;
                    if (columnName == "SPEC_OffOT1" || columnName == "Modified_Spec_OffOTHrs1")
                        if (Convert.ToInt32(dt1.Rows[0]["OffSPOT1"]) == 0) return true;
                    if (columnName == "SPEC_OffOT2" || columnName == "Modified_Spec_OffOTHrs2")
                        if (Convert.ToInt32(dt1.Rows[0]["OffSPOT2"]) == 0) return true;
                    if (columnName == "SPEC_HOLOT1" || columnName == "Modified_Spec_HolOTHrs1")
                        if (Convert.ToInt32(dt1.Rows[0]["HolidaySPOT1"]) == 0) return true;
                    if (columnName == "SPEC_HOLOT2" || columnName == "Modified_Spec_HolOTHrs2")
                        if (Convert.ToInt32(dt1.Rows[0]["HolidaySPOT2"]) == 0) return true;
                    if (columnName == "Shift_Allow" || columnName == "Modified_Shift_Allow")
                        if (Convert.ToInt32(dt1.Rows[0]["ShiftAllow"]) == 0) return true;
                    if (columnName == "Food_Allow" || columnName == "Modified_Food_Allow")
                        if (Convert.ToInt32(dt1.Rows[0]["FoodAllow"]) == 0) return true;
                    if (columnName == "Meal_Allow" || columnName == "Modified_Meal_Allow")
                        if (Convert.ToInt32(dt1.Rows[0]["MealAllow"]) == 0) return true;
                    if (columnName == "SH_Allow" || columnName == "Modified_SH_Allow")
                        if (Convert.ToInt32(dt1.Rows[0]["SHAllow"]) == 0) return true;
                }
                break;
        }

        return false;
    }
    /// <summary>
    /// The result is used only to estimate column width. Unmatched names come back unchanged, in
    /// their original case.
    /// </summary>
    private string GetDisplayHeaderName(string columnName)
    {
        string colName = columnName.ToUpper();

        switch (colName)
        {
            case "EMPLOYEE_ID":
            case "EMPLOYEE_CODE_ID":
                return "CL Code";
            case "EMPLOYEE_NAME":
            case "EMPLOYEE_FIRSTNAME":
                return "CL Name";
            case "LEVEL NAME":
            case "LEVELNAME":
            case "BRANCHNAME":
                return "Location";
            case "SHIFT_SHORTNAME":
                return "Shift";
            case "DESIGNATION":
            case "TITLENAME":
                return "Designation";
            default:
                return columnName; // Fallback to actual name
        }
    }

    /// <summary>
    /// The checks run in order on substrings of the upper-cased name, and the first match wins.
    /// CREATED_DATETIME is styled as a date (xl71), SHIFT_STARTTIME as a time (xl74), and
    /// TOTALLESSHRS as a number.
    /// </summary>
    private string GetCellStyleClass(string columnName, string cellValue)
    {
        string colName = columnName.ToUpper();

        // Cat A: Date Only
        if (colName.Contains("DATE") || colName.Contains("DATEOFJOINING") || colName.Contains("DATE_240TH") ||
            colName.Contains("CREATED_DATETIME") || colName.Contains("MODIFIED_DATETIME") ||
            colName.Contains("ONDUTY_FROMDATE") || colName.Contains("ONDUTY_TODATE") ||
            colName.Contains("MANUALTIMEENTRY_INDATE") || colName.Contains("MANUALTIMEENTRY_OUTDATE") ||
            colName.Contains("PROCESSDATE") || colName.Contains("INDATE") || colName.Contains("OUTDATE") || colName.Contains("PUNCHDATE"))
        {
            return "xl71";

        }

        // Cat B: Time Only (but avoid OT fields)
        else if (colName.Contains("TIME") && !colName.Contains("OVERTIME") && !colName.Contains("OVERTIMEHOURS"))
        {
            return "xl74";
        }

        // Cat C: Numeric Fields
        else if (colName.Contains("HOURS") || colName.Contains("HRS") || colName.Contains("MINS") ||
                 colName.Contains("COUNT") || colName.Contains("DAYS") || colName.Contains("TOTAL") ||
                 colName.Contains("AMOUNT") || colName.Contains("ALLOW") || colName.Contains("DEDUCTION") ||
                 colName.Contains("OT") || colName.Contains("LATEIN") || colName.Contains("EARLYOUT") ||
                 colName.Contains("WORKED") || colName.Contains("ALLOCATED") ||
                 colName.Contains("NORMOT") || colName.Contains("OFFOT") || colName.Contains("HOLOT") ||
                 colName.Contains("SPEC_"))
        {
            decimal parsed;
            // Two decimals apply only when the text parses as a decimal and contains a dot. "7.5"
            // gets xl73 and shows 7.50; "8" or "08:30" get xl72, right-aligned as written.
            if (decimal.TryParse(cellValue, out parsed) && cellValue.Contains("."))
            {
                return "xl73";

            }
            else
            {
                return "xl72";

            }
        }
        // Cat D: Text Fields
        else
        {
            return "xl70";
        }
    }

    private void subTotalBind(DataTable dt, string empID)
    {
        // The id goes into the filter expression unquoted, so it is compared as a number and must
        // be numeric text. The filter stays set on the table's DefaultView after this call; each
        // call replaces it.
        dt.DefaultView.RowFilter = "EMPLOYEE_ID = " + empID;
        DataTable dt1 = new DataTable();
        dt1 = dt.DefaultView.ToTable();
        // The id column is dropped from the filtered copy so it does not appear among the labelled
        // totals.
        if (dt1.Columns.Contains("EMPLOYEE_ID"))
            dt1.Columns.Remove("EMPLOYEE_ID");
        foreach (DataRow row in dt1.Rows)
        {
            // Each totals row spans 6 blank silver columns plus one 12-column text cell, 18 in
            // all. One such pair is written per matching row, and the closing </tr> is written
            // once after all of them.
            Response.Write(@"<td class='xl70' colspan='6' style='background-color:silver'></td>");
            string label = "";
            string subTotalText = "";
            for (int j = 0; j < dt1.Columns.Count; j++)
            {
                string colName = dt1.Columns[j].ColumnName;
                switch (colName)
                {
                    case "Prsnt_Days":
                        label = "P"; break;
                    case "Absnt_Days":
                        label = "A"; break;
                    case "Wkoff_Days":
                        label = "WO"; break;
                    case "H_Days":
                        label = "H"; break;
                    case "LOP_Days":
                        label = "LOP"; break;
                    case "Leave_Days":
                        label = "L"; break;
                    case "Totcalen_Days":
                        label = "CD"; break;
                    case "TotLate_Hours":
                        label = "Late Hours"; break;
                    case "TotEarlyOut_Hours":
                        label = "Early Exit Hours"; break;
                    case "TotOT_Hours":
                        label = "OT Hours"; break;
                    case "TotWrk_Hours":
                        label = "Worked Hours"; break;
                    default:
                     label = dt1.Columns[j].ColumnName; break;
                }
                // Example: Prsnt_Days 20 and Absnt_Days 2 give "P: 20;   A: 2;   ". Columns
                // without a label keep their raw name.
                subTotalText = subTotalText + label + ": " + row[j].ToString() + ";   ";
                if (j == dt1.Columns.Count - 1)
                {
                    Response.Write(@"<td class='xl70' colspan='12' style='background-color:silver'>" + subTotalText + "</td>");
                }
            }
        }
        // This closes the row the caller had open; the caller writes a new <tr> right after for
        // the next employee's data.
        Response.Write(@"</tr>");
    }

    /// <summary>
    /// This drops or renames columns for each raw report name, changing the DataSet in place and
    /// returning the same instance. Every removal is guarded by Contains, so absent columns are
    /// ignored. Some cases first check for a table with rows; the others index Tables[0] directly
    /// and need at least one table.
    /// </summary>
    private DataSet RemoveUnwantedFields(string rptName, DataSet dsEmp)
    {
        // To Remove the Unwanted fields in the dataset
        switch (rptName)
        {
            case "Absent":
            case "Absentees":
                {
                    if (dsEmp.Tables[0].Columns.Contains("Name"))
                        dsEmp.Tables[0].Columns["Name"].ColumnName = "Department";
                    if (dsEmp.Tables[0].Columns.Contains("Gender"))
                        dsEmp.Tables[0].Columns.Remove("Gender");
                    if (dsEmp.Tables[0].Columns.Contains("Level1Name"))
                        dsEmp.Tables[0].Columns.Remove("Level1Name");
                    if (dsEmp.Tables[0].Columns.Contains("Level2Name"))
                        dsEmp.Tables[0].Columns.Remove("Level2Name");
                    if (dsEmp.Tables[0].Columns.Contains("Level3Name"))
                        dsEmp.Tables[0].Columns.Remove("Level3Name");
                    if (dsEmp.Tables[0].Columns.Contains("Level4Name"))
                        dsEmp.Tables[0].Columns.Remove("Level4Name");
                    if (dsEmp.Tables[0].Columns.Contains("Level5Name"))
                        dsEmp.Tables[0].Columns.Remove("Level5Name");
                    if (dsEmp.Tables[0].Columns.Contains("Level4Details"))
                        dsEmp.Tables[0].Columns.Remove("Level4Details");
                    if (dsEmp.Tables[0].Columns.Contains("Level5Details"))
                        dsEmp.Tables[0].Columns.Remove("Level5Details");
                    if (dsEmp.Tables[0].Columns.Contains("Level1Details"))
                        dsEmp.Tables[0].Columns.Remove("Level1Details");
                    if (dsEmp.Tables[0].Columns.Contains("Level3Details"))
                        dsEmp.Tables[0].Columns.Remove("Level3Details");
                    if (dsEmp.Tables[0].Columns.Contains("date1"))
                        dsEmp.Tables[0].Columns.Remove("date1");
                    break;
                }
            case "Leave_Angler":
            case "Leave":
                {
                    if (dsEmp.Tables.Count > 0 && dsEmp.Tables[0].Rows.Count > 0)
                    {
                        if (dsEmp.Tables[0].Columns.Contains("Remarks"))
                            dsEmp.Tables[0].Columns.Remove("Remarks");
                        if (dsEmp.Tables[0].Columns.Contains("display"))
                            dsEmp.Tables[0].Columns.Remove("display");
                        if (dsEmp.Tables[0].Columns.Contains("applicationDate"))
                            dsEmp.Tables[0].Columns.Remove("applicationDate");
                        // The new names become the header captions as written, since
                        // GenerateExcelHeaders has no case for them. They still steer the cell
                        // style: "From Date" contains DATE and stays a date, while "Number Of
                        // Days" contains DAYS and is numeric.
                        if (dsEmp.Tables[0].Columns.Contains("name"))
                            dsEmp.Tables[0].Columns["name"].ColumnName = "Department Name";
                        if (dsEmp.Tables[0].Columns.Contains("Gender"))
                            dsEmp.Tables[0].Columns.Remove("Gender");
                        if (dsEmp.Tables[0].Columns.Contains("fromDate"))
                            dsEmp.Tables[0].Columns["fromDate"].ColumnName = "From Date";
                        if (dsEmp.Tables[0].Columns.Contains("todate"))
                            dsEmp.Tables[0].Columns["todate"].ColumnName = "To Date";
                        if (dsEmp.Tables[0].Columns.Contains("NumberOfDays"))
                            dsEmp.Tables[0].Columns["NumberOfDays"].ColumnName = "Number Of Days";
                        if (dsEmp.Tables[0].Columns.Contains("leavetype"))
                            dsEmp.Tables[0].Columns["leavetype"].ColumnName = "Leave Type";
                        if (dsEmp.Tables[0].Columns.Contains("Leave_SessionFrom"))
                            dsEmp.Tables[0].Columns["Leave_SessionFrom"].ColumnName = "From Session";
                        if (dsEmp.Tables[0].Columns.Contains("Leave_SessionTo"))
                            dsEmp.Tables[0].Columns["Leave_SessionTo"].ColumnName = "To Session";
                    }
                    break;
                }
            case "MonthlyAttendance":
            case "Discrepancy Entry":
            case "Present":
                {
                    // DefaultView.Table is the table itself, so these calls act on Tables[0]
                    // exactly like the plain ones further down.
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("EARLYOUT1"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("EARLYOUT1");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("LATEIN1"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("LATEIN1");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("NORMOT1"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("NORMOT1");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("OFFOT1"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("OFFOT1");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("HOLOT1"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("HOLOT1");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("Intime1"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("Intime1");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("Intime2"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("Intime2");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("Intime3"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("Intime3");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("Intime4"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("Intime4");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("OutTime1"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("OutTime1");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("OutTime2"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("OutTime2");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("OutTime3"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("OutTime3");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("OutTime4"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("OutTime4");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("OutTime5"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("OutTime5");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("AcutalWorkedHours"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("AcutalWorkedHours");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("Intime5"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("Intime5");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("Department"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("Department");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("SECONDSESSION"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("SECONDSESSION");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("BREAKHOURS"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("BREAKHOURS");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("LUNCHHOURS"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("LUNCHHOURS");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("BRANCHNAME"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("BRANCHNAME");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("SPEC_NormOT1"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("SPEC_NormOT1");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("SPEC_NormOT2"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("SPEC_NormOT2");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("OFFOT"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("OFFOT");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("SPEC_OffOT1"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("SPEC_OffOT1");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("SPEC_OffOT2"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("SPEC_OffOT2");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("HOLOT"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("HOLOT");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("SPEC_HOLOT1"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("SPEC_HOLOT1");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("SPEC_HOLOT2"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("SPEC_HOLOT2");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("SUPPOSEDWORKHOURS"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("SUPPOSEDWORKHOURS");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("TOTALMINSWORKED"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("TOTALMINSWORKED");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("StatusCode"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("StatusCode");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("NORMOTMIN"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("NORMOTMIN");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("OFFOTMIN"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("OFFOTMIN");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("HOLOTMIN"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("HOLOTMIN");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("LATEINMIN"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("LATEINMIN");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("EARLYOUTMIN"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("EARLYOUTMIN");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("TOTDEFWORKHRS"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("TOTDEFWORKHRS");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("TOTSUPWORKHRS"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("TOTSUPWORKHRS");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("OVERTIMESTATUS"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("OVERTIMESTATUS");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("NIGHTORMORN"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("NIGHTORMORN");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("LUNCHINTIME"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("LUNCHINTIME");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("LUNCHOUTTIME"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("LUNCHOUTTIME");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("INNOTATION"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("INNOTATION");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("OUTNOTATION"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("OUTNOTATION");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("SHIFT_STARTTIME"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("SHIFT_STARTTIME");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("SHIFT_ENDTIME"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("SHIFT_ENDTIME");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("BREAKHOURSMINS"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("BREAKHOURSMINS");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("LUNCHHOURSMINS"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("LUNCHHOURSMINS");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("WEEKDAY_WORKHRS"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("WEEKDAY_WORKHRS");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("WEEKNUMBER"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("WEEKNUMBER");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("FNATTENDANCECODE"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("FNATTENDANCECODE");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("ANATTENDANCECODE"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("ANATTENDANCECODE");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("DESIGNATION"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("DESIGNATION");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("processDate"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("processDate");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("processDay"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("processDay");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("processMonth"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("processMonth");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("OVERTIME"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("OVERTIME");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("BRANCHNAME"))
                        dsEmp.Tables[0].DefaultView.Table.Columns["BRANCHNAME"].ColumnName = "Level";
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("FirstSession"))
                        dsEmp.Tables[0].DefaultView.Table.Columns["FirstSession"].ColumnName = "Attendance";
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("NORMOT"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("NORMOT");
                    if (dsEmp.Tables[0].Columns.Contains("MonthNo"))
                        dsEmp.Tables[0].Columns.Remove("MonthNo");
                    if (dsEmp.Tables[0].Columns.Contains("RCLCode"))
                        dsEmp.Tables[0].Columns.Remove("RCLCode");
                    if (dsEmp.Tables[0].Columns.Contains("RCLName"))
                        dsEmp.Tables[0].Columns.Remove("RCLName");
                    if (dsEmp.Tables[0].Columns.Contains("RLevel1Details"))
                        dsEmp.Tables[0].Columns.Remove("RLevel1Details");
                    if (dsEmp.Tables[0].Columns.Contains("RLocation"))
                        dsEmp.Tables[0].Columns.Remove("RLocation");
                    if (dsEmp.Tables[0].Columns.Contains("RLevel3Details"))
                        dsEmp.Tables[0].Columns.Remove("RLevel3Details");
                    if (dsEmp.Tables[0].Columns.Contains("RINTIME"))
                        dsEmp.Tables[0].Columns.Remove("RINTIME");
                    if (dsEmp.Tables[0].Columns.Contains("ROUTTIME"))
                        dsEmp.Tables[0].Columns.Remove("ROUTTIME");
                    if (dsEmp.Tables[0].Columns.Contains("LOCATION"))
                        dsEmp.Tables[0].Columns.Remove("LOCATION");
                    if (dsEmp.Tables[0].Columns.Contains("CLCode"))
                        dsEmp.Tables[0].Columns.Remove("CLCode");
                    if (dsEmp.Tables[0].Columns.Contains("CLName"))
                        dsEmp.Tables[0].Columns.Remove("CLName");
                    break;
                }
            case "Exceptional":
                {
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("EARLYOUT1"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("EARLYOUT1");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("LATEIN1"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("LATEIN1");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("NORMOT1"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("NORMOT1");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("OFFOT1"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("OFFOT1");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("HOLOT1"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("HOLOT1");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("Intime1"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("Intime1");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("Intime2"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("Intime2");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("Intime3"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("Intime3");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("Intime4"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("Intime4");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("OutTime1"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("OutTime1");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("OutTime2"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("OutTime2");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("OutTime3"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("OutTime3");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("OutTime4"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("OutTime4");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("OutTime5"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("OutTime5");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("AcutalWorkedHours"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("AcutalWorkedHours");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("Intime5"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("Intime5");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("Department"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("Department");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("SECONDSESSION"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("SECONDSESSION");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("BREAKHOURS"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("BREAKHOURS");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("BRANCHNAME"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("BRANCHNAME");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("SPEC_NormOT1"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("SPEC_NormOT1");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("SPEC_NormOT2"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("SPEC_NormOT2");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("OFFOT"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("OFFOT");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("SPEC_OffOT1"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("SPEC_OffOT1");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("SPEC_OffOT2"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("SPEC_OffOT2");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("HOLOT"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("HOLOT");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("SPEC_HOLOT1"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("SPEC_HOLOT1");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("SPEC_HOLOT2"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("SPEC_HOLOT2");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("SUPPOSEDWORKHOURS"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("SUPPOSEDWORKHOURS");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("TOTALMINSWORKED"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("TOTALMINSWORKED");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("StatusCode"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("StatusCode");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("NORMOTMIN"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("NORMOTMIN");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("OFFOTMIN"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("OFFOTMIN");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("HOLOTMIN"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("HOLOTMIN");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("LATEINMIN"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("LATEINMIN");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("EARLYOUTMIN"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("EARLYOUTMIN");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("TOTDEFWORKHRS"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("TOTDEFWORKHRS");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("TOTSUPWORKHRS"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("TOTSUPWORKHRS");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("OVERTIMESTATUS"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("OVERTIMESTATUS");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("NIGHTORMORN"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("NIGHTORMORN");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("LUNCHINTIME"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("LUNCHINTIME");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("LUNCHOUTTIME"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("LUNCHOUTTIME");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("INNOTATION"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("INNOTATION");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("OUTNOTATION"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("OUTNOTATION");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("SHIFT_STARTTIME"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("SHIFT_STARTTIME");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("SHIFT_ENDTIME"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("SHIFT_ENDTIME");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("BREAKHOURSMINS"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("BREAKHOURSMINS");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("LUNCHHOURSMINS"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("LUNCHHOURSMINS");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("WEEKDAY_WORKHRS"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("WEEKDAY_WORKHRS");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("WEEKNUMBER"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("WEEKNUMBER");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("FNATTENDANCECODE"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("FNATTENDANCECODE");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("ANATTENDANCECODE"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("ANATTENDANCECODE");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("DESIGNATION"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("DESIGNATION");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("processDate"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("processDate");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("processDay"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("processDay");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("processMonth"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("processMonth");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("OVERTIME"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("OVERTIME");
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("BRANCHNAME"))
                        dsEmp.Tables[0].DefaultView.Table.Columns["BRANCHNAME"].ColumnName = "Level";
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("FirstSession"))
                        dsEmp.Tables[0].DefaultView.Table.Columns["FirstSession"].ColumnName = "Attendance";
                    if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("NORMOT"))
                        dsEmp.Tables[0].DefaultView.Table.Columns.Remove("NORMOT");
                    if (dsEmp.Tables[0].Columns.Contains("MonthNo"))
                        dsEmp.Tables[0].Columns.Remove("MonthNo");
                    if (dsEmp.Tables[0].Columns.Contains("RCLCode"))
                        dsEmp.Tables[0].Columns.Remove("RCLCode");
                    if (dsEmp.Tables[0].Columns.Contains("RCLName"))
                        dsEmp.Tables[0].Columns.Remove("RCLName");
                    if (dsEmp.Tables[0].Columns.Contains("RLevel1Details"))
                        dsEmp.Tables[0].Columns.Remove("RLevel1Details");
                    if (dsEmp.Tables[0].Columns.Contains("RLocation"))
                        dsEmp.Tables[0].Columns.Remove("RLocation");
                    if (dsEmp.Tables[0].Columns.Contains("RLevel3Details"))
                        dsEmp.Tables[0].Columns.Remove("RLevel3Details");
                    if (dsEmp.Tables[0].Columns.Contains("RINTIME"))
                        dsEmp.Tables[0].Columns.Remove("RINTIME");
                    if (dsEmp.Tables[0].Columns.Contains("ROUTTIME"))
                        dsEmp.Tables[0].Columns.Remove("ROUTTIME");
                    if (dsEmp.Tables[0].Columns.Contains("LOCATION"))
                        dsEmp.Tables[0].Columns.Remove("LOCATION");
                    if (dsEmp.Tables[0].Columns.Contains("CLCode"))
                        dsEmp.Tables[0].Columns.Remove("CLCode");
                    if (dsEmp.Tables[0].Columns.Contains("ShiftTotalWorkHours"))
                        dsEmp.Tables[0].Columns.Remove("ShiftTotalWorkHours");
                    if (dsEmp.Tables[0].Columns.Contains("Month_No"))
                        dsEmp.Tables[0].Columns.Remove("Month_No");
                    if (dsEmp.Tables[0].Columns.Contains("NORMOT_FINAL"))
                        dsEmp.Tables[0].Columns.Remove("NORMOT_FINAL");
                    if (dsEmp.Tables[0].Columns.Contains("HoursCategory"))
                        dsEmp.Tables[0].Columns.Remove("HoursCategory");
                    if (dsEmp.Tables[0].Columns.Contains("DeductionHours"))
                        dsEmp.Tables[0].Columns.Remove("DeductionHours");
                    if (dsEmp.Tables[0].Columns.Contains("TotalHoursWorkedDecimal"))
                        dsEmp.Tables[0].Columns.Remove("TotalHoursWorkedDecimal");
                    if (dsEmp.Tables[0].Columns.Contains("LATEIN"))
                        dsEmp.Tables[0].Columns.Remove("LATEIN");
                    if (dsEmp.Tables[0].Columns.Contains("EARLYOUT"))
                        dsEmp.Tables[0].Columns.Remove("EARLYOUT");
                    if (dsEmp.Tables[0].Columns.Contains("INTIME"))
                        dsEmp.Tables[0].Columns.Remove("INTIME");
                    if (dsEmp.Tables[0].Columns.Contains("OUTTIME"))
                        dsEmp.Tables[0].Columns.Remove("OUTTIME");
                    if (dsEmp.Tables[0].Columns.Contains("CLName"))
                        dsEmp.Tables[0].Columns.Remove("CLName");
                    if (dsEmp.Tables[0].Columns.Contains("Con_Id"))
                        dsEmp.Tables[0].Columns.Remove("Con_Id");
                    // This runs after FirstSession was renamed to Attendance above, so that column
                    // is dropped as well.
                    if (dsEmp.Tables[0].Columns.Contains("Attendance"))
                        dsEmp.Tables[0].Columns.Remove("Attendance");
                    break;
                }
            case "Late Entry":
                {
                    if (dsEmp.Tables.Count > 0 && dsEmp.Tables[0].Rows.Count > 0)
                    {
                        if (dsEmp.Tables[0].Columns.Contains("Peocess_Rec_ID"))
                            dsEmp.Tables[0].Columns.Remove("Peocess_Rec_ID");
                        if (dsEmp.Tables[0].Columns.Contains("Gender"))
                            dsEmp.Tables[0].Columns.Remove("Gender");
                        if (dsEmp.Tables[0].Columns.Contains("LateInMins"))
                            dsEmp.Tables[0].Columns.Remove("LateInMins");
                        if (dsEmp.Tables[0].Columns.Contains("format"))
                            dsEmp.Tables[0].Columns.Remove("format");
                        if (dsEmp.Tables[0].Columns.Contains("Process_Rec_ID"))
                            dsEmp.Tables[0].Columns.Remove("Process_Rec_ID");
                    }

                    break;
                }
            case "Punctuality":
                {
                    if (dsEmp.Tables.Count > 0 && dsEmp.Tables[0].Rows.Count > 0)
                    {
                        if (dsEmp.Tables[0].Columns.Contains("shift_shortName"))
                            dsEmp.Tables[0].Columns.Remove("shift_shortName");
                        if (dsEmp.Tables[0].Columns.Contains("shift_Id"))
                            dsEmp.Tables[0].Columns.Remove("shift_Id");
                        if (dsEmp.Tables[0].Columns.Contains("Level Name"))
                            dsEmp.Tables[0].Columns.Remove("Level Name");
                        if (dsEmp.Tables[0].Columns.Contains("TitleName"))
                            dsEmp.Tables[0].Columns.Remove("TitleName");
                        if (dsEmp.Tables[0].Columns.Contains("format"))
                            dsEmp.Tables[0].Columns.Remove("format");
                    }

                    break;
                }
            case "EarlyExit":
                {
                    if (dsEmp.Tables.Count > 0 && dsEmp.Tables[0].Rows.Count > 0)
                    {
                        if (dsEmp.Tables[0].Columns.Contains("Process_Rec_ID"))
                            dsEmp.Tables[0].Columns.Remove("Process_Rec_ID");
                        if (dsEmp.Tables[0].Columns.Contains("Gender"))
                            dsEmp.Tables[0].Columns.Remove("Gender");
                        if (dsEmp.Tables[0].Columns.Contains("LevelId"))
                            dsEmp.Tables[0].Columns.Remove("LevelId");
                        if (dsEmp.Tables[0].Columns.Contains("format"))
                            dsEmp.Tables[0].Columns.Remove("format");
                        if (dsEmp.Tables[0].Columns.Contains("shift_id"))
                            dsEmp.Tables[0].Columns.Remove("shift_id");
                        if (dsEmp.Tables[0].Columns.Contains("EarlyOutMins"))
                            dsEmp.Tables[0].Columns.Remove("EarlyOutMins");
                    }

                    break;
                }
            case "OnDutyEntry":
            case "OnDuty":
                {
                    if (dsEmp.Tables.Count > 0 && dsEmp.Tables[0].Rows.Count > 0)
                    {
                        if (dsEmp.Tables[0].Columns.Contains("Gender"))
                            dsEmp.Tables[0].Columns.Remove("Gender");
                        if (dsEmp.Tables[0].Columns.Contains("OnDuty_ID"))
                            dsEmp.Tables[0].Columns.Remove("OnDuty_ID");
                        if (dsEmp.Tables[0].Columns.Contains("name"))
                            dsEmp.Tables[0].Columns["name"].ColumnName = "Level Name";
                        if (dsEmp.Tables[0].Columns.Contains("ONDUTY_TODATE"))
                            dsEmp.Tables[0].Columns["ONDUTY_TODATE"].ColumnName = "Out Date";
                        if (dsEmp.Tables[0].Columns.Contains("ONDUTY_TOTIME"))
                            dsEmp.Tables[0].Columns["ONDUTY_TOTIME"].ColumnName = "Out Time";
                        if (dsEmp.Tables[0].Columns.Contains("ONDUTY_ENTRYDATE"))
                            dsEmp.Tables[0].Columns["ONDUTY_ENTRYDATE"].ColumnName = "Entry Date";
                    }


                    break;
                }
            case "ShiftNotAllocated":
                {
                    if (dsEmp.Tables[0].Rows.Count > 0)
                    {
                        if (dsEmp.Tables[0].Columns.Contains("TotalMinsWorked"))
                            dsEmp.Tables[0].Columns.Remove("TotalMinsWorked");
                        if (dsEmp.Tables[0].Columns.Contains("TotalLessMins"))
                            dsEmp.Tables[0].Columns.Remove("TotalLessMins");
                        if (dsEmp.Tables[0].Columns.Contains("SHIFT_SHORTNAME"))
                            dsEmp.Tables[0].Columns.Remove("SHIFT_SHORTNAME");
                        if (dsEmp.Tables[0].Columns.Contains("Gender"))
                            dsEmp.Tables[0].Columns.Remove("Gender");
                        if (dsEmp.Tables[0].Columns.Contains("TOTALMINSALLOCATED"))
                            dsEmp.Tables[0].Columns.Remove("TOTALMINSALLOCATED");
                        if (dsEmp.Tables[0].Columns.Contains("BRANCHNAME"))
                            dsEmp.Tables[0].Columns.Remove("BRANCHNAME");
                    }


                    break;
                }
            case "Attendance Summary":
                {
                    if (dsEmp.Tables.Count > 0 && dsEmp.Tables[0].Rows.Count > 0)
                    {
                        if (dsEmp.Tables[0].Columns.Contains("EARLYOUT1"))
                            dsEmp.Tables[0].Columns.Remove("EARLYOUT1");
                        if (dsEmp.Tables[0].Columns.Contains("LATEIN1"))
                            dsEmp.Tables[0].Columns.Remove("LATEIN1");
                        if (dsEmp.Tables[0].Columns.Contains("NORMOT1"))
                            dsEmp.Tables[0].Columns.Remove("NORMOT1");
                        if (dsEmp.Tables[0].Columns.Contains("OFFOT1"))
                            dsEmp.Tables[0].Columns.Remove("OFFOT1");
                        if (dsEmp.Tables[0].Columns.Contains("HOLOT1"))
                            dsEmp.Tables[0].Columns.Remove("HOLOT1");
                        if (dsEmp.Tables[0].Columns.Contains("Intime1"))
                            dsEmp.Tables[0].Columns.Remove("Intime1");
                        if (dsEmp.Tables[0].Columns.Contains("Intime2"))
                            dsEmp.Tables[0].Columns.Remove("Intime2");
                        if (dsEmp.Tables[0].Columns.Contains("Intime3"))
                            dsEmp.Tables[0].Columns.Remove("Intime3");
                        if (dsEmp.Tables[0].Columns.Contains("Intime4"))
                            dsEmp.Tables[0].Columns.Remove("Intime4");
                        if (dsEmp.Tables[0].Columns.Contains("OutTime1"))
                            dsEmp.Tables[0].Columns.Remove("OutTime1");
                        if (dsEmp.Tables[0].Columns.Contains("OutTime2"))
                            dsEmp.Tables[0].Columns.Remove("OutTime2");
                        if (dsEmp.Tables[0].Columns.Contains("OutTime3"))
                            dsEmp.Tables[0].Columns.Remove("OutTime3");
                        if (dsEmp.Tables[0].Columns.Contains("OutTime4"))
                            dsEmp.Tables[0].Columns.Remove("OutTime4");
                        if (dsEmp.Tables[0].Columns.Contains("OutTime5"))
                            dsEmp.Tables[0].Columns.Remove("OutTime5");
                        if (dsEmp.Tables[0].Columns.Contains("AcutalWorkedHours"))
                            dsEmp.Tables[0].Columns.Remove("AcutalWorkedHours");
                        if (dsEmp.Tables[0].Columns.Contains("Intime5"))
                            dsEmp.Tables[0].Columns.Remove("Intime5");
                        if (dsEmp.Tables[0].Columns.Contains("Department"))
                            dsEmp.Tables[0].Columns.Remove("Department");
                        if (dsEmp.Tables[0].Columns.Contains("SECONDSESSION"))
                            dsEmp.Tables[0].Columns.Remove("SECONDSESSION");
                        if (dsEmp.Tables[0].Columns.Contains("BREAKHOURS"))
                            dsEmp.Tables[0].Columns.Remove("BREAKHOURS");
                        if (dsEmp.Tables[0].Columns.Contains("LUNCHHOURS"))
                            dsEmp.Tables[0].Columns.Remove("LUNCHHOURS");
                        if (dsEmp.Tables[0].Columns.Contains("BRANCHNAME"))
                            dsEmp.Tables[0].Columns.Remove("BRANCHNAME");
                        if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("NORMOT"))
                            dsEmp.Tables[0].DefaultView.Table.Columns.Remove("NORMOT");

                        if (dsEmp.Tables[0].Columns.Contains("SPEC_NormOT1"))
                            dsEmp.Tables[0].Columns.Remove("SPEC_NormOT1");

                        if (dsEmp.Tables[0].Columns.Contains("SPEC_NormOT2"))
                            dsEmp.Tables[0].Columns.Remove("SPEC_NormOT2");

                        if (dsEmp.Tables[0].Columns.Contains("OFFOT"))
                            dsEmp.Tables[0].Columns.Remove("OFFOT");
                        if (dsEmp.Tables[0].Columns.Contains("SPEC_OffOT1"))
                            dsEmp.Tables[0].Columns.Remove("SPEC_OffOT1");
                        if (dsEmp.Tables[0].Columns.Contains("SPEC_OffOT2"))
                            dsEmp.Tables[0].Columns.Remove("SPEC_OffOT2");

                        if (dsEmp.Tables[0].Columns.Contains("HOLOT"))
                            dsEmp.Tables[0].Columns.Remove("HOLOT");
                        if (dsEmp.Tables[0].Columns.Contains("SPEC_HOLOT1"))
                            dsEmp.Tables[0].Columns.Remove("SPEC_HOLOT1");
                        if (dsEmp.Tables[0].Columns.Contains("SPEC_HOLOT2"))
                            dsEmp.Tables[0].Columns.Remove("SPEC_HOLOT2");

                        if (dsEmp.Tables[0].Columns.Contains("SUPPOSEDWORKHOURS"))
                            dsEmp.Tables[0].Columns.Remove("SUPPOSEDWORKHOURS");
                        if (dsEmp.Tables[0].Columns.Contains("TOTALMINSWORKED"))
                            dsEmp.Tables[0].Columns.Remove("TOTALMINSWORKED");
                        if (dsEmp.Tables[0].Columns.Contains("StatusCode"))
                            dsEmp.Tables[0].Columns.Remove("StatusCode");
                        if (dsEmp.Tables[0].Columns.Contains("NORMOTMIN"))
                            dsEmp.Tables[0].Columns.Remove("NORMOTMIN");
                        if (dsEmp.Tables[0].Columns.Contains("OFFOTMIN"))
                            dsEmp.Tables[0].Columns.Remove("OFFOTMIN");
                        if (dsEmp.Tables[0].Columns.Contains("HOLOTMIN"))
                            dsEmp.Tables[0].Columns.Remove("HOLOTMIN");
                        if (dsEmp.Tables[0].Columns.Contains("LATEINMIN"))
                            dsEmp.Tables[0].Columns.Remove("LATEINMIN");
                        if (dsEmp.Tables[0].Columns.Contains("EARLYOUTMIN"))
                            dsEmp.Tables[0].Columns.Remove("EARLYOUTMIN");
                        if (dsEmp.Tables[0].Columns.Contains("TOTDEFWORKHRS"))
                            dsEmp.Tables[0].Columns.Remove("TOTDEFWORKHRS");
                        if (dsEmp.Tables[0].Columns.Contains("TOTSUPWORKHRS"))
                            dsEmp.Tables[0].Columns.Remove("TOTSUPWORKHRS");
                        if (dsEmp.Tables[0].Columns.Contains("OVERTIMESTATUS"))
                            dsEmp.Tables[0].Columns.Remove("OVERTIMESTATUS");
                        if (dsEmp.Tables[0].Columns.Contains("NIGHTORMORN"))
                            dsEmp.Tables[0].Columns.Remove("NIGHTORMORN");
                        if (dsEmp.Tables[0].Columns.Contains("LUNCHINTIME"))
                            dsEmp.Tables[0].Columns.Remove("LUNCHINTIME");
                        if (dsEmp.Tables[0].Columns.Contains("LUNCHOUTTIME"))
                            dsEmp.Tables[0].Columns.Remove("LUNCHOUTTIME");
                        if (dsEmp.Tables[0].Columns.Contains("INNOTATION"))
                            dsEmp.Tables[0].Columns.Remove("INNOTATION");
                        if (dsEmp.Tables[0].Columns.Contains("OUTNOTATION"))
                            dsEmp.Tables[0].Columns.Remove("OUTNOTATION");
                        if (dsEmp.Tables[0].Columns.Contains("SHIFT_STARTTIME"))
                            dsEmp.Tables[0].Columns.Remove("SHIFT_STARTTIME");
                        if (dsEmp.Tables[0].Columns.Contains("SHIFT_ENDTIME"))
                            dsEmp.Tables[0].Columns.Remove("SHIFT_ENDTIME");
                        if (dsEmp.Tables[0].Columns.Contains("BREAKHOURSMINS"))
                            dsEmp.Tables[0].Columns.Remove("BREAKHOURSMINS");
                        if (dsEmp.Tables[0].Columns.Contains("LUNCHHOURSMINS"))
                            dsEmp.Tables[0].Columns.Remove("LUNCHHOURSMINS");
                        if (dsEmp.Tables[0].Columns.Contains("WEEKDAY_WORKHRS"))
                            dsEmp.Tables[0].Columns.Remove("WEEKDAY_WORKHRS");
                        if (dsEmp.Tables[0].Columns.Contains("WEEKNUMBER"))
                            dsEmp.Tables[0].Columns.Remove("WEEKNUMBER");
                        if (dsEmp.Tables[0].Columns.Contains("FNATTENDANCECODE"))
                            dsEmp.Tables[0].Columns.Remove("FNATTENDANCECODE");
                        if (dsEmp.Tables[0].Columns.Contains("ANATTENDANCECODE"))
                            dsEmp.Tables[0].Columns.Remove("ANATTENDANCECODE");
                        if (dsEmp.Tables[0].Columns.Contains("DESIGNATION"))
                            dsEmp.Tables[0].Columns.Remove("DESIGNATION");
                        if (dsEmp.Tables[0].Columns.Contains("processDate"))
                            dsEmp.Tables[0].Columns.Remove("processDate");
                        if (dsEmp.Tables[0].Columns.Contains("processDay"))
                            dsEmp.Tables[0].Columns.Remove("processDay");
                        if (dsEmp.Tables[0].Columns.Contains("processMonth"))
                            dsEmp.Tables[0].Columns.Remove("processMonth");
                        if (dsEmp.Tables[0].Columns.Contains("OVERTIME"))
                            dsEmp.Tables[0].Columns.Remove("OVERTIME");
                        if (dsEmp.Tables[0].Columns.Contains("MonthNo"))
                            dsEmp.Tables[0].Columns.Remove("MonthNo");

                        if (dsEmp.Tables[0].Columns.Contains("BRANCHNAME"))
                            dsEmp.Tables[0].Columns["BRANCHNAME"].ColumnName = "Level";
                        if (dsEmp.Tables[0].DefaultView.Table.Columns.Contains("FirstSession"))
                            dsEmp.Tables[0].DefaultView.Table.Columns["FirstSession"].ColumnName = "Attendance";
                    }
                    break;
                }
            // This case receives the raw name; the display renaming happens later, inside
            // ExportToExcel.
            case "CL-BlockedDateil":
                {
                    if (dsEmp.Tables.Count > 0 && dsEmp.Tables[0].Rows.Count > 0)
                    {
                        if (dsEmp.Tables[0].Columns.Contains("Employee_Id"))
                            dsEmp.Tables[0].Columns.Remove("Employee_Id");
                        if (dsEmp.Tables[0].Columns.Contains("Working_Days_Completed"))
                            dsEmp.Tables[0].Columns.Remove("Working_Days_Completed");
                        if (dsEmp.Tables[0].Columns.Contains("Days_Remaining_To_240"))
                            dsEmp.Tables[0].Columns.Remove("Days_Remaining_To_240");
                        if (dsEmp.Tables[0].Columns.Contains("Months_Since_Joining"))
                            dsEmp.Tables[0].Columns.Remove("Months_Since_Joining");
                        if (dsEmp.Tables[0].Columns.Contains("OrgnaizationLevel"))
                            dsEmp.Tables[0].Columns.Remove("OrgnaizationLevel");

                        if (dsEmp.Tables[0].Columns.Contains("Calendar_Days_Since_Joining"))
                            dsEmp.Tables[0].Columns.Remove("Calendar_Days_Since_Joining");
                        if (dsEmp.Tables[0].Columns.Contains("Days_Remaining_To_Target"))
                            dsEmp.Tables[0].Columns.Remove("Days_Remaining_To_Target");
                        if (dsEmp.Tables[0].Columns.Contains("Status_240Days"))
                            dsEmp.Tables[0].Columns.Remove("Status_240Days");
                        if (dsEmp.Tables[0].Columns.Contains("Status_TargetDays"))
                            dsEmp.Tables[0].Columns.Remove("Status_TargetDays");
                    }

                    break;
                }
            case "8DaysWorking":
                {
                    if (dsEmp.Tables.Count > 0 && dsEmp.Tables[0].Rows.Count > 0)
                    {
                        if (dsEmp.Tables[0].Columns.Contains("OrgnaizationLevel"))
                            dsEmp.Tables[0].Columns.Remove("OrgnaizationLevel");
                    }
                    break;
                }
            case "9DaysWorking":
                {
                        if (dsEmp.Tables.Count > 0 && dsEmp.Tables[0].Rows.Count > 0)
                        {
                            if (dsEmp.Tables[0].Columns.Contains("OrgnaizationLevel"))
                                dsEmp.Tables[0].Columns.Remove("OrgnaizationLevel");
                        }
                    break;
                }
            case "10DaysWorking":
                {
                    if (dsEmp.Tables.Count > 0 && dsEmp.Tables[0].Rows.Count > 0)
                    {
                        if (dsEmp.Tables[0].Columns.Contains("OrgnaizationLevel"))
                            dsEmp.Tables[0].Columns.Remove("OrgnaizationLevel");
                    }
                    break;
                }
            case "Monthly Attendance":
                {
                    if (dsEmp.Tables[0].Columns.Contains("RCLCode"))
                        dsEmp.Tables[0].Columns.Remove("RCLCode");
                    if (dsEmp.Tables[0].Columns.Contains("RCLName"))
                        dsEmp.Tables[0].Columns.Remove("RCLName");
                    if (dsEmp.Tables[0].Columns.Contains("RLevel1Details"))
                        dsEmp.Tables[0].Columns.Remove("RLevel1Details");
                    if (dsEmp.Tables[0].Columns.Contains("RLocation"))
                        dsEmp.Tables[0].Columns.Remove("RLocation");
                    if (dsEmp.Tables[0].Columns.Contains("RLevel3Details"))
                        dsEmp.Tables[0].Columns.Remove("RLevel3Details");
                    if (dsEmp.Tables[0].Columns.Contains("RINTIME"))
                        dsEmp.Tables[0].Columns.Remove("RINTIME");
                    if (dsEmp.Tables[0].Columns.Contains("ROUTTIME"))
                        dsEmp.Tables[0].Columns.Remove("ROUTTIME");
                    break;
                }
            case "ContinuosWorking":
                {
                    if (dsEmp.Tables.Count > 0 && dsEmp.Tables[0].Rows.Count > 0)
                    {
                        if (dsEmp.Tables[0].Columns.Contains("Employee_Code_Id"))
                            dsEmp.Tables[0].Columns.Remove("Employee_Code_Id");
                        if (dsEmp.Tables[0].Columns.Contains("EmployeeName"))
                            dsEmp.Tables[0].Columns.Remove("EmployeeName");
                        if (dsEmp.Tables[0].Columns.Contains("EmployeeCategory"))
                            dsEmp.Tables[0].Columns.Remove("EmployeeCategory");
                        if (dsEmp.Tables[0].Columns.Contains("OrgnaizationLevel"))
                            dsEmp.Tables[0].Columns.Remove("OrgnaizationLevel");
                        if (dsEmp.Tables[0].Columns.Contains("ContinuosDaysWorked"))
                            dsEmp.Tables[0].Columns.Remove("ContinuosDaysWorked");
                        if (dsEmp.Tables[0].Columns.Contains("Duration"))
                            dsEmp.Tables[0].Columns.Remove("Duration");
                        if (dsEmp.Tables[0].Columns.Contains("ContractorName"))
                            dsEmp.Tables[0].Columns.Remove("ContractorName");
                    }
                    break;
                }
        }
        return dsEmp;
    }

    private static string ToHeaderFileName(string name)
    {
        StringBuilder sb = new StringBuilder();
        foreach (char c in name)
        {
            // Control characters, double quotes, semicolons and backslashes are dropped; for
            // example a"b;c becomes abc. Every other character passes through unchanged.
            if (!char.IsControl(c) && c != '"' && c != ';' && c != '\\')
            {
                sb.Append(c);
            }
        }
        return sb.ToString();
    }

    private static int GetColspanValue(string rptName)
    {
        // 9 is the fallback and also acts as a marker: the caller replaces it with column count +
        // 1. A report mapped to 9 here is therefore widened the same way as an unlisted one.
        int colspan = 9;
        switch (rptName)
        {
            case "Less Hours Worked - Summary":
                colspan = 10;
                break;
            case "All Swipes":
                colspan = 17;
                break;
            case "All Swipes First and Last Punch Details":
            case "All Swipes Report With Matched Punches":
            case "Other All Swipes Details":
                colspan = 14;
                break;
            case "All Swipes Report Without Matched Punches":
                colspan = 16;
                break;
            case "Labour - Monthly Attendance":
                colspan = 17;
                break;
            case "General Monthly":
                colspan = 14;
                break;
            case "Raw Data":
                colspan = 8;
                break;
            case "Worked Days":
            case "Punctuality":
                colspan = 7;
                break;
            case "Less Hours Worked - Detail":
            case "Early Exit":
            case "Early Entry":
            case "Daily Wages Penalty Detail":
            case "Daily Wages Penalty Summary":
                colspan = 13;
                break;
            case "OverTimeSanction":
                colspan = 30;
                break;
            case "CL-BlockedDateil":
                colspan = 9;
                break;

        }
        return colspan;
    }

    /// <summary>
    /// This writes one header cell per column. The caption set is chosen by ReportName, the raw
    /// query value. The CL-BlockedDateil set shows department columns as "Level Name" and the
    /// shift-name columns as "Contractor Name".
    /// </summary>
    private void GenerateExcelHeaders(DataColumn dc)
    {
        string name = "";
        if (ReportName == "CL-BlockedDateil")
        {
            switch (dc.ColumnName.ToUpper())
            {
                // The allowance captions come from the Text of page controls rather than fixed
                // strings.
                case "SHIFT_ALLOW": name = lblshift.Text; break;
                case "FOOD_ALLOW": name = lblfood.Text; break;
                case "MEAL_ALLOW": name = lblmeal.Text; break;
                case "SH_ALLOW": name = lblSH.Text; break;

                case "MONTH OF DEDUCTION": name = "Month"; break;
                case "TOTALLATEIN": name = "Late Hours"; break;
                case "TOTALEARLYOUT": name = "Early Exit Hours"; break;
                case "LATEINDEDUCTION":
                case "EARLYOUTDEDUCTION": name = "Deduction Wages"; break;
                case "SLNO": name = " Sl.No."; break;
                case "EMPLOYEE NAME":
                case "EMPNAME":
                case "EMPLOYEENAME":
                case "EMPLOYEE_FIRSTNAME":
                case "EMPLOYEE_NAME": name = "CL Name"; break;
                case "EMPLOYEE ID":
                case "EMPLOYEE_ID":
                case "EMPLOYEE_CODE_ID":
                case "EMPLOYEEID":
                case "CARDNO":
                case "ONDUTY_EMPLOYEE_ID":
                case "MANUALTIMEENTRY_EMPLOYEE_ID": name = " CL Code"; break;
                case "DESIGNATION":
                case "TITLENAME": name = " Designation"; break;
                case "LEVEL NAME":
                case "BRANCHNAME":
                case "LEVELNAME":
                case "DEPTNAME": name = " Level Name"; break;

                case "SHIFTOUT": name = "Shift Out Time"; break;
                case "EARLYOUT":
                case "EARLYBY": name = "Early by Hrs"; break;
                case "GENDER": name = "Gender"; break;
                case "TOTAL DAYS WORKED": name = "Total Days Worked (Present)"; break;

                case "SHIFT_SHORTNAME":
                case "SHFTSHRTNAME":
                case "SHIFT_SHARTNAME":
                case "CONTRACTOR_NAME":
                    name = "Contractor Name"; break;
                case "DATE_240TH_WORKINGDAY_COMPLETED":
                    name = "CL InActive Date"; break;
                case "EMPLOYEECATEGORY":
                    name = "CL Category"; break;
                case "DATEOFJOINING":
                    name = "CL Joining Date"; break;
                case "ORGLEVEL":
                    name = "Location"; break;
                case "DEPARTMENTNAME":
                    name = "Department"; break;
            }
        }
        else
        {
            switch (dc.ColumnName.ToUpper())
            {
                case "SHIFT_ALLOW": name = lblshift.Text; break;
                case "FOOD_ALLOW": name = lblfood.Text; break;
                case "MEAL_ALLOW": name = lblmeal.Text; break;
                case "SH_ALLOW": name = lblSH.Text; break;

                case "MONTH OF DEDUCTION": name = "Month"; break;
                case "TOTALLATEIN": name = "Late Hours"; break;
                case "TOTALEARLYOUT": name = "Early Exit Hours"; break;
                case "LATEINDEDUCTION":
                case "EARLYOUTDEDUCTION": name = "Deduction Wages"; break;
                case "SLNO": name = " Sl.No."; break;
                case "EMPLOYEE NAME":
                case "EMPNAME":
                case "EMPLOYEENAME":
                case "EMPLOYEE_FIRSTNAME":
                case "EMPLOYEE_NAME": name = "CL Name"; break;
                case "EMPLOYEE ID":
                case "EMPLOYEE_ID":
                case "EMPLOYEE_CODE_ID":
                case "EMPLOYEEID":
                case "CARDNO":
                case "ONDUTY_EMPLOYEE_ID":
                case "MANUALTIMEENTRY_EMPLOYEE_ID": name = " CL Code"; break;
                case "DESIGNATION":
                case "TITLENAME": name = " Designation"; break;
                case "LEVEL NAME":
                case "BRANCHNAME":
                case "LEVELNAME":
                case "DEPTNAME": name = " Location"; break;

                case "SHIFTOUT": name = "Shift Out Time"; break;
                case "EARLYOUT":
                case "EARLYBY": name = "Early by Hrs"; break;
                case "GENDER": name = "Gender"; break;
                case "TOTAL DAYS WORKED": name = "Total Days Worked (Present)"; break;

                case "SHIFT_SHORTNAME":
                case "SHFTSHRTNAME":
                case "SHIFT_SHARTNAME":
                case "SSN":
                    name = "Shift "; break;

                case "LEVEL2DETAILS":
                    name = "Location"; break;
                case "CATEGORYNAME":
                    name = "CL Category"; break;
                case "ORGANIZATIONLEVEL":
                    name = "Organization Level"; break;
                case "DATE":
                    name = "Date"; break;
                // MACHINE RAW CLOUMN(S)
                case "IN READER ID": name = "In ReaderID"; break;
                case "IN DATE":
                case "INDATE":
                case "MANUALTIMEENTRY_INDATE":
                    name = "In Date"; break;
                case "IN TIME":
                case "INTIME":
                case "MANUALTIMEENTRY_INTIME":
                    name = "In Time"; break;
                case "IN PUNCH TYPE":
                case "CLK_INPUNCHTYPE":
                    name = "In Punch Type"; break;
                case "OUT PUNCH TYPE":
                case "CLK_OUTPUNCHTYPE":
                    name = "Out Punch Type"; break;
                case "OUT READER ID":
                    name = "Out ReaderID"; break;
                case "OUT DATE":
                case "MANUALTIMEENTRY_OUTDATE":
                case "OUTDATE":
                case "ONDUTY_TODATE":
                    name = "Out Date"; break;
                case "OUT TIME":
                case "OUTTIME":
                case "ONDUTY_TOTIME":
                case "MANUALTIMEENTRY_OUTTIME":
                    name = "Out Time"; break;
                case "REMARKS":
                    name = "Remarks"; break;
                //WORKING HOURS  
                case "HRSWORK":
                    name = "Hours Worked"; break;
                case "EXCESS":
                    name = "Excess / Discrepancy Hours(hh:mm)"; break;
                case "TERMINAL_NAME":
                    name = "Terminal ID"; break;
                case "SHIFT_TOTALWORKINGHOURS":
                    name = "Defined Work Hours"; break;
                case "TOTALLESSHRS":
                    name = "Less Hours"; break;
                case "PUNCHDATE":
                    name = "Punch Date"; break;
                case "PUNCHTIME":
                    name = "Punch Time"; break;
                case "PUNCHTYPE":
                    name = "Punch Type (Value)"; break;
                case "PROCESS":
                case "ONDUTY_STATUS":
                case "MANUALTIMEENTRY_STATUS":
                case "OVERTIMESTATUS":
                    name = "Status"; break;
                case "BREAKHOURS":
                    name = "TBH"; break;
                case "LUNCHHOURS":
                    name = "TLH"; break;
                case "OVERTIMEHOURS":
                    name = "OT"; break;
                case "LATEIN":
                    name = "Late In"; break;
                case "FIRSTSESSION":
                case "FIRST SESSION":
                    {
                        name = "First Session"; break;
                    }
                case "SECONDSESSION":
                case "SECOND SESSION":
                    {
                        name = "Second Session"; break;

                    }
                case "SHIFTIN":
                    name = "Shift Time"; break;
                case "OUTPUNCH":
                case "INPUNCH":
                    name = "Punch Type"; break;
                case "PRESENT":
                    name = "Present"; break;
                case "ABSENT":
                    name = "Absent"; break;
                case "TOTAL LATE DAYS":
                    name = "Total Late Days"; break;
                case "TOTAL LATE HOURS":
                    name = "Total Late Hours"; break;
                case "TOTAL EARLY EXIT DAYS":
                    name = "Total Early Exit Days"; break;
                case "TOTAL EARLY EXIT HOURS":
                    name = "Total Early Exit Hours"; break;
                case "TOTAL OT DAYS":
                    name = "Total OT Days"; break;
                case "TOTAL OT HOURS":
                    name = "Total OT Hours"; break;
                case "OFFOT":
                    name = "WO-OT Hours"; break;
                case "HOLOT":
                    name = "H-OT Hours"; break;
                case "NORMOT":
                    name = "WD-OT Hours"; break;
                case "NORM OT HRS":
                    name = "Norm OT Hrs"; break;
                case "WEEKOFF OT HRS":
                    name = "WeekOff OT Hrs"; break;
                case "HOLIDAY OT HRS":
                    name = "Holiday OT Hrs"; break;
                case "OTHERS":
                    name = "Others"; break;
                case "TOTAL_HOURSWORKINMINS":
                    name = "Total Hours Worked"; break;
                case "SHIFT_STARTTIME":
                    name = "Shift In Time"; break;
                case "ONDUTY_FROMDATE":
                    name = "From Date"; break;
                case "ONDUTY_FROMTIME":
                    name = "From Time"; break;
                case "ONDUTY_REASON":
                case "MANUALTIMEENTRY_REASON":
                    name = "Reason"; break;
                case "CREATED_BY":
                    name = "Created By"; break;
                case "CREATED_DATETIME":
                    name = "Created on"; break;
                case "TOTALMINSALLOCATED":
                    name = "Total Hours Allocated"; break;
                case "TOTALLESSHRSCOUNTDAYS":
                    name = "Less Hours - Days"; break;
                case "WORKINGDAYS": name = "Working Days"; break;
                // Over Time Sanction
                case "ACTHRSOT":
                    // The OT sanction captions also come from the Text of page controls named
                    // after the columns.
                    name = ACTHRSOT.Text; break;
                case "HRSOT":
                    name = "Modified Week Day OT Hrs"; break;
                case "ACTOFFOT":
                    name = ACTOFFOT.Text; break;
                case "ACTHOLOT":
                    name = ACTHOLOT.Text; break;
                case "SPEC_NORMOT1":
                    name = SPEC_NormOT1.Text; break;
                case "MODIFIED_SPEC_NORMOTHRS1":
                    name = Modified_Spec_NormOTHrs1.Text; break;
                case "SPEC_NORMOT2":
                    name = SPEC_NormOT2.Text; break;
                case "MODIFIED_SPEC_NORMOTHRS2":
                    name = Modified_Spec_NormOTHrs2.Text; break;
                case "SPEC_OFFOT1":
                    name = SPEC_OffOT1.Text; break;
                case "MODIFIED_SPEC_OFFOTHRS1":
                    name = Modified_Spec_OffOTHrs1.Text; break;
                case "SPEC_OFFOT2":
                    name = SPEC_OffOT2.Text; break;
                case "MODIFIED_SPEC_OFFOTHRS2":
                    name = Modified_Spec_OffOTHrs2.Text; break;
                case "SPEC_HOLOT1":
                    name = SPEC_HOLOT1.Text; break;
                case "MODIFIED_SPEC_HOLOTHRS1":
                    name = Modified_Spec_HolOTHrs1.Text; break;
                case "SPEC_HOLOT2":
                    name = SPEC_HOLOT2.Text; break;
                case "MODIFIED_SPEC_HOLOTHRS2":
                    name = Modified_Spec_HolOTHrs2.Text; break;
                case "MODIFIED_SHIFT_ALLOW":
                    name = lblshiftModified.Text; break;
                case "MODIFIED_FOOD_ALLOW":
                    name = lblfoodModified.Text; break;
                case "MODIFIED_MEAL_ALLOW":
                    name = lblmealModified.Text; break;
                case "MODIFIED_SH_ALLOW":
                    name = lblSHmodified.Text; break;
                case "AF ATTENDANCE":
                    name = "AN Attendance"; break;
                case "HRSEXTRA":
                    name = "Extra Hours"; break;
                case "MODIFIED_BY":
                    name = "Modify By"; break;
                case "MODIFIED_DATETIME":
                    name = "Modify On"; break;
                case "NOTALLOCATEDDATES":
                    name = "Not Allocated Dates"; break;
                case "CONTRACTOR_NAME":
                    name = "Contractor Name"; break;
                case "DATE_240TH_COMPLETED":
                    name = "InActive Date"; break;
                // Night shift details
                case "DAYIN":
                    name = "Day IN"; break;
                case "LUNCHOUT":
                    name = "Lunch Out"; break;
                case "LUNCHIN":
                    name = "Lunch IN"; break;
                case "DAYOUT":
                    name = "Day Out"; break;
                case "CL_CODE":
                    name = "CL Code"; break;
                case "CL_NAME":
                    name = "CL Name"; break;
                case "LEVEL_NAME":
                    name = "Department"; break;
                case "EMPLOYEECATEGORY":
                    name = "CL Category"; break;
                case "BLOCATION":
                    name = "Location"; break;
            }
        }
        // name stays empty for columns with no case, which then show the data column name as it
        // stands.
        if (name != "")
        {
            Response.Write("<td class='xl68'> " + name + "</td>");
        }
        else
        {
            Response.Write("<td class='xl68'> " + dc.ColumnName + "</td>");
        }
    }

    #endregion


}
