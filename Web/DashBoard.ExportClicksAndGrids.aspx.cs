/*
 * Handles the dashboard page's export buttons, grid formatting, news banner, tab restoring and
 * continuous-working report links. Each export click reads its category's count from a count label
 * through GetDataCountValue, then calls ExportXLPDF with the category, count and format. For the
 * continuous-working categories, that count step already calls getReport itself. The three
 * row-bound handlers rebuild the resource manager from the session language on every row, then
 * swap English topic names for localized text and an icon. Page fields are recreated on every
 * request, so tab choices travel in hidden fields and Session, and LoadDash turns them into a
 * startup script.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Threading;
using System.Resources;
using System.Reflection;
using System.Web.UI.WebControls.WebParts;
using System.Timers;
using BusinessAccessLayer;
using System.Data.SqlTypes;

public partial class DashBoard : Base.BasePage
{
    #region Declarations

    cls_Common objCommon = new cls_Common();
    EmployeeEventData ObjEmployeeEventData = new EmployeeEventData();    
    userRightsEventData objUserRight = new userRightsEventData();
    Dashboard objDash = new Dashboard();
    DataSet dstAttendance = new DataSet();
    GetReports objReport = new GetReports();
    GetReports rptEmp = new GetReports();
    Rpt_Common rptcommon = new Rpt_Common();
    Cls_CheckUser objCheckUser = new Cls_CheckUser();
    /// <summary>
    /// GetDataCountValue sets this for the continuous-working categories just before it calls
    /// getReport; like every field here, it starts over on each request.
    /// </summary>
    private string reportTypes = string.Empty;
    private string SelectedShift = string.Empty;
    private string From_Date = string.Empty;
    private string LevelId = string.Empty;
    /// <summary>
    /// LoadNews rebuilds this from scratch on each call.
    /// </summary>
    private string marqText = string.Empty;
    private string strEmpAutoId = "0";

    #endregion

    /// <summary>
    /// The first result table must be named "Table" (the name a data adapter gives its first
    /// result); a missing or empty table shows the localized no-record alert and stores nothing.
    /// </summary>
    private void ExportToExcel(string ReportName, DataSet dsEmp, string strFromdate)
    {
        if (dsEmp.Tables["Table"] == null || dsEmp.Tables["Table"].Rows.Count == 0)
        {
            Message(rm.GetString("Alert_Thereisnorecord", ci));
            return;
        }       

        // The data set goes through Session because the export page runs in a new request after
        // the redirect; the same date is sent as both from and to date, so the export covers that
        // one day.
        Session["Export_ExcelData"] = dsEmp;
        Response.Redirect("Reports/Excel_Export.aspx?ReportName=" + ReportName + "&FrmDate=" + strFromdate + "&toDate=" + strFromdate);
    }

    /// <summary>
    /// Excel export for the category named in the button's CommandArgument; the count is read first
    /// so a zero count shows the no-record alert instead of exporting.
    /// </summary>
    protected void ImgAbsentExcel_Click(object sender, ImageClickEventArgs e)
    {
        try
        {
            ImageButton Export = (ImageButton)sender;
            int countValue = 0;
            countValue = GetDataCountValue(Export, countValue);
            ExportXLPDF(Export.CommandArgument, countValue, "Excel");
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }
    /// <summary>
    /// Same steps as the Excel handler above, but asks ExportXLPDF for PDF; a non-numeric count
    /// label makes Convert.ToInt32 throw, and the catch shows the exception text instead.
    /// </summary>
    protected void ImgAbsentPDF_Click(object sender, ImageClickEventArgs e)
    {
        try
        {
            ImageButton Export = (ImageButton)sender;
            int countValue = 0;
            countValue = GetDataCountValue(Export, countValue);
            ExportXLPDF(Export.CommandArgument, countValue, "PDF");
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }
    /// <summary>
    /// Excel export for the CL employee button; the steps are the same count-then-export ones, so
    /// the CommandArgument alone decides which label is read.
    /// </summary>
    protected void ImageCLemployee_Click(object sender, ImageClickEventArgs e)
    {
        try
        {
            ImageButton Export = (ImageButton)sender;
            int countValue = 0;
            countValue = GetDataCountValue(Export, countValue);
            ExportXLPDF(Export.CommandArgument, countValue, "Excel");
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }
    /// <summary>
    /// PDF counterpart of ImageCLemployee_Click.
    /// </summary>
    protected void ImageCLemployeePDF_Click(object sender, ImageClickEventArgs e)
    {
        try
        {
            ImageButton Export = (ImageButton)sender;
            int countValue = 0;
            countValue = GetDataCountValue(Export, countValue);
            ExportXLPDF(Export.CommandArgument, countValue, "PDF");
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }
    /// <summary>
    /// Excel export for the continuous-working buttons; for those categories GetDataCountValue has
    /// already called getReport or shown an alert, and ExportXLPDF is still called afterwards with
    /// the returned count.
    /// </summary>
    protected void ImageContinuosWorking_Click(object sender, ImageClickEventArgs e)
    {
        try
        {
            ImageButton Export = (ImageButton)sender;
            int countValue = 0;
            countValue = GetDataCountValue(Export, countValue);
            ExportXLPDF(Export.CommandArgument, countValue, "Excel");
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    }
    /// <summary>
    /// PDF counterpart of ImageContinuosWorking_Click.
    /// </summary>
    protected void ImageContinuosWorkingPDF_Click(object sender, ImageClickEventArgs e)
    {
        try
        {
            ImageButton Export = (ImageButton)sender;
            int countValue = 0;
            countValue = GetDataCountValue(Export, countValue);
            ExportXLPDF(Export.CommandArgument, countValue, "PDF");
        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }

    }
    /// <summary>
    /// Maps the button's CommandArgument to its count label and returns that label's number; an
    /// argument not listed falls to default and returns the countValue passed in, which every
    /// caller sets to 0. Some labels serve two arguments, such as "Leave" and "Leave_Angler".
    /// Convert.ToInt32 throws on empty or non-numeric label text, and the calling handler's catch
    /// reports it.
    /// </summary>
    private int GetDataCountValue(ImageButton Export, int countValue)
    {
        switch (Export.CommandArgument)
        {
            case "MonthlyAttendance":
                countValue = Convert.ToInt32(lblCountPresent.Text);
                break;
            case "Absentees":
                countValue = Convert.ToInt32(lblCountAbsent.Text);
                break;
            case "Leave":
            case "Leave_Angler":
                countValue = Convert.ToInt32(lblCountLeaveTaken.Text);
                break;
            case "OnDutyEntry":
            case "OnDuty":
                countValue = Convert.ToInt32(lblCountOnduty.Text);
                break;
            case "AttendanceSummary":
                countValue = Convert.ToInt32(lblAttendanceSummary.Text);
                break;
            case "Punctuality":
                countValue = Convert.ToInt32(lblCountPunctuality.Text);
                break;
            case "LateEntry":
                countValue = Convert.ToInt32(lblCountLateEntry.Text);
                break;
            case "EarlyExit":
                countValue = Convert.ToInt32(lblCountEarlyExit.Text);
                break;
            case "ShiftNotAllocated":
            case "Shift Not Allocated":
                countValue = Convert.ToInt32(lblShiftNotAllocated.Text);
                break;
            case "OverTime":
                countValue = Convert.ToInt32(lblCountOverTime.Text);
                break;
            case "Discrepancy":
                countValue = Convert.ToInt32(lblCountDiscrepancy.Text);
                break;
            case "RawData":
                countValue = Convert.ToInt32(lblCountNoProcessRecord.Text);
                break;
            case "CL-BlockedDateil":
                countValue = Convert.ToInt32(lblBlocking240DaysCount.Text);
                break;
            // Unlike the cases above, the day-count cases also act here: they set reportTypes and
            // call getReport only when the count is above zero, and otherwise show a fixed English
            // alert.
            case "8DaysWorking":
                countValue = Convert.ToInt32(lbl8daysworkingCount.Text);
                reportTypes = "8days";
                if (countValue > 0)
                    getReport("8DaysWorking", countValue);
                else
                    Message("There is no record");
                break;
            case "9DaysWorking":
                countValue = Convert.ToInt32(lbl9daysworkingCount.Text);
                reportTypes = "9days";
                if (countValue > 0)
                    getReport("9DaysWorking", countValue);
                else
                    Message("There is no record");
                break;
            case "10DaysWorking":
                countValue = Convert.ToInt32(lbl10daysworkingCount.Text);
                reportTypes = "10days";
                if (countValue > 0)
                    getReport("10DaysWorking", countValue);
                else
                    Message("There is no record");
                break;
            // The combined case sums the three day counts. For example, 2 + 0 + 3 = 5, so
            // getReport runs with reportTypes "All" and 5; only when all three are 0 does the
            // alert appear, and reportTypes then keeps its earlier value.
            case "ContinuosWorking":
                int days8Count = Convert.ToInt32(lbl8daysworkingCount.Text);
                int days9Count = Convert.ToInt32(lbl9daysworkingCount.Text);
                int days10Count = Convert.ToInt32(lbl10daysworkingCount.Text);
                countValue = days8Count + days9Count + days10Count;
                if (countValue > 0)
                {
                    reportTypes = "All";
                    getReport("ContinuosWorking", countValue);
                }
                else
                    Message("All days working counts are zero.");
                break;
            default:
                break;
        }

        return countValue;
    }
    /// <summary>
    /// Formats the attendance grid; the resource manager and culture are rebuilt for every row from
    /// Session["Session_ActiveLanguage"], so the text follows the language stored for the session.
    /// </summary>
    protected void dgrdException_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        string ActiveLanguage = Convert.ToString(Session["Session_ActiveLanguage"]);
        rm = new System.Resources.ResourceManager(ActiveLanguage, Assembly.Load("App_GlobalResources"));
        ci = Thread.CurrentThread.CurrentCulture;
        // The header shows the session's total-employee text and a localized Count caption.
        if (e.Row.RowType == DataControlRowType.Header)
        {
            Label lblHeaderName = (Label)e.Row.Cells[0].FindControl("lblHeaderName");
            Label lblHeadCount = (Label)e.Row.Cells[0].FindControl("lblHeadCount");
            lblHeaderName.Text = Convert.ToString(Session["TotalEmployee"]);
            lblHeadCount.Text = rm.GetString("Dash_Count", ci);
        }


        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            Label lbltopic = (Label)e.Row.Cells[0].FindControl("lbltopic");
            ImageButton imgtips = (ImageButton)e.Row.Cells[0].FindControl("imgtips");
            // Data rows arrive with English topic names; known topics get localized text and their
            // icon, while any other topic keeps its bound text and image.
            switch (lbltopic.Text)
            {
                case "Present":
                    lbltopic.Text = rm.GetString("AttendanceCode_Present", ci);
                    imgtips.ImageUrl = "dist/img/icon1.jpg";
                    break;
                case "Absent":
                    lbltopic.Text = rm.GetString("Dash_Absent", ci);
                    imgtips.ImageUrl = "dist/img/icon2.jpg";
                    break;
                case "Approved Leave":
                    lbltopic.Text = rm.GetString("Dash_ApprovedLeave", ci);
                    imgtips.ImageUrl = "dist/img/icon3.jpg";
                    break;
                case "Approved OnDuty":
                    lbltopic.Text = rm.GetString("Dash_ApprovedOnDuty", ci);
                    imgtips.ImageUrl = "dist/img/icon4.jpg";
                    break;
                case "Punctuality":
                    lbltopic.Text = rm.GetString("Dash_Punctuality", ci);
                    imgtips.ImageUrl = "dist/img/icon5.jpg";
                    break;
                case "Attendance Summary":
                    lbltopic.Text = rm.GetString("Dash_AttendanceSummary", ci);
                    imgtips.ImageUrl = "dist/img/icon6.jpg";
                    break;
            }
        }
    }

    /// <summary>
    /// Adds a second header row above the grid's own header. It holds a blank one-column cell, then
    /// Pending, Forwarded and Approved cells spanning two columns each, seven columns in all. It
    /// reads gvBoardDetails.HeaderRow, so the grid's header row must exist when binding finishes.
    /// </summary>
    protected void OnDataBound(object sender, EventArgs e)
    {
        string ActiveLanguage = Convert.ToString(Session["Session_ActiveLanguage"]);
        rm = new System.Resources.ResourceManager(ActiveLanguage, Assembly.Load("App_GlobalResources"));
        ci = Thread.CurrentThread.CurrentCulture;
        GridViewRow gvrow = new GridViewRow(0, 0, DataControlRowType.Header, DataControlRowState.Normal);
        TableHeaderCell cellHeader = new TableHeaderCell();
        cellHeader.Text = "";
        cellHeader.ColumnSpan = 1;
        cellHeader.CssClass = "head2";
        gvrow.Controls.Add(cellHeader);

        ImageButton img3 = new ImageButton();
        Label lblText3 = new Label();

        img3.ImageUrl = "dist/img/pending-icon.jpg";
        img3.Style.Add("vertical-align", "middle");
        img3.Style.Add("padding-right", "2px");
        // The icons are disabled so clicking them in the header does not post back.
        img3.Enabled = false;

        cellHeader = new TableHeaderCell();
        cellHeader.ColumnSpan = 2;
        cellHeader.CssClass = "head2 pen-text";
        lblText3.Text = rm.GetString("btn_Pending", ci);
        cellHeader.Controls.Add(img3);
        cellHeader.Controls.Add(lblText3);
        gvrow.Controls.Add(cellHeader);

        cellHeader = new TableHeaderCell();
        ImageButton img2 = new ImageButton();
        Label lblText2 = new Label();
        cellHeader.ColumnSpan = 2;
        cellHeader.CssClass = "head2 for-text";
        img2.ImageUrl = "dist/img/forwarded-icon.jpg";
        img2.Style.Add("vertical-align", "middle");
        img2.Style.Add("padding-right", "2px");
        img2.Enabled = false;
        lblText2.Text = rm.GetString("btn_Forwarded", ci);
        cellHeader.Controls.Add(img2);
        cellHeader.Controls.Add(lblText2);
        gvrow.Controls.Add(cellHeader);



        cellHeader = new TableHeaderCell();
        ImageButton img1 = new ImageButton();
        Label lblText1 = new Label();
        cellHeader.ColumnSpan = 2;
        cellHeader.CssClass = "head2 app-text";
        img1.ImageUrl = "dist/img/approved-icon.jpg";
        img1.Style.Add("vertical-align", "middle");
        img1.Style.Add("padding-right", "2px");
        img1.Enabled = false;
        lblText1.Text = rm.GetString("btn_Approved", ci);
        cellHeader.Controls.Add(img1);
        cellHeader.Controls.Add(lblText1);

        gvrow.VerticalAlign = VerticalAlign.Top;
        gvrow.Controls.Add(cellHeader);

        // Inserting at index 0 of the header row's parent table places the new row first, above
        // the normal header.
        gvBoardDetails.HeaderRow.Parent.Controls.AddAt(0, gvrow);
    }

    /// <summary>
    /// Formats the approvals grid: the header gets the total-employee text and three Count
    /// captions, and Leave, Onduty and Permission rows get localized text and icons.
    /// </summary>
    protected void gvBoardDetails_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        string ActiveLanguage = Convert.ToString(Session["Session_ActiveLanguage"]);
        rm = new System.Resources.ResourceManager(ActiveLanguage, Assembly.Load("App_GlobalResources"));
        ci = Thread.CurrentThread.CurrentCulture;

        if (e.Row.RowType == DataControlRowType.Header)
        {
            Label lblHeaderName = (Label)e.Row.Cells[0].FindControl("lblHeaderNameBoard");
            lblHeaderName.Text = Convert.ToString(Session["TotalEmployee"]);

            Label lblBoardCount3 = (Label)e.Row.Cells[0].FindControl("lblBoardCount3");
            lblBoardCount3.Text = rm.GetString("Dash_Count", ci);

            Label lblBoardCount2 = (Label)e.Row.Cells[0].FindControl("lblBoardCount2");
            lblBoardCount2.Text = rm.GetString("Dash_Count", ci);

            Label lblBoardCount1 = (Label)e.Row.Cells[0].FindControl("lblBoardCount1");
            lblBoardCount1.Text = rm.GetString("Dash_Count", ci);
        }


        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            Label lblHeading = (Label)e.Row.Cells[0].FindControl("lblHeading");
            ImageButton imgbtn = (ImageButton)e.Row.Cells[0].FindControl("imgbtn");

            switch (lblHeading.Text)
            {
                case "Leave":
                    lblHeading.Text = rm.GetString("LeaveApplication_Leave", ci);
                    imgbtn.ImageUrl = "dist/img/lea-icon.jpg";
                    break;
                case "Onduty":
                    lblHeading.Text = rm.GetString("Dash_OnDuty", ci);
                    imgbtn.ImageUrl = "dist/img/ond-icon.jpg";
                    break;
                case "Permission":
                    lblHeading.Text = rm.GetString("Dash_Permission", ci);
                    imgbtn.ImageUrl = "dist/img/per-icon.jpg";
                    break;
            }
        }
    }
    /// <summary>
    /// Formats the exceptions grid; its header reads Session["TotalEmployeePer"] rather than
    /// TotalEmployee.
    /// </summary>
    protected void dgdLeaveDetails_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        string ActiveLanguage = Convert.ToString(Session["Session_ActiveLanguage"]);
        rm = new System.Resources.ResourceManager(ActiveLanguage, Assembly.Load("App_GlobalResources"));
        ci = Thread.CurrentThread.CurrentCulture;
        if (e.Row.RowType == DataControlRowType.Header)
        {
            Label lblHeaderName = (Label)e.Row.Cells[0].FindControl("lblHeaderNameBoard");
            lblHeaderName.Text = Convert.ToString(Session["TotalEmployeePer"]);
            Label lblHeadCount = (Label)e.Row.Cells[0].FindControl("lblHeadCount");
            lblHeadCount.Text = rm.GetString("Dash_Count", ci);
        }


        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            Label lbltopic = (Label)e.Row.Cells[0].FindControl("lbltopic");
            ImageButton imgbtn = (ImageButton)e.Row.Cells[0].FindControl("imgbtn");
            // A cell is not a naming container, so FindControl searches the whole row; the cell
            // index only has to exist.
            ImageButton btnImagExcel = (ImageButton)e.Row.Cells[3].FindControl("btnImagExcel");
            ImageButton btnimgPDF = (ImageButton)e.Row.Cells[4].FindControl("btnimgPDF");
            switch (lbltopic.Text)
            {
                case "Late Entry":
                    lbltopic.Text = rm.GetString("Dashboard_Late", ci);
                    imgbtn.ImageUrl = "dist/img/icon7.jpg";
                    break;
                case "Early Exit":
                    lbltopic.Text = rm.GetString("Dash_EarlyExit", ci);
                    imgbtn.ImageUrl = "dist/img/icon8.jpg";
                    break;
                case "Shift Not Allocated":
                    lbltopic.Text = rm.GetString("Alert_Shiftnotallocated", ci);
                    imgbtn.ImageUrl = "dist/img/icon9.jpg";
                    break;
                case "Approved Over Time":
                    lbltopic.Text = rm.GetString("Dash_ApprovedOverTime", ci);
                    imgbtn.ImageUrl = "dist/img/icon10.jpg";
                    break;
                case "Discrepancy":
                    lbltopic.Text = rm.GetString("Dash_Discrepancy", ci);
                    imgbtn.ImageUrl = "dist/img/icon11.jpg";
                    break;
                // This row has no export: both of its export buttons are disabled.
                case "Non Processed Record":
                    lbltopic.Text = rm.GetString("Dash_NonProcessedRecord", ci);
                    imgbtn.ImageUrl = "dist/img/icon12.jpg";
                    btnImagExcel.Enabled = false;
                    btnimgPDF.Enabled = false;
                    break;
            }
        }
    }

    // The news banner on the left of the dashboard.
    private void LoadNews()
    {
        // Tables[0] must exist; the banner is hidden when it has no rows, yet the literal below
        // still receives an empty marquee.
        DataSet ds = new DataSet();
        ds = objCommon.getNewsBanner("LeftNewsEvent");
        if (ds.Tables[0].Rows.Count > 0)
        { News.Visible = true; }
        else
        { News.Visible = false; }
        litLeftNews.Text = "";
        marqText = "<marquee direction='up' onmouseover='this.stop();' onmouseout='this.start();' scrollamount='2' height='100' style='text-align:center;'>";
        for (int i = 0; i <= ds.Tables[0].Rows.Count - 1; i++)
        {
            // Rows missing a title or a description are skipped; both values are HTML-encoded
            // before being joined into the markup, and each entry is a red bold title over its
            // description.
            if (ds.Tables[0].Rows[i]["NewsEventTitle"] != DBNull.Value && ds.Tables[0].Rows[i]["NewsEventDescription"] != DBNull.Value)
            {
                this.marqText = marqText + "<div class='config-hdr' style='margin:0;padding:0'> <b style='color:red'>" + HttpUtility.HtmlEncode(Convert.ToString(ds.Tables[0].Rows[i]["NewsEventTitle"])) + "</b></div>" + HttpUtility.HtmlEncode(Convert.ToString(ds.Tables[0].Rows[i]["NewsEventDescription"])) + "<br>";
            }
        }
        marqText = marqText + " </marquee>";
        litLeftNews.Text = marqText;
    }

    /// <summary>
    /// Restores the open tab in each of the three tab lists; the hidden fields carry the client's
    /// choice, and non-empty values are saved in Session so they survive later requests.
    /// </summary>
    private void LoadDash()
    {
        string attendanceTab = Convert.ToString(hdAttendance.Value);
        string approvalTab = Convert.ToString(hdApproval.Value);
        string exceptionTab = Convert.ToString(hdException.Value);
        if (attendanceTab != "")
            Session["AttData"] = attendanceTab;
        if (approvalTab != "")
            Session["AppData"] = approvalTab;
        if (exceptionTab != "")
            Session["ExcData"] = exceptionTab;

        string Javascr = "";
        Javascr = Javascr + "<script language='javascript'>";
        // When the query string carries From_Date, the tabs come from Session; otherwise only this
        // request's hidden-field values count. For example, an approval value of "2" adds the
        // script that shows #tab5 of tablist2, and any value other than 1 to 3 adds nothing, so
        // that list keeps its default tab.
        if (Request.QueryString["From_Date"] != null)
        {
            switch (Convert.ToString(Session["AttData"]))
            {
                case "1":
                    Javascr = Javascr + "$('#tablist1 a[href=\"#tab1\"]').tab('show');";
                    break;
                case "2":
                    Javascr = Javascr + "$('#tablist1 a[href=\"#tab2\"]').tab('show');";
                    break;
                case "3":
                    Javascr = Javascr + "$('#tablist1 a[href=\"#tab3\"]').tab('show');";
                    break;
            }

            switch (Convert.ToString(Session["AppData"]))
            {
                case "1":
                    Javascr = Javascr + "$('#tablist2 a[href=\"#tab4\"]').tab('show');";
                    break;
                case "2":
                    Javascr = Javascr + "$('#tablist2 a[href=\"#tab5\"]').tab('show');";
                    break;
                case "3":
                    Javascr = Javascr + "$('#tablist2 a[href=\"#tab6\"]').tab('show');";
                    break;
            }

            switch (Convert.ToString(Session["ExcData"]))
            {
                case "1":
                    Javascr = Javascr + "$('#tablist3 a[href=\"#tab7\"]').tab('show');";
                    break;
                case "2":
                    Javascr = Javascr + "$('#tablist3 a[href=\"#tab8\"]').tab('show');";
                    break;
                case "3":
                    Javascr = Javascr + "$('#tablist3 a[href=\"#tab9\"]').tab('show');";
                    break;
            }
        }
        else
        {
            switch (attendanceTab)
            {
                case "1":
                    Javascr = Javascr + "$('#tablist1 a[href=\"#tab1\"]').tab('show');";
                    break;
                case "2":
                    Javascr = Javascr + "$('#tablist1 a[href=\"#tab2\"]').tab('show');";
                    break;
                case "3":
                    Javascr = Javascr + "$('#tablist1 a[href=\"#tab3\"]').tab('show');";
                    break;
            }
            switch (approvalTab)
            {
                case "1":
                    Javascr = Javascr + "$('#tablist2 a[href=\"#tab4\"]').tab('show');";
                    break;
                case "2":
                    Javascr = Javascr + "$('#tablist2 a[href=\"#tab5\"]').tab('show');";
                    break;
                case "3":
                    Javascr = Javascr + "$('#tablist2 a[href=\"#tab6\"]').tab('show');";
                    break;

            }
            switch (exceptionTab)
            {
                case "1":
                    Javascr = Javascr + "$('#tablist3 a[href=\"#tab7\"]').tab('show');";
                    break;
                case "2":
                    Javascr = Javascr + "$('#tablist3 a[href=\"#tab8\"]').tab('show');";
                    break;
                case "3":
                    Javascr = Javascr + "$('#tablist3 a[href=\"#tab9\"]').tab('show');";
                    break;
            }
        }
        Javascr = Javascr + "</script>";

        // A key of its own, so the alert texts' script (key SetAlertMessages) does not replace it.
        Page.RegisterStartupScript("LoadDash", Javascr);
    }

    protected void lnkbtnshiftNotAllocation_Click(object sender, EventArgs e)
    {
        Response.Redirect("Transactions/TA_UI_Transaction_ShiftAllocationAdd.aspx");
    }

    /// <summary>
    /// Each tick reloads the dashboard data, then stamps the server's current time in the current
    /// culture's long time format.
    /// </summary>
    protected void Timer1_Tick(object sender, EventArgs e)
    {
        LoadDashBoardDetails();
        TimeOfPrice.Text = DateTime.Now.ToLongTimeString();
    }
    protected void Page_Unload(object sender, EventArgs e)
    {

    }
    protected void Label1_Click(object sender, EventArgs e)
    {
        Session["DashBoard"] = "DashBoardChart";
    }
    protected void A13_ServerClick1(object sender, EventArgs e)
    {
       
    }

    /// <summary>
    /// Opens the 8-day continuous-working report; a count of zero or less shows the localized
    /// no-record alert and stays on the page. This handler has no catch, so a non-numeric label
    /// throws here. The date in txtFrom is URL-encoded before it goes into the query string.
    /// </summary>
    protected void Day8_ServerClick(object sender, EventArgs e)
    {
        int countValue = Convert.ToInt32(lbl8daysworkingCount.Text);
        if (countValue <= 0)
        { Message(rm.GetString("Alert_Norecordfound", ci));
            return;
        }

        string dtFrom = txtFrom.Text;
        Response.Redirect("Reports/TA_UI_Report_ContinuousWorkingDays.aspx?dtDate=" + Server.UrlEncode(dtFrom) + "&reportTypes=8Days");
    }
    /// <summary>
    /// Same steps as Day8_ServerClick, for the 9-day report.
    /// </summary>
    protected void Day9_ServerClick(object sender, EventArgs e)
    {

        int countValue = Convert.ToInt32(lbl9daysworkingCount.Text);
        if (countValue <= 0)
        {
            Message(rm.GetString("Alert_Norecordfound", ci));
            return;
        }

        string dtFrom = txtFrom.Text;
        Response.Redirect("Reports/TA_UI_Report_ContinuousWorkingDays.aspx?dtDate=" + Server.UrlEncode(dtFrom) + "&reportTypes=9Days");
    }
    /// <summary>
    /// Same steps as Day8_ServerClick, for the 10-day report.
    /// </summary>
    protected void Day10_ServerClick(object sender, EventArgs e)
    {
        int countValue = Convert.ToInt32(lbl10daysworkingCount.Text);
        if (countValue <= 0)
        {
            Message(rm.GetString("Alert_Norecordfound", ci));
            return;
        }

        string dtFrom = txtFrom.Text;
        Response.Redirect("Reports/TA_UI_Report_ContinuousWorkingDays.aspx?dtDate=" + Server.UrlEncode(dtFrom) + "&reportTypes=10Days");
    }
    /// <summary>
    /// Requires the sum of the three counts to be positive; for example, 0 + 1 + 0 = 1 opens the
    /// AllDays report, and only an all-zero total shows the alert.
    /// </summary>
    protected void DayAll_ServerClick(object sender, EventArgs e)
    {
        int countValue = Convert.ToInt32(lbl8daysworkingCount.Text) + Convert.ToInt32(lbl9daysworkingCount.Text) + Convert.ToInt32(lbl10daysworkingCount.Text);
        if (countValue <= 0)
        {
            Message(rm.GetString("Alert_Norecordfound", ci));
            return;
        }

        string dtFrom = txtFrom.Text;
        Response.Redirect("Reports/TA_UI_Report_ContinuousWorkingDays.aspx?dtDate=" + Server.UrlEncode(dtFrom) + "&reportTypes=AllDays");
    }
}
