/*
 * Builds a continuous-working-days report for one date and either shows it in a Crystal Reports
 * viewer or sends it as an .xls download made with NPOI. Page_Load sets the resource manager and
 * culture, works out whether the user is an individual user, and converts the entered date into
 * strDate. The View and Export handlers read the filter boxes and call GetReportData, which passes
 * the date, the chosen day-count type and the session's level, group and employee values to the
 * query. LoadAndBindReport stores the result, header, extra table, report path and type under
 * session keys, and BindCrystalReport rebuilds the viewer from those keys, so Page_Init can rebind
 * them on later requests before Page_Load runs.
 */
#region

using System;
using System.Data;
using System.Resources;
using System.Globalization;
using System.Threading;
using System.Reflection;
using System.Web.UI.WebControls;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.POIFS.FileSystem; 
using BorderStyle = NPOI.SS.UserModel.BorderStyle;

#endregion

public partial class Reports_TA_UI_Report_ContinuousWorkingDays : Base.BasePage
{
    #region " Variables declaration "

    private readonly GetReports rptEmp = new GetReports();
    private readonly Rpt_Common rptcommon = new Rpt_Common();
    private readonly cls_Common objCommon = new cls_Common();
    private readonly Cls_CheckUser objCheckUser = new Cls_CheckUser();
    private readonly HeaderInformation hdrTable = new HeaderInformation();
    /// <summary>
    /// One report document per page instance: BindCrystalReport loads it and Page_Unload closes it,
    /// so it is never reused across requests.
    /// </summary>
    private CrystalDecisions.CrystalReports.Engine.ReportDocument rptDoc = new CrystalDecisions.CrystalReports.Engine.ReportDocument();

    /// <summary>
    /// Converted form of txtDate.Text, rebuilt in Page_Load and again in LoadAndBindReport; it is
    /// the date sent to the query and written into the report header.
    /// </summary>
    private string strDate = string.Empty;
    private string gstrDateFormat = string.Empty;
    /// <summary>
    /// Filled only by GetFieldValues, so a load driven by the query string runs with both left
    /// empty, meaning no employee filter.
    /// </summary>
    private string empId = string.Empty;
    private string employeeName = string.Empty;

    ResourceManager rm;
    CultureInfo ci;
    /// <summary>
    /// Cached in ViewState after the first CheckIndividualUser call, so later postbacks skip the
    /// check; a value of 1 or more marks an individual user.
    /// </summary>
    int intIndividualUser;

    #endregion

    #region " Events "
    /// <summary>
    /// Rebinds from the session data of the last successful load so the viewer has a source on this
    /// request; BindCrystalReport returns at once if no report path was stored.
    /// </summary>
    protected void Page_Init(object sender, EventArgs e)
    {
        if (Session["Ses_dtSource_CWD"] != null)
        {
            BindCrystalReport();
        }
    }

    // The report document is released once the page has rendered it.
    protected void Page_Unload(object sender, EventArgs e)
    {
        rptDoc.Close();
        rptDoc.Dispose();
    }

    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);

        // The resource base name comes from the session's active language, and every label, alert
        // and the report file path are read through rm, so this must run before any handler.
        rm = new ResourceManager(Convert.ToString(Session["Session_ActiveLanguage"]), Assembly.Load("App_GlobalResources"));
        ci = Thread.CurrentThread.CurrentCulture;
        site.SiteMapProvider = Convert.ToString(Session["SiteMapProvider"]);

        string js = "<script language='javascript'>";
        js = js + "SetAlertMessages('" + rm.GetString("Alert_EnterDate", ci) + "');"; //alert
        js += "</script>";
        Page.RegisterStartupScript("SetAlertMessages", js);
        if (ViewState["vs_intIndividualUser"] != null)
        {
            intIndividualUser = Convert.ToInt16(ViewState["vs_intIndividualUser"]);
        }
        else
        {
            intIndividualUser = objCheckUser.CheckIndividualUser(Convert.ToString(Session["UserGroupName"]));
            ViewState["vs_intIndividualUser"] = intIndividualUser;
        }

        // This runs on every request, not only the first, so an individual user never sees the
        // employee filter controls.
        if (intIndividualUser >= 1)
        {
            PlaceHolderCWD.Controls.Clear();
            divEmployeeDetails.Visible = false;
        }

        if (!IsPostBack)
        {
            CheckPages(337);
            objCommon.menu("Continuos Reports", "337");
            Hidden1.Value = Convert.ToString(Session["IDateFormat"]);
            // Going through ToShortDateString and back drops the time of day before the date is
            // formatted with the session's display format.
            txtDate.Text =
                Convert.ToDateTime(DateTime.Now.ToShortDateString()).ToString(
                    Convert.ToString(Session["MDateFormat"]));

            btn_View.Text = "&nbsp;&nbsp;" + rm.GetString("btn_View", ci);
            btn_Export.Text = "&nbsp;&nbsp;" + rm.GetString("btn_ExporttoExcel", ci);

            lblEmployeeName.Text = rm.GetString("email_EmployeeCL", ci);
            lblEmployeeId.Text = rm.GetString("email_EmployeeCLId", ci);
            lblDate.Text = rm.GetString("email_FromDate", ci);
            reqDate.ErrorMessage = rm.GetString("Alert_PleaseselectFromDate", ci);

            // Convert.ToInt16 of a missing value gives 0, so the test fails only when the key is
            // absent; any stored level is cleared on first load, and the query then gets 0.
            if (Session["parentLevelId"] != null ||
                Convert.ToInt16(Session["parentLevelId"]) != 0)
            {
                Session["parentLevelId"] = null;
            }

            // Both query parameters must be present. The report then loads straight away.
            if (Request.QueryString["dtDate"] != null && 
                Request.QueryString["reportTypes"] != null)
            {
                txtDate.Text = Request.QueryString["dtDate"];
                SetReportTypeFromQueryString(Request.QueryString["reportTypes"]);
                // Needed here because the general gstrDateFormat assignment below runs only after
                // this branch, and LoadAndBindReport converts the date with it.
                gstrDateFormat = Convert.ToString(Session["MDateFormat"]);
                LoadAndBindReport();
            }
        }

        if (Session["MDateFormat"] != null)
        {
            gstrDateFormat = Convert.ToString(Session["MDateFormat"]);
        }
        strDate = objCommon.DateConvertion(gstrDateFormat, txtDate.Text);
    }

    /// <summary>
    /// Server check that the date is today or earlier: a date one day ahead gives a span of 1 day
    /// and fails, while today or any past date gives 0 or less and passes.
    /// </summary>
    public void ValidateDate(Object sender, ServerValidateEventArgs e)
    {
        try
        {
            string dateText = objCommon.DateConvertion(gstrDateFormat, txtDate.Text);
            DateTime selectedDate = DateTime.Parse(dateText);
            TimeSpan fromToday = selectedDate.Subtract(DateTime.Today.Date);
            e.IsValid = fromToday.Days <= 0;

            if (e.IsValid != true)
            {
                Message(rm.GetString("Alert_EnterValidFromDate", ci));
            }
        }
        catch
        {
            // A date that cannot be converted or parsed fails validation without showing an alert.
            e.IsValid = false;
        }
    }

    // Shared view/export data retrieval method
    private DataSet GetReportData()
    {
        // For an individual user the session's own employee code is sent, and the name is empty
        // because GetFieldValues clears it.
        return rptEmp.SelectContinuosWokring(
            strDate,
            GetSelectedType(),
            Convert.ToInt32(Session["parentLevelId"]),
            Convert.ToString(Session["UserGroupName"]),
            intIndividualUser >= 1 ? Convert.ToString(Session["EmployeeCodeId"]) : empId,
            employeeName);
    }

    protected void btn_View_Click(object sender, EventArgs e)
    {
        // Page.IsValid covers both the required-date check and ValidateDate, so an empty or future
        // date stops here without querying.
        if (!Page.IsValid)
        {
            return;
        }

        try
        {
            GetFieldValues();
            LoadAndBindReport();
        }
        catch (Exception ex)
        {
            Message(ex.Message);
        }
    }

    protected void btn_Export_Click(object sender, EventArgs e)
    {
        if (!Page.IsValid)
        {
            return;
        }

        try
        {
            GetFieldValues();

            DataSet ds = GetReportData();
            // A null result, a set with no tables or a first table with no rows all show the
            // no-record alert, and no file is sent.
            if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
            {
                Message(rm.GetString("Alert_Thereisnorecord", ci));
                return;
            }

            ExportToExcel(ds.Tables[0]);
        }
        catch (Exception ex)
        {
            Message(ex.Message);
        }
    }

    private void LoadAndBindReport()
    {
        // On the query-string path strDate has not been set yet when this runs, so the date must
        // be converted here.
        strDate = objCommon.DateConvertion(gstrDateFormat, txtDate.Text);

        DataSet dsReport = GetReportData();

        // When nothing is found the panel is hidden, but the session keys from any earlier load
        // are left as they were.
        if (dsReport == null || dsReport.Tables.Count == 0 || dsReport.Tables[0].Rows.Count == 0)
        {
            Message(rm.GetString("Alert_Thereisnorecord", ci));
            pnlReport.Visible = false;
            return;
        }

        DataTable dtHeader = BuildReportHeader();
        DataTable dtTable1 = new DataTable();

        int parentLevelId = Convert.ToInt32(Session["parentLevelId"]);
        // The extra table is fetched only for a nonzero level; otherwise an empty table is stored
        // so the report's Table_1 still gets a source.
        if (parentLevelId != 0)
        {
            dtTable1 = rptEmp.getHeader(parentLevelId);
        }

        // The report file path is read from the resources, so each language can point to its own
        // report file.
        string rptFile = Server.MapPath(rm.GetString("ContinuosWorking", ci));

        // These five keys carry everything BindCrystalReport needs; all must be set before it
        // runs, here and when Page_Init rebinds on a later request.
        Session["Ses_dtSource_CWD"] = dsReport.Tables[0];
        Session["Ses_dtHdr_CWD"] = dtHeader;
        Session["Ses_dtTable1_CWD"] = dtTable1;
        Session["Ses_rptFile_CWD"] = rptFile;
        Session["Ses_rptType_CWD"] = GetSelectedType();

        lblSelectedType.Text = GetSelectedTypeLabel();

        BindCrystalReport();
        pnlReport.Visible = true;
    }

    private void BindCrystalReport()
    {
        string rptFile = Convert.ToString(Session["Ses_rptFile_CWD"]);
        if (string.IsNullOrEmpty(rptFile))
        {
            return;
        }

        DataTable dtSource = Session["Ses_dtSource_CWD"] as DataTable;
        DataTable dtHeader = Session["Ses_dtHdr_CWD"] as DataTable;
        // A missing extra table is replaced with an empty one, so Table_1 always gets a source.
        DataTable dtTable1 = Session["Ses_dtTable1_CWD"] as DataTable ?? new DataTable();
        string reportType = Convert.ToString(Session["Ses_rptType_CWD"]);

        // The table names Table_1, Table and Header and the three parameter names must match those
        // defined inside the report file.
        rptDoc.Load(rptFile);
        rptDoc.Database.Tables["Table_1"].SetDataSource(dtTable1);
        rptDoc.Database.Tables["Table"].SetDataSource(dtSource);
        rptDoc.Database.Tables["Header"].SetDataSource(dtHeader);

        rptDoc.SetParameterValue("DtFormat", Convert.ToString(Session["MDateFormat"]));
        rptDoc.SetParameterValue("TimeFormat", Convert.ToString(Session["MTimeFormat"]));
        rptDoc.SetParameterValue("ReportType", reportType);

        rptViewer.ReportSource = rptDoc;
        rptViewer.DataBind();
    }

    private DataTable BuildReportHeader()
    {
        // The header holds one row with blank title and address fields; FromDate and ToDate are
        // both strDate because the report covers a single date.
        DataTable dtHeader = hdrTable.CreateHeader();
        dtHeader.TableName = "Header";

        DataRow drHeader = dtHeader.NewRow();
        drHeader["Link"] = 1;
        drHeader["Hdr1"] = "";
        drHeader["Hdr2"] = "";
        drHeader["Address1"] = "";
        drHeader["Address2"] = "";
        drHeader["ReportName"] = "Continuous Working Days Report";
        drHeader["FromDate"] = strDate;
        drHeader["ToDate"] = strDate;
        dtHeader.Rows.Add(drHeader);

        return dtHeader;
    }

    private void GetFieldValues()
    {
        if (intIndividualUser >= 1)
        {
            empId = string.Empty;
            employeeName = string.Empty;
            return;
        }

        // Commas become "~", so "12, 15" is sent as "12~ 15". The query side reads that as a list
        // separator in the codes, and matches the name as a part of the employee's name.
        empId = txtEmployeeId.Text.Trim().Replace(",", "~");
        employeeName = txtEmployeeName.Text.Trim().Replace(",", "~");
    }

    /// <summary>
    /// Radio buttons are tested in the order 9, 10, all; if none is checked the result is 8Days,
    /// matching the default in SetReportTypeFromQueryString.
    /// </summary>
    private string GetSelectedType()
    {
        if (rb9Days.Checked)
        {
            return "9Days";
        }

        if (rb10Days.Checked)
        {
            return "10Days";
        }

        if (rbAllDays.Checked)
        {
            return "AllDays";
        }

        return "8Days";
    }

    /// <summary>
    /// Must follow the same order as GetSelectedType so the label shown and used in the export
    /// title and file name matches the type sent to the query.
    /// </summary>
    private string GetSelectedTypeLabel()
    {
        if (rb9Days.Checked)
        {
            return "9 Days";
        }

        if (rb10Days.Checked)
        {
            return "10 Days";
        }

        if (rbAllDays.Checked)
        {
            return "All Days";
        }

        return "8 Days";
    }

    private void SetReportTypeFromQueryString(string reportTypes)
    {
        rb8Days.Checked = false;
        rb9Days.Checked = false;
        rb10Days.Checked = false;
        rbAllDays.Checked = false;

        switch (reportTypes)
        {
            case "9Days": rb9Days.Checked = true; break;
            case "10Days": rb10Days.Checked = true; break;
            // Both capitalisations select all days; any other value, including an empty one,
            // selects 8 days.
            case "AllDays":
            case "Alldays": rbAllDays.Checked = true; break;
            default: rb8Days.Checked = true; break;
        }
    }

    private void ExportToExcel(DataTable dt)
    {
        // HSSFWorkbook writes the older binary .xls format, which matches the extension and
        // content type used below.
        HSSFWorkbook workbook = new HSSFWorkbook();
        ISheet sheet = workbook.CreateSheet("ContinuousWorkingDays");

        HSSFFont titleFont = (HSSFFont)workbook.CreateFont();
        titleFont.Boldweight = (short)FontBoldWeight.Bold;
        titleFont.Color = HSSFColor.Maroon.Index;
        titleFont.FontHeightInPoints = 10;

        HSSFCellStyle titleStyle = (HSSFCellStyle)workbook.CreateCellStyle();
        titleStyle.SetFont(titleFont);
        titleStyle.Alignment = HorizontalAlignment.Center;

        HSSFCellStyle headerStyle = (HSSFCellStyle)workbook.CreateCellStyle();
        // The header cells use the same bold maroon font as the title but add a white fill and
        // thin borders.
        headerStyle.SetFont(titleFont);
        headerStyle.FillForegroundColor = IndexedColors.White.Index;
        headerStyle.FillPattern = FillPattern.SolidForeground;
        headerStyle.BorderTop = BorderStyle.Thin;
        headerStyle.BorderBottom = BorderStyle.Thin;
        headerStyle.BorderLeft = BorderStyle.Thin;
        headerStyle.BorderRight = BorderStyle.Thin;

        HSSFCellStyle dataStyle = (HSSFCellStyle)workbook.CreateCellStyle();
        dataStyle.BorderTop = BorderStyle.Thin;
        dataStyle.BorderBottom = BorderStyle.Thin;
        dataStyle.BorderLeft = BorderStyle.Thin;
        dataStyle.BorderRight = BorderStyle.Thin;

        int rowIndex = 0;

        // Title row
        IRow titleRow = sheet.CreateRow(rowIndex);
        string title = "Continuous " + GetSelectedTypeLabel() + " Working Days Report  -  Date: " + txtDate.Text;
        titleRow.CreateCell(0).SetCellValue(title);
        titleRow.GetCell(0).CellStyle = titleStyle;

        // The title is merged across every data column, so 5 columns merge cells 0 through 4 of
        // the first row; with a single column no merge is added.
        if (dt.Columns.Count > 1)
        {
            sheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, dt.Columns.Count - 1));
        }

        // Two steps leave row 1 blank, so the column names go in row 2 and the data starts in row
        // 3.
        rowIndex++;
        rowIndex++;

        // Header row
        IRow headerRow = sheet.CreateRow(rowIndex++);
        for (int i = 0; i < dt.Columns.Count; i++)
        {
            headerRow.CreateCell(i).SetCellValue(dt.Columns[i].ColumnName);
            headerRow.GetCell(i).CellStyle = headerStyle;
        }

        // Data rows
        foreach (DataRow dataRow in dt.Rows)
        {
            IRow row = sheet.CreateRow(rowIndex++);
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                row.CreateCell(i).SetCellValue(Convert.ToString(dataRow[i]));
                row.GetCell(i).CellStyle = dataStyle;
                // This runs for every cell, so each column is refit as each row is added and ends
                // wide enough for its longest value.
                sheet.AutoSizeColumn(i);
            }
        }

        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
        {
            workbook.Write(memoryStream);

            // The label loses its spaces, so 9 Days gives ContinuousWorkingDays_9Days_ followed by
            // the server date as yyyyMMdd and .xls.
            string fileName = "ContinuousWorkingDays_" + 
                GetSelectedTypeLabel().Replace(" ", "") + "_" +
                DateTime.Now.ToString("yyyyMMdd") + ".xls";

            Response.ContentType = "application/vnd.ms-excel";
            Response.AddHeader("Content-Disposition", "attachment;filename=" + fileName);
            Response.Clear();
            // Response.End stops the page here, so no HTML is added to the file.
            Response.BinaryWrite(memoryStream.ToArray());
            Response.End();
        }
    }
    #endregion
}
