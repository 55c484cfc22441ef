/*
 * Localizes a dashboard page and supplies the event handlers for its charts. LoadStrings fills
 * labels, tooltips and title attributes with resource text for the culture it is given.
 * CheckMandatoryPage, fillShift, LoadActiveYearSetting and GetSanctionPageRight each fetch a
 * result once and keep it in ViewState under a fixed key, reuse it on later postbacks, and push
 * what they derive into Session, the application Cache or page controls. CheckDemoVersion looks
 * for license files and may warn about expiry, and LoadRecentEntryPunches binds the recent-punches
 * grid. Three CustomDrawSeriesPoint handlers color pie slices and legend entries by point
 * argument, and an ObjectSelected handler toggles slice explosion.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using System.Resources;
using System.Threading;
using System.Globalization;
using System.Text;
using System.IO;
using System.Web.UI.HtmlControls;
using System.Collections;
using System.Web.Caching;
using DevExpress.XtraCharts;
using System.Drawing;

public partial class DashBoard : Base.BasePage
{

    #region Load Resource String
    // Fn: Load resource strings to current culture
    private void LoadStrings(CultureInfo ci)
    {
        // Every lookup passes the culture argument, so the page's captions follow whichever
        // CultureInfo the caller supplies; calling this again with another culture relabels the
        // same controls.
        lnkbtnshiftNotAllocation.Text = rm.GetString("AllocateShift_Dashboard", ci);
        lblDataFor.Text = rm.GetString("AttendanceData_Dashboard", ci);

        lblPresent.Text = rm.GetString("AttendanceCode_Present", ci);
        lblAbsent.Text = rm.GetString("Dash_Absent", ci);
        lblAppLeave.Text = rm.GetString("Dash_ApprovedLeave", ci);
        lblAppOnduty.Text = rm.GetString("Dash_ApprovedOnDuty", ci);
        lblPunctuality.Text = rm.GetString("Dash_Punctuality", ci);
        lblAttSummary.Text = rm.GetString("Dashboard_AttSum", ci);
        lblcontinuesWorking.Text = rm.GetString("Dashboard_continuesWorking", ci);
        lbl8daysworking.Text = rm.GetString("Dashboard_8DayWorking", ci);
        lbl9daysworking.Text = rm.GetString("Dashboard_9DayWorking", ci);
        lbl10daysworking.Text = rm.GetString("Dashboard_10DayWorking", ci);

        lblAttData.Text = rm.GetString("Dashboard_AttData", ci);
        lblAppData.Text = rm.GetString("Dashboard_AppData", ci);
        lblExcData.Text = rm.GetString("Dashboard_ExcData", ci);

        lblLateEntry.Text = rm.GetString("Dashboard_Late", ci);
        lblEarlyExit.Text = rm.GetString("Dash_EarlyExit", ci);
        // This caption is a fixed literal, not a resource lookup, so it reads the same in every
        // culture.
        lblLessWorked.Text = "Shift Not Allocated";
        lblAppOverTime.Text = rm.GetString("Dash_ApprovedOverTime", ci);
        lblDiscrepancy.Text = rm.GetString("Dash_Discrepancy", ci);
        lblNonProcess.Text = rm.GetString("Dash_NonProcessedRecord", ci);

        // All export-to-Excel image buttons share one tooltip key, and all the PDF image buttons
        // below share another.
        ImgPermissionExcel.ToolTip = rm.GetString("btn_ExporttoExcel", ci);
        ImgAbsentExcel.ToolTip = rm.GetString("btn_ExporttoExcel", ci);
        ImgLeaveExcel.ToolTip = rm.GetString("btn_ExporttoExcel", ci);
        ImgOndutyExcel.ToolTip = rm.GetString("btn_ExporttoExcel", ci);
        ImgPunctualityExcel.ToolTip = rm.GetString("btn_ExporttoExcel", ci);
        imgPresentExcel.ToolTip = rm.GetString("btn_ExporttoExcel", ci);

        ImageContinuosWorking.ToolTip = rm.GetString("btn_ExporttoExcel", ci);

        ImageButton5.ToolTip = rm.GetString("btn_ExporttoExcel", ci);
        ImageButton7.ToolTip = rm.GetString("btn_ExporttoExcel", ci);
        ImageButton3.ToolTip = rm.GetString("btn_ExporttoExcel", ci);

        ImageCLemployee.ToolTip = rm.GetString("btn_ExporttoExcel", ci);

        ImgLateExcel.ToolTip = rm.GetString("btn_ExporttoExcel", ci);
        ImgEarlyExitExcel.ToolTip = rm.GetString("btn_ExporttoExcel", ci);
        ImgLessHoursWorkedExcel.ToolTip = rm.GetString("btn_ExporttoExcel", ci);
        ImgOverTimeExcel.ToolTip = rm.GetString("btn_ExporttoExcel", ci);
        ImgDiscrepancyExcel.ToolTip = rm.GetString("btn_ExporttoExcel", ci);


        ImgPermissionPDF.ToolTip = rm.GetString("Export_To_PDF", ci);
        ImgAbsentPDF.ToolTip = rm.GetString("Export_To_PDF", ci);
        ImgLeavePDF.ToolTip = rm.GetString("Export_To_PDF", ci);
        ImgOndutyPDF.ToolTip = rm.GetString("Export_To_PDF", ci);
        ImgPunctualityPDF.ToolTip = rm.GetString("Export_To_PDF", ci);
        imgPresentPDF.ToolTip = rm.GetString("Export_To_PDF", ci);

        ImgLatePDF.ToolTip = rm.GetString("Export_To_PDF", ci);
        ImageContinuosWorkingPDF.ToolTip = rm.GetString("Export_To_PDF", ci);

        ImageButton6.ToolTip = rm.GetString("Export_To_PDF", ci);
        ImageButton8.ToolTip = rm.GetString("Export_To_PDF", ci);
        ImageButton4.ToolTip = rm.GetString("Export_To_PDF", ci);

        ImageCLemployeePDF.ToolTip = rm.GetString("Export_To_PDF", ci);
        ImgEarlyExitPDF.ToolTip = rm.GetString("Export_To_PDF", ci);
        ImgLessHoursWorkedPDF.ToolTip = rm.GetString("Export_To_PDF", ci);
        ImgOverTimePDF.ToolTip = rm.GetString("Export_To_PDF", ci);
        ImgDiscrepancyPDF.ToolTip = rm.GetString("Export_To_PDF", ci);

        // The Leave, OnDuty and Permission captions are repeated across three label sets (no
        // suffix, 1 and 2), each filled from the same resource keys.
        lbl_Leave.Text = rm.GetString("LeaveApplication_Leave", ci);
        lbl_Onduty.Text = rm.GetString("Dash_OnDuty", ci);
        lbl_Permission.Text = rm.GetString("Dash_Permission", ci);

        lbl_Leave2.Text = rm.GetString("LeaveApplication_Leave", ci);

        lbl_Onduty2.Text = rm.GetString("Dash_OnDuty", ci);

        lbl_Permission2.Text = rm.GetString("Dash_Permission", ci);

        lbl_Leave1.Text = rm.GetString("LeaveApplication_Leave", ci);
        lbl_Onduty1.Text = rm.GetString("Dash_OnDuty", ci);
        lbl_Permission1.Text = rm.GetString("Dash_Permission", ci);

        // Each request category has its own Approved, Forwarded and Pending labels, all drawn from
        // the same three shared keys.
        lbl_Lev_Approved.Text = rm.GetString("btn_Approved", ci);
        lbl_Lev_Forwarded.Text = rm.GetString("btn_Forwarded", ci);
        lbl_Lev_Pending.Text = rm.GetString("btn_Pending", ci);

        lbl_OD_Approved.Text = rm.GetString("btn_Approved", ci);
        lbl_OD_Forwarded.Text = rm.GetString("btn_Forwarded", ci);
        lbl_OD_Pending.Text = rm.GetString("btn_Pending", ci);

        lbl_Per_Approved.Text = rm.GetString("btn_Approved", ci);
        lbl_Per_Forwarded.Text = rm.GetString("btn_Forwarded", ci);
        lbl_Per_Pending.Text = rm.GetString("btn_Pending", ci);

        lbl_DashHeader.Text = rm.GetString("Menu_Master_Dashboard", ci);

        lbl_Filter.Text = rm.GetString("lblFilter", ci);
        lblShiftDate.Text = rm.GetString("ShiftDate", ci);
        lbl_ShiftName.Text = rm.GetString("ShiftTiming_ShiftName", ci);
        btnGo.Text = "&nbsp;&nbsp;" + rm.GetString("btn_Search", ci);
       
        // These captions go into the HTML title attribute, so they appear as hover tooltips rather
        // than visible text.
        Att_Dash.Attributes.Add("title", rm.GetString("Menu_Master_Dashboard", ci));
        Att_Grid.Attributes.Add("title", rm.GetString("Dash_Grid", ci));
        Att_Chart.Attributes.Add("title", rm.GetString("Dash_Chart", ci));

        App_Dash.Attributes.Add("title", rm.GetString("Menu_Master_Dashboard", ci));
        App_Grid.Attributes.Add("title", rm.GetString("Dash_Grid", ci));
        App_Chart.Attributes.Add("title", rm.GetString("Dash_Chart", ci));

        Exp_Dash.Attributes.Add("title", rm.GetString("Menu_Master_Dashboard", ci));
        Exp_Grid.Attributes.Add("title", rm.GetString("Dash_Grid", ci));
        Exp_Chart.Attributes.Add("title", rm.GetString("Dash_Chart", ci));

        lblShiftDate.Text = rm.GetString("ShiftDate", ci);
        // Each block below sets the localized text and then appends a newly created li carrying
        // the caret-down classes; a fresh li is made each time because one control instance can
        // belong to only one parent's Controls at once.
        A1.InnerText = rm.GetString("btn_Moreplus", ci);
        HtmlGenericControl gc = new HtmlGenericControl("li");
        gc.Attributes.Add("class", "fa fa-caret-down");
        A1.Controls.Add(gc);

        A2.InnerText = rm.GetString("btn_Moreplus", ci);
        gc = new HtmlGenericControl("li");
        gc.Attributes.Add("class", "fa fa-caret-down");
        A2.Controls.Add(gc);

        A3.InnerText = rm.GetString("btn_Moreplus", ci);
         gc = new HtmlGenericControl("li");
        gc.Attributes.Add("class", "fa fa-caret-down");
        A3.Controls.Add(gc);

        A4.InnerText = rm.GetString("btn_Moreplus", ci);
         gc = new HtmlGenericControl("li");
        gc.Attributes.Add("class", "fa fa-caret-down");
        A4.Controls.Add(gc);

        A5.InnerText = rm.GetString("btn_Moreplus", ci);
         gc = new HtmlGenericControl("li");
        gc.Attributes.Add("class", "fa fa-caret-down");
        A5.Controls.Add(gc);

        A6.InnerText = rm.GetString("btn_Moreplus", ci);
        gc = new HtmlGenericControl("li");
        gc.Attributes.Add("class", "fa fa-caret-down");
        A6.Controls.Add(gc);

        A7.InnerText = rm.GetString("btn_Moreplus", ci);
        gc = new HtmlGenericControl("li");
        gc.Attributes.Add("class", "fa fa-caret-down");
        A7.Controls.Add(gc);

        A8.InnerText = rm.GetString("btn_Moreplus", ci);
        gc = new HtmlGenericControl("li");
        gc.Attributes.Add("class", "fa fa-caret-down");
        A8.Controls.Add(gc);

        A9.InnerText = rm.GetString("btn_Moreplus", ci);
        gc = new HtmlGenericControl("li");
        gc.Attributes.Add("class", "fa fa-caret-down");
        A9.Controls.Add(gc);

        A10.InnerText = rm.GetString("btn_Moreplus", ci);
        gc = new HtmlGenericControl("li");
        gc.Attributes.Add("class", "fa fa-caret-down");
        A10.Controls.Add(gc);

        A11.InnerText = rm.GetString("btn_Moreplus", ci);
        gc = new HtmlGenericControl("li");
        gc.Attributes.Add("class", "fa fa-caret-down");
        A11.Controls.Add(gc);


        A12.InnerText = rm.GetString("btn_Moreplus", ci);
        gc = new HtmlGenericControl("li");
        gc.Attributes.Add("class", "fa fa-caret-down");
        A12.Controls.Add(gc);

    }
    #endregion
     
     
    #region CheckMandatoryPage
    //check the mandatory pages is present or not
    protected void CheckMandatoryPage()
    {
        cls_Common objCommon = new cls_Common();
        DataSet ds = new DataSet();
        // ViewState acts as a per-page cache: Convert.ToString of a missing entry yields an empty
        // string, so the first call queries and stores the DataSet and later postbacks read it
        // back instead.
        if (Convert.ToString(ViewState["MandatoryPageDetails"]) == "")
        {
            ds = objCommon.GetCheckMandatory();
            ViewState["MandatoryPageDetails"] = ds;
        }
        else
        {
            ds = (DataSet)ViewState["MandatoryPageDetails"];
        }

        if (ds != null && ds.Tables[0].Rows.Count > 0)
        {

            // Only a non-null MandatoryChecking of exactly 0 switches the check off; a value such
            // as 1 or 2, DBNull, an empty table or a null DataSet all give Required.
            if (ds.Tables[0].Rows[0]["MandatoryChecking"] != DBNull.Value && Convert.ToInt16(ds.Tables[0].Rows[0]["MandatoryChecking"]) == 0)
            {
                Session["CheckMandatoryPage"] = "Not Required";
            }
            else //Unless MandatoryChecking is '0' the check is required
            {
               Session["CheckMandatoryPage"] = "Required";
            }
        }
        else
        {
            Session["CheckMandatoryPage"] = "Required";
        }
     }
    #endregion
    
    #region fillShift
    //to fill the shift list
    public void fillShift()
    {

        ShiftEvenData objEvenData = new ShiftEvenData();

        DataSet ds = new DataSet();
        string strLocID = string.Empty;

        // Same ViewState caching as in CheckMandatoryPage: the shift list is queried once for the
        // session's user group and level rights, then reused on postbacks.
        if (Convert.ToString(ViewState["Dash_ShiftDetails"]) == "")
        {
            ds = objEvenData.SelectShift(Convert.ToString(Session["UserGroupName"]), Convert.ToString(Session["LevelRights"]), 0);
            ViewState["Dash_ShiftDetails"] = ds;
        }
        else
        {
            ds = (DataSet)ViewState["Dash_ShiftDetails"];
        }

        // Filtering the default view isolates the row whose Shift_ShortName is NOS; writing
        // through dv[0] edits that underlying DataRow, so the list shows the localized caption in
        // place of the stored name.
        ds.Tables[0].DefaultView.RowFilter = "Shift_ShortName='NOS'";
        DataView dv = ds.Tables[0].DefaultView;
        if (dv != null && dv.Count > 0)
        {
            dv[0]["Shift_Name"] = rm.GetString("Caption_NoShift", ci);
        }

        // With an empty shift table the dropdown is not bound and ends up holding only the All
        // entry added next.
        if (ds.Tables[0].Rows.Count > 0)
        {
            ddlShift.DataSource = ds;
            ddlShift.DataTextField = "Shift_Name";
            ddlShift.DataValueField = "Shift_Id";
            ddlShift.DataBind();
        }

        // The All entry has value 0 and always sits at index 0, ahead of the bound shifts.
        ListItem li_Shift = new ListItem();
        li_Shift.Value = "0";
        li_Shift.Text = rm.GetString("ExportData_All", ci);
        ddlShift.Items.Insert(0, li_Shift);

        // Each item gets a title equal to its own text, so browsers show the full shift name on
        // hover.
        foreach (ListItem li in ddlShift.Items)
        {
            li.Attributes.Add("title", li.Text);

        }
        // The selection is restored only when the query string carries a Shift key; SelectedShift
        // must match a value in the list, since setting SelectedValue to a value the list lacks
        // throws.
        if (Request.QueryString["Shift"] != null)
        {
            ddlShift.SelectedValue = SelectedShift;
        }
    }
    #endregion
    
    #region  Fn:LoadActiveYearSetting - fn to load the active year settings into session and cache
    protected void LoadActiveYearSetting()
    {
        cls_Common objComm = new cls_Common();
        DataSet ds = new DataSet();
        string ActiveYearSettings = string.Empty;

        string startYear = string.Empty; // Fin_YStart;
        string startMonth = string.Empty; // Fin_MStart;
        string endYear = string.Empty; // Fin_YEnd;
        string endMonth = string.Empty; // Fin_MEnd;

        // Year settings use the same fetch-once ViewState caching as the other loaders.
        if (Convert.ToString(ViewState["YearDetails"]) == "")
        {
            ds = objComm.GetYearsetting();
            ViewState["YearDetails"] = ds;
        }
        else
        {
            ds = (DataSet)ViewState["YearDetails"];
        }

        if (ds.Tables[0].Rows.Count > 0)
        {
            // Only the first row is read; its Id, from/to dates and search start date go into
            // Session.
            Session["YearSettingsId"] = Convert.ToInt32(ds.Tables[0].Rows[0]["YearSettings_Id"]);
            Session["YearSettingFromDate"] = Convert.ToString(ds.Tables[0].Rows[0]["YearSettingFromDate"]);
            Session["YearSettingToDate"] = Convert.ToString(ds.Tables[0].Rows[0]["YearSettingToDate"]);
            startYear = Convert.ToString(ds.Tables[0].Rows[0]["StartYear"]);
            startMonth = Convert.ToString(ds.Tables[0].Rows[0]["StartMonth"]);
            endYear = Convert.ToString(ds.Tables[0].Rows[0]["EndYear"]);
            endMonth = Convert.ToString(ds.Tables[0].Rows[0]["EndMonth"]);
            Session["SearchFromDate"] = Convert.ToDateTime(ds.Tables[0].Rows[0]["FromDate"]);

            // For example StartMonth M1, StartYear Y1, EndMonth M2 and EndYear Y2 give the text
            // "M1 Y1 - M2 Y2", which is then compared with the cached copy.
            ActiveYearSettings = startMonth + " " + startYear + " - " + endMonth + " " + endYear;



            // The Cache is shared by every user of the application, so this key holds a single
            // value for all of them; a missing entry comes back as an empty string and takes the
            // insert branch.
            string cachedYearSetting = Convert.ToString(Cache["ActiveYearSetting"]);

            if (cachedYearSetting == null || cachedYearSetting == string.Empty)
            {
                // Session.Timeout is in minutes and fills the minutes slot of TimeSpan(days,
                // hours, minutes, seconds, ms), so a timeout of 20 gives a 20-minute sliding
                // expiry; DateTime.MaxValue means no absolute expiry, and NotRemovable keeps the
                // item from being evicted to free memory.
                TimeSpan cacheDuration = new TimeSpan(0, 0, HttpContext.Current.Session.Timeout, 0, 0);

                HttpContext.Current.Cache.Insert("ActiveYearSetting", ActiveYearSettings, null, DateTime.MaxValue, cacheDuration, CacheItemPriority.NotRemovable, null);
            }
            else
            {
                // The entry is replaced only when the text differs, so a matching value leaves the
                // existing cache item in place.
                if (ActiveYearSettings != cachedYearSetting)
                {
                    TimeSpan cacheDuration = new TimeSpan(0, 0, HttpContext.Current.Session.Timeout, 0, 0);

                    // To Clear prexisting cache
                    HttpContext.Current.Cache.Remove("ActiveYearSetting");

                    //To Create fresh cache
                    HttpContext.Current.Cache.Insert("ActiveYearSetting", ActiveYearSettings, null, DateTime.MaxValue, cacheDuration, CacheItemPriority.NotRemovable, null);

                }

            }

        }
        else
        {

            //If Yearsettings is not configured assign blank string to cache
            TimeSpan cacheDuration = new TimeSpan(0, 0, HttpContext.Current.Session.Timeout, 0, 0);
            // With no year settings configured, the shared entry is reset to an empty string so a
            // range stored earlier does not remain.
            HttpContext.Current.Cache.Remove("ActiveYearSetting");
            HttpContext.Current.Cache.Insert("ActiveYearSetting", "", null, DateTime.MaxValue, cacheDuration, CacheItemPriority.NotRemovable, null);
            // Here SearchFromDate is today's date at midnight, formatted as a string with
            // MDateFormat, while the configured branch stores a DateTime, so readers of this key
            // can receive either type.
            Session["SearchFromDate"] = Convert.ToDateTime(DateTime.Now.ToShortDateString()).ToString(Convert.ToString(Session["MDateFormat"]));

        }


    }
    #endregion

    #region CheckDemoVersion
    protected void CheckDemoVersion()
    {
        // Counts .lic files in the LicenseFile folder under the application path;
        // Directory.GetFiles throws if that folder does not exist.
        string[] filePaths = System.IO.Directory.GetFiles(Server.MapPath("LicenseFile"), "*.lic");
        int count = filePaths.Length;
        if (count > 0)
        {
            // lblDemo is hidden in both branches; only the text assigned to it differs.
            lblDemo.Visible = false;
            lblDemo.Text = "Welcome" + "<br />" + Convert.ToString(Session["user"]).ToUpper();

            int iExpDays;
            string sExpDate;

            // Convert.ToInt32 of a missing session value gives 0, which leads to the
            // expiring-today message.
            iExpDays = Convert.ToInt32(Session["sExpiryDays"]);
            sExpDate = Convert.ToString(Session["sExpiryDate"]);


            // Warnings appear only for 0 to 5 remaining days: 0 gives the today message, 3 gives
            // "within 3 day(s)", and 6 or a negative count shows nothing.
            if (iExpDays <= 5 && iExpDays >= 0)
            {

                if (iExpDays == 0)
                {
                    Message("Your Software License will be expired Today, Please update license On / Before " + sExpDate + "");
                }
                else
                {
                    Message("Your Software License will be expired within " + Convert.ToString(iExpDays) + " day(s) , Please update license On / Before " + sExpDate + "");
                }
            }


        }
        else
        {
            lblDemo.Visible = false;
            lblDemo.Text = "Demo Version";
        }
    }//close the method

    #endregion
    #region loadRecordEntryDetail

    private void LoadRecentEntryPunches()
    {
        string strFrom = string.Empty;


        int EmpAutoId = Convert.ToInt32(Session["EmpAutoID"]);
        // txtFrom is cleared just before the test, so the else branch runs and the date comes from
        // Session CurrentCountryDatetime, formatted with MDateFormat.
        txtFrom.Text = string.Empty;
        if (txtFrom.Text != "")
        {
            string sDateFormat = Convert.ToString(Session["MDateFormat"].ToString());
            strFrom = Convert.ToString(txtFrom.Text);
        }
        else
        {
            string sDateFormat = Convert.ToString(Session["MDateFormat"]);
            strFrom = Convert.ToDateTime(Session["CurrentCountryDatetime"]).ToString(sDateFormat);
        }

        DataSet ds = new DataSet();


        Hashtable parameters = new Hashtable();
        parameters.Add("@FromDate", strFrom);
        if (EmpAutoId != 1)
        {
            parameters.Add("@tag", "I");
            parameters.Add("@EmployeeID", EmpAutoId);
        }
        else
        {
            parameters.Add("@tag", "A");
        }
        ds = objReport.GetDatSet("Proc_TA_EmployeeRecentPunchesInDashboard", parameters);
        grvRecentPunches.DataSource = ds;
        grvRecentPunches.DataBind();
    }
    #endregion  

    #region UserRightsFromID
    private bool UserRightsFromID(int pageID)
    {

        DataSet dsUser = new DataSet();

        // Rights are checked for the session's userGroup_Id with the viewPrv privilege; any
        // returned row counts as granted, and an empty first table counts as denied.
        dsUser = objCheckUser.checkRights(pageID, Convert.ToInt32(Session["userGroup_Id"]), "viewPrv");
        if (dsUser.Tables[0].Rows.Count == 0)
        {
            return false;
        }
        return true;
    }
    #endregion

    #region Sanction Rights

    /// <summary>
    /// Each flag argument must be exactly the string "1" to have any effect; otherwise that
    /// category's buttons keep whatever Enabled state they already had.
    /// </summary>
    private void GetSanctionPageRight(string leave, string onduty, string permission)
    {

        bool blLeave = false;
        if (leave == "1")
        {
            // Convert.ToString of a stored bool is "True" or "False", never empty, so a cached
            // false is reused just like a cached true; only a missing entry triggers the rights
            // query.
            if (Convert.ToString(ViewState["blLeave"]) == "")
            {
                // Leave, permission and onduty all query page 248 but cache the answer under
                // separate ViewState keys.
                blLeave = UserRightsFromID(248);
                ViewState["blLeave"] = blLeave;
            }
            else
            {
                blLeave = (bool)ViewState["blLeave"];
            }

            EnableDisableLeaveControls(blLeave);
        }

        if (permission == "1")
        {
            bool blPermission;
            if (Convert.ToString(ViewState["blPermission"]) == "")
            {
                blPermission = UserRightsFromID(248);
                ViewState["blPermission"] = blPermission;
            }
            else
            {
                blPermission = (bool)ViewState["blPermission"];
            }
            EnableDisablePermissionControls(blPermission);
        }
        if (onduty == "1")
        {
            bool blOnduty;
            if (Convert.ToString(ViewState["blOnduty"]) == "")
            {
                blOnduty = UserRightsFromID(248);
                ViewState["blOnduty"] = blOnduty;
            }
            else
            {
                blOnduty = (bool)ViewState["blOnduty"];
            }
            EnableDisableOndutyControls(blOnduty);

        }


    }

    /// <summary>
    /// Each of these helpers switches the Approved, Forwarded and Pending buttons of one category
    /// together.
    /// </summary>
    private void EnableDisableOndutyControls(bool isTrue)
    {
        btnOndutyApproved.Enabled = isTrue;
        btnOndutyForwarded.Enabled = isTrue;
        btnOndutyPending.Enabled = isTrue;
    }

    private void EnableDisablePermissionControls(bool isTrue)
    {
        btnPermissionApproved.Enabled = isTrue;
        btnPermissionForwarded.Enabled = isTrue;
        btnPermissionPending.Enabled = isTrue;
    }

    private void EnableDisableLeaveControls(bool isTrue)
    {
        btnLeaveApproved.Enabled = isTrue;
        btnLeaveForwarded.Enabled = isTrue;
        btnLeavePending.Enabled = isTrue;
    }

    #endregion



    #region Chart I generation
    /// <summary>
    /// Runs once for each drawn point; the cast requires a flat pie view, and any exception,
    /// including a failed cast, is caught and passed to Message so chart rendering carries on.
    /// </summary>
    protected void WebChartControl1_CustomDrawSeriesPoint(object sender, CustomDrawSeriesPointEventArgs e)
    {
        try
        {
            DevExpress.XtraCharts.PieDrawOptions options = (DevExpress.XtraCharts.PieDrawOptions)(e.SeriesDrawOptions);
            // Change the fill mode.
            options.FillStyle.FillMode = DevExpress.XtraCharts.FillMode.Solid;

            //Change the series marker color


            switch (Convert.ToString(e.SeriesPoint.Argument))
            {

                // Pending, Forwarded and Approved points each get one RGB value, applied to both
                // the slice and its legend marker, plus a matching background image on content;
                // any other argument keeps its default color but still gets the solid fill.
                case "Pending":
                    options.Color = Color.FromArgb(0, 166, 90);

                    // Adding the same background-image key again overwrites the earlier value, so
                    // the image left on content belongs to the last of these points drawn.
                    content.Style.Add("background-image", "url('images/PendingColor.PNG')");
                    e.LegendDrawOptions.Color = Color.FromArgb(0, 166, 90);


                    break;
                case "Forwarded":
                    options.Color = Color.FromArgb(210, 0, 0);

                    content.Style.Add("background-image", "url('images/ForwarderColor.PNG')");
                    e.LegendDrawOptions.Color = Color.FromArgb(210, 0, 0);

                    break;
                case "Approved":

                    options.Color = Color.FromArgb(60, 141, 188);
                    content.Style.Add("background-image", "url('images/ApprovedColor.PNG')");
                    e.LegendDrawOptions.Color = Color.FromArgb(60, 141, 188);
                    break;

            }


        }
        catch (Exception ex)
        {
            Message(ex.ToString());
        }
    } 


    #endregion

    #region Chart II generation
    protected void devPieChartAdd_CustomDrawSeriesPoint(object sender, CustomDrawSeriesPointEventArgs e)
    {
        // The series must use a flat pie view, because this cast has no fallback and nothing here
        // catches its exception.
        DevExpress.XtraCharts.PieDrawOptions options = (DevExpress.XtraCharts.PieDrawOptions)(e.SeriesDrawOptions);
        // Change the fill mode.
        options.FillStyle.FillMode = DevExpress.XtraCharts.FillMode.Solid;

        // This label setting applies to the whole series and is reassigned on every point, so
        // inside labels hold from the first point drawn onward.
        e.Series.Label.Position = PieSeriesLabelPosition.Inside;
        // The string switch is an exact, case-sensitive match; Present, Absent, LeaveTaken,
        // OnDuty, AttendanceSummary and Punctuality each map to one RGB value for both the slice
        // and the legend.
        switch (Convert.ToString(e.SeriesPoint.Argument))
        {
            case ("Present"):
                options.Color = Color.FromArgb(131, 218, 246);
                e.LegendDrawOptions.Color = Color.FromArgb(131, 218, 246);
                break;
            case ("Absent"):
                options.Color = Color.FromArgb(255, 174, 174);
                e.LegendDrawOptions.Color = Color.FromArgb(255, 174, 174);
                break;
            case ("LeaveTaken"):
                options.Color = Color.FromArgb(0, 204, 113);
                e.LegendDrawOptions.Color = Color.FromArgb(0, 204, 113);
                break;
            case ("OnDuty"):
                options.Color = Color.FromArgb(171, 220, 131);
                e.LegendDrawOptions.Color = Color.FromArgb(171, 220, 131);
                break;
            case ("AttendanceSummary"):
                options.Color = Color.FromArgb(203, 151, 225);
                e.LegendDrawOptions.Color = Color.FromArgb(203, 151, 225);
                break;
            case ("Punctuality"):
                options.Color = Color.FromArgb(255, 182, 108);
                e.LegendDrawOptions.Color = Color.FromArgb(255, 182, 108);
                break;
        }


    }
    #endregion 

    #region Chart III generation
    protected void devPieChartAssign_CustomDrawSeriesPoint(object sender, CustomDrawSeriesPointEventArgs e)
    {
        // This handler fits only a 3D pie chart: its options must be Pie3DDrawOptions, and the
        // fill mode comes from FillMode3D.
        DevExpress.XtraCharts.Pie3DDrawOptions options = (DevExpress.XtraCharts.Pie3DDrawOptions)(e.SeriesDrawOptions);
        // Change the fill mode.
        options.FillStyle.FillMode = DevExpress.XtraCharts.FillMode3D.Solid;

        // Colors match Chart II for Present, Absent, AttendanceSummary and Punctuality, while the
        // leave and onduty slices are keyed by the arguments "Approved Leave" and "Approved
        // OnDuty" in place of LeaveTaken and OnDuty.
        switch (Convert.ToString(e.SeriesPoint.Argument))
        {
            case ("Present"):
                options.Color = Color.FromArgb(131, 218, 246);
                e.LegendDrawOptions.Color = Color.FromArgb(131, 218, 246);
                break;
            case ("Absent"):
                options.Color = Color.FromArgb(255, 174, 174);
                e.LegendDrawOptions.Color = Color.FromArgb(255, 174, 174);
                break;
            case ("Approved Leave"):
                options.Color = Color.FromArgb(0, 204, 113);
                e.LegendDrawOptions.Color = Color.FromArgb(0, 204, 113);
                break;
            case ("Approved OnDuty"):
                options.Color = Color.FromArgb(171, 220, 131);
                e.LegendDrawOptions.Color = Color.FromArgb(171, 220, 131);
                break;
            case ("AttendanceSummary"):
                options.Color = Color.FromArgb(203, 151, 225);
                e.LegendDrawOptions.Color = Color.FromArgb(203, 151, 225);
                break;
            case ("Punctuality"):
                options.Color = Color.FromArgb(255, 182, 108);
                e.LegendDrawOptions.Color = Color.FromArgb(255, 182, 108);
                break;
        }

    }
    #endregion 

    #region Chart III slice selection
    protected void devPieChartAssign_ObjectSelected(object sender, HotTrackEventArgs e)
    {
        // Determine whether a user is pointing to a series.
        Series series = e.Object as Series;
        if (series != null)
        {
            // The cast assumes the clicked series uses a pie view; ExplodedPoints is that view's
            // own collection, so toggling a point in it changes how the chart is drawn.
            ExplodedSeriesPointCollection points =
                ((PieSeriesViewBase)series.View).ExplodedPoints;

            // For a series hit, AdditionalObject is taken to be the specific point that was
            // clicked.
            SeriesPoint point = (SeriesPoint)e.AdditionalObject;

            // Determine whether the series point with which a user has interacted is already exploded.
            // If it is exploded, invoke the ToggleExplodedState method to implode 
            // the series point; otherwise, explode it.
            points.ToggleExplodedState(point);
        }

        // Cancel the operation because we do not need to display a hint for 
        // a point, if a user hovers over it.
        e.Cancel = (series == null);
    }
    #endregion


    
}
