/*
 * Builds the data for each report the viewer can show and leaves it in Session for binding.
 * Depending on the report, a loader fetches rows through rptEmp with the saved filters of a
 * scheduled run (ScheduleId in the address, via SelectReportData), with the filters Page_Load
 * parsed into the shared fields, or takes a DataSet an earlier page cached in Session. When data
 * exists, it stores four entries under one key: the level header (Ses_rptHeader_), the report
 * header row (Ses_dtHdr_), the rows (Ses_dtSource_) and the layout path (Ses_rptFileName_). When a
 * loader finds no data, it clears blnCheckDataExits and shows the no-record message, which stops
 * Page_Load before binding.
 */
using System;
using System.Data;
using BusinessAccessLayer;
using System.Web.Services;
using System.Web;
using System.IO;
using System.Drawing;
using System.Web.Configuration;

public partial class Reports_ReportViewer : Base.BasePage
{
    public void LoadShiftNotAllocatedReport()
    {
        // The level header is stored before any data is fetched, so
        // Ses_rptHeader_ShiftNotAllocated is written even when the report then finds no rows.
        DataTable dthdr = new DataTable();

        // ParentLevelid goes through Convert.ToInt16, so a level id above 32767 raises
        // OverflowException here and in every loader that converts it this way. A zero level keeps
        // the empty DataTable, so the layout's Table_1 binds with no rows.
        if (Convert.ToInt16(ParentLevelid) != 0)
        {
            dthdr = rptEmp.getHeader(Convert.ToInt16(ParentLevelid));
            Session["Ses_rptHeader_ShiftNotAllocated"] = dthdr;
        }
        else
        {
            Session["Ses_rptHeader_ShiftNotAllocated"] = dthdr;
        }

        DataSet ds = new DataSet();

        // A scheduled run reads its saved filters with SelectReportData, while an interactive one
        // passes each filter parsed in Page_Load.
        if (Request.QueryString["ScheduleId"] != null)
        {
            ds = rptEmp.SelectReportData(Filters, ReportName, ReportType);
        }
        else
        {
            ds = rptEmp.SelectNotAllocationReport(dtFrom, dtTo, employeeName, Level, empId, EmployeeCategory, EmployeeType, Convert.ToString(Session["UserGroupName"]), GradeLevel, strSwipeCard, Convert.ToInt16(ParentLevelid), Designation, Gender, Convert.ToInt64(strEmpAutoId));
        }
        // Only the first table is checked here, and ds.Tables[0] must exist, unlike the loaders
        // that first test Tables["Table"] for null.
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataTable dtHdr = GetReportHeader();

            this.dtHdr = dtHdr;
            dtSource = ds.Tables[0];

            // The layout name comes from the resource entry of the active language and is resolved
            // with Server.MapPath relative to this page's folder.
            rptFileName = Server.MapPath(rm.GetString("shiftNotAllocatedReport", ci));

            Session["Ses_dtHdr_ShiftNotAllocated"] = dtHdr;
            Session["Ses_dtSource_ShiftNotAllocated"] = dtSource;
            Session["Ses_rptFileName_ShiftNotAllocated"] = rptFileName;
        }
        else
        {
            blnCheckDataExits = false;
            base.MessagewithClose(rm.GetString("Alert_Thereisnorecord", ci));
        }
    }

    public void LoadContinuosWorkingReport()
    {
        // Normal must be in the address, because ToString on a missing value throws before any
        // data is fetched.
        Normal = Request.QueryString["Normal"].ToString();
        // The query string's parent level replaces any ParentLevelid set before this call, so the
        // header lookup below follows the URL.
        ParentLevelid = Convert.ToInt32(Request.QueryString["ParentLevelId"]);
        UserGroupName = Convert.ToString(Session["UserGroupName"]);
        empId = Request.QueryString["empid"];

        // The period (8days, 9days, 10days, All) comes in reportTypes when Normal says "True".
        DataSet ds = rptEmp.SelectContinuosWokring(dtFrom, Request.QueryString["reportTypes"] ?? Normal, ParentLevelid, UserGroupName, empId);

        // Tables["Table"] is tested for null first, so a result without a table named Table counts
        // as no data instead of failing.
        if (ds.Tables["Table"] != null && ds.Tables["Table"].Rows.Count > 0)
        {
            DataTable dthdr = new DataTable();

            if (Convert.ToInt16(ParentLevelid) != 0)
            {
                dthdr = rptEmp.getHeader(Convert.ToInt16(ParentLevelid));
                Session["Ses_rptHeader_ContinuosWorking"] = dthdr;
            }
            else
            {
                Session["Ses_rptHeader_ContinuosWorking"] = dthdr;
            }

            DataTable dtHdr = GetReportHeader();

            this.dtHdr = dtHdr;

            dtSource = ds.Tables[0];

            // Normal=True and scheduled runs resolve the layout from the application root through
            // Getreportpath. Other calls resolve it relative to this page with MapPath.
            if (Normal == "True" || Request.QueryString["ScheduleId"] != null)
            {
                rptFileName = Getreportpath(rm.GetString("ContinuosWorking", ci));
            }
            else
            {
                rptFileName = Server.MapPath(rm.GetString("ContinuosWorking", ci));
            }

            Session["Ses_dtHdr_ContinuosWorking"] = dtHdr;
            Session["Ses_dtSource_ContinuosWorking"] = dtSource;
            Session["Ses_rptFileName_ContinuosWorking"] = rptFileName;
        }
        else
        {
            blnCheckDataExits = false;
            base.MessagewithClose(rm.GetString("Alert_Thereisnorecord", ci));
        }
    }

    public void LoadBlocking240DaysReport(string dtFromdates)
    {
        // Like the continuous-working loader, this rereads Normal, ParentLevelId and empid from
        // the address, replacing the values Page_Load set, and it needs Normal to be present.
        Normal = Request.QueryString["Normal"].ToString();
        ParentLevelid = Convert.ToInt32(Request.QueryString["ParentLevelId"]);
        UserGroupName = Convert.ToString(Session["UserGroupName"]);
        empId = Request.QueryString["empid"];

        // Only a start date is passed: it is the parameter, which LoadReport fills with dtFrom,
        // and no end date takes part.
        DataSet ds = rptEmp.SelectBlocking_240Days(dtFromdates, UserGroupName, ParentLevelid, empId);

        if (ds.Tables["Table"] != null && ds.Tables["Table"].Rows.Count > 0)
        {
            DataTable dthdr = new DataTable();

            if (Convert.ToInt16(ParentLevelid) != 0)
            {
                dthdr = rptEmp.getHeader(Convert.ToInt16(ParentLevelid));
                Session["Ses_rptHeader_Blocking_240Days"] = dthdr;
            }
            else
            {
                Session["Ses_rptHeader_Blocking_240Days"] = dthdr;
            }

            DataTable dtHdr = GetReportHeader();

            this.dtHdr = dtHdr;

            dtSource = ds.Tables[0];

            if (Normal == "True" || Request.QueryString["ScheduleId"] != null)
            {
                rptFileName = Getreportpath(rm.GetString("Blocking240DaysReport", ci));
            }
            else
            {
                rptFileName = Server.MapPath(rm.GetString("Blocking240DaysReport", ci));
            }

            Session["Ses_dtHdr_Blocking_240Days"] = dtHdr;
            Session["Ses_dtSource_Blocking_240Days"] = dtSource;
            Session["Ses_rptFileName_Blocking_240Days"] = rptFileName;
        }
        else
        {
            blnCheckDataExits = false;
            base.MessagewithClose(rm.GetString("Alert_Thereisnorecord", ci));
        }
    }

    public void LoadAbsentReport()
    {
        // Interactive runs reuse the DataSet cached in Session["Absent_Data"] when there is one.
        // Convert.ToString of a missing entry gives an empty string, so any stored object counts
        // as present and is cast to DataSet.
        if (Request.QueryString["ScheduleId"] == null)
        {
            if (Convert.ToString(Session["Absent_Data"]) != "")
            {
                dsEmp = (DataSet)Session["Absent_Data"];
            }
            else
            {
                dsEmp = rptEmp.SelectAbsent(dtFrom, dtTo, empId, shft, employeeName, Level, EmployeeCategory, EmployeeType, Convert.ToString(Session["UserGroupName"]), GradeLevel, strSwipeCard, Convert.ToInt16(ParentLevelid), Designation, Gender, absentType, Convert.ToInt64(strEmpAutoId), 0, ContAbsentDays);
            }
        }
        else
        {
            dsEmp = rptEmp.SelectReportData(Filters, ReportName, ReportType);
        }

        if (dsEmp.Tables["Table"] != null && dsEmp.Tables["Table"].Rows.Count > 0)
        {
            DataTable dthdr = new DataTable();

            if (Convert.ToInt16(ParentLevelid) != 0)
            {
                dthdr = rptEmp.getHeader(Convert.ToInt16(ParentLevelid));
                Session["Ses_rptHeader_Absentees"] = dthdr;
            }
            else
            {
                Session["Ses_rptHeader_Absentees"] = dthdr;
            }

            DataTable dtHdr = GetReportHeader();
            this.dtHdr = dtHdr;

            dtSource = dsEmp.Tables[0];

            // The two branches read different resource keys: absentReport for Normal=True or
            // scheduled runs, and rptAbsentGraph otherwise, so interactive calls get a different
            // layout.
            if (Normal == "True" || Request.QueryString["ScheduleId"] != null)
            {
                rptFileName = Getreportpath(rm.GetString("absentReport", ci));
            }
            else
            {
                rptFileName = Server.MapPath(rm.GetString("rptAbsentGraph", ci));
            }

            Session["Ses_dtHdr_Absentees"] = dtHdr;
            Session["Ses_dtSource_Absentees"] = dtSource;
            Session["Ses_rptFileName_Absentees"] = rptFileName;
        }
        else
        {
            blnCheckDataExits = false;
            base.MessagewithClose(rm.GetString("Alert_Thereisnorecord", ci));
        }
    }

    public void LoadLessHoursWorkedReport()
    {
        if (Request.QueryString["ScheduleId"] != null)
        {
            dsEmp = rptEmp.SelectReportData(Filters, ReportName, ReportType);
        }
        else
        {
            dsEmp = rptEmp.SelectLessHoursWorkedReport(empId, dtFrom, dtTo, employeeName, shft, EmployeeCategory, EmployeeType, Convert.ToString(Session["UserGroupName"]), GradeLevel, strSwipeCard, Convert.ToInt16(ParentLevelid), Designation, Gender, SummaryOrDetail, Convert.ToInt64(strEmpAutoId));
        }
        if (dsEmp.Tables["Table"] != null && dsEmp.Tables["Table"].Rows.Count > 0)
        {
            DataTable dthdr = new DataTable();

            if (Convert.ToInt16(ParentLevelid) != 0)
            {
                dthdr = rptEmp.getHeader(Convert.ToInt16(ParentLevelid));
                Session["Ses_rptHeader_LessHoursWorked"] = dthdr;
            }
            else
            {
                Session["Ses_rptHeader_LessHoursWorked"] = dthdr;
            }

            DataTable dtHdr = GetReportHeader();

            this.dtHdr = dtHdr;

            dtSource = dsEmp.Tables[0];

            // Only "D" picks the detailed layout. Any other value, including a missing
            // LessHoursWorked_SummaryOrDetail, picks the summary layout.
            if (SummaryOrDetail == "D")
            {
                rptFileName = Server.MapPath(rm.GetString("rptLessHoursWorked", ci));
            }
            else
            {
                rptFileName = Server.MapPath(rm.GetString("rptLessHoursWorked_Summary", ci));
            }

            Session["Ses_dtHdr_LessHoursWorked"] = dtHdr;
            Session["Ses_dtSource_LessHoursWorked"] = dtSource;
            Session["Ses_rptFileName_LessHoursWorked"] = rptFileName;
        }
        else
        {
            blnCheckDataExits = false;
            base.MessagewithClose(rm.GetString("Alert_Thereisnorecord", ci));
        }
    }

    public void LoadCountfactorWorkingdays()
    {
        if (Request.QueryString["ScheduleId"] != null)
        {
            dsEmp = rptEmp.SelectReportData(Filters, ReportName, ReportType);
        }
        else
        {
            dsEmp = rptEmp.SelectCountfactorWorkingdays(employeeName, empId, dtFrom, dtTo, Level, EmployeeCategory, EmployeeType, Convert.ToString(Session["UserGroupName"]), GradeLevel, strSwipeCard, Convert.ToInt16(ParentLevelid), Designation, Gender, Convert.ToInt32(strEmpAutoId));
        }
        // Unlike most loaders, this stores the rows, the layout path and the level header before
        // the row check, so they are written even for an empty result. Tables[0] must exist, or
        // this line throws.
        dtSource = dsEmp.Tables[0];
        rptFileName = Server.MapPath(rm.GetString("rptCountfactorWorkingDays", ci));
        Session["Ses_dtSource_CountfactorWorkingdays"] = dtSource;
        Session["Ses_rptFileName_CountfactorWorkingdays"] = rptFileName;

        DataTable dtHdr = new DataTable();

        if (Convert.ToInt16(ParentLevelid) != 0)
        {
            dtHdr = rptEmp.getHeader(Convert.ToInt16(ParentLevelid));
            Session["Ses_rptHeader_CountfactorWorkingdays"] = dtHdr;
        }
        else
        {
            Session["Ses_rptHeader_CountfactorWorkingdays"] = dtHdr;
        }
        // The header table assigned above is replaced by the report header row, so the level
        // header survives only in Session.
        dtHdr = GetReportHeader();
        this.dtHdr = dtHdr;

        Session["Ses_dtHdr_CountfactorWorkingdays"] = dtHdr;
        if (dsEmp.Tables["Table"] == null || dsEmp.Tables["Table"].Rows.Count == 0)
        {
            blnCheckDataExits = false;
            base.MessagewithClose(rm.GetString("Alert_Thereisnorecord", ci));
        }
    }

    /// <summary>
    /// Builds an empty table named dt_Logo with a byte-array logo column and string name and city
    /// columns, the shape LoadImages fills.
    /// </summary>
    private DataTable getDTImage()
    {
        DataTable dtImg = new DataTable();
        DataColumn column;
        column = new DataColumn("logo", Type.GetType("System.Byte[]"));
        dtImg.Columns.Add(column);

        column = new DataColumn("name", Type.GetType("System.String"));
        dtImg.Columns.Add(column);

        column = new DataColumn("city", Type.GetType("System.String"));
        dtImg.Columns.Add(column);

        dtImg.TableName = "dt_Logo";
        return dtImg;
    }

    /// <summary>
    /// Copies the logo, name and city of dtOrg's first row into one new row of dtImg and returns
    /// dtImg. dtOrg needs at least one row with a byte[] logo, or the index or the cast throws.
    /// </summary>
    private DataTable LoadImages(DataTable dtImg, DataTable dtOrg)
    {
        DataRow dtRow = dtImg.NewRow();
        byte[] imgData = (byte[])dtOrg.Rows[0]["logo"];
        MemoryStream ms = new MemoryStream(imgData);
        // Image.FromStream throws when the bytes are not a readable image, so a bad logo fails
        // here before any row is added. The decoded image itself is discarded, and only the raw
        // bytes are stored.
        Image image = Image.FromStream(ms);
        image.Dispose();
        ms.Dispose();
        dtRow["logo"] = imgData;
        dtRow["name"] = System.Convert.ToString(dtOrg.Rows[0]["name"]);
        dtRow["city"] = System.Convert.ToString(dtOrg.Rows[0]["city"]);
        dtImg.Rows.Add(dtRow);
        return dtImg;
    }

    public void LoadEmployeeHistoryReport()
    {
        // Only the English and Arabic resource names pick a query. With any other active language,
        // dsEmp stays the empty DataSet from the field initializer, Tables["Table"] is null and
        // the no-record message is shown.
        if (Convert.ToString(Session["Session_ActiveLanguage"]) == "Resources.Resource_EN")
        {
            dsEmp = rptEmp.SelectEmployeeHistory(dtFrom, dtTo, empId, shft, employeeName, Level, EmployeeCategory, EmployeeType, Convert.ToString(Session["UserGroupName"]), GradeLevel, strSwipeCard, Convert.ToInt16(ParentLevelid), Designation, Gender, Convert.ToInt32(strEmpAutoId));
        }
        else if (Convert.ToString(Session["Session_ActiveLanguage"]) == "Resources.Resource_AR")
        {
            dsEmp = rptEmp.SelectEmployeeHistory_Arabic(dtFrom, dtTo, empId, shft, employeeName, Level, EmployeeCategory, EmployeeType, Convert.ToString(Session["UserGroupName"]), GradeLevel, strSwipeCard, Convert.ToInt16(ParentLevelid), Designation, Gender, Convert.ToInt32(strEmpAutoId));
        }
        if (dsEmp.Tables["Table"] != null && dsEmp.Tables["Table"].Rows.Count > 0)
        {
            DataTable dthdr = new DataTable();

            if (Convert.ToInt16(ParentLevelid) != 0)
            {
                dthdr = rptEmp.getHeader(Convert.ToInt16(ParentLevelid));
                Session["Ses_rptHeader_EmployeeHistory"] = dthdr;
            }
            else
            {
                Session["Ses_rptHeader_EmployeeHistory"] = dthdr;
            }

            DataTable dtHdr = GetReportHeader();
            this.dtHdr = dtHdr;

            dtSource = dsEmp.Tables[0];

            rptFileName = Server.MapPath(rm.GetString("rptEmployeeHistory", ci));

            Session["Ses_dtHdr_EmployeeHistory"] = dtHdr;
            Session["Ses_dtSource_EmployeeHistory"] = dtSource;
            Session["Ses_rptFileName_EmployeeHistory"] = rptFileName;
        }
        else
        {
            blnCheckDataExits = false;
            base.MessagewithClose(rm.GetString("Alert_Thereisnorecord", ci));
        }
    }

    public void LoadInOutReport()
    {
        DataTable dtEmp;
        // A DataTable cached in Session["EmployeeInOutData"] is copied into dsEmp, so the cached
        // table is not shared with the report. The check below reads Tables["Table"] without a
        // null test, so the cached table must be named Table.
        if (Session["EmployeeInOutData"] != null)
        {
            dtEmp = (DataTable)Session["EmployeeInOutData"];
            dsEmp.Tables.Add(dtEmp.Copy());
        }
        else
        {
            dsEmp = rptEmp.EmployeeInOutDetails(empId, dtFrom, dtTo, employeeName, shft, EmployeeCategory, EmployeeType, Convert.ToString(Session["UserGroupName"]), GradeLevel, strSwipeCard, Convert.ToInt16(ParentLevelid), Designation, Gender, Convert.ToInt32(strEmpAutoId));
        }

        if (dsEmp.Tables["Table"].Rows.Count > 0)
        {
            DataTable dthdr = new DataTable();

            if (Convert.ToInt16(ParentLevelid) != 0)
            {
                dthdr = rptEmp.getHeader(Convert.ToInt16(ParentLevelid));
                Session["Ses_rptHeader_InOutReport"] = dthdr;
            }
            else
            {
                Session["Ses_rptHeader_InOutReport"] = dthdr;
            }
            DataTable dtHdr = GetReportHeader();

            this.dtHdr = dtHdr;

            dtSource = dsEmp.Tables[0];

            rptFileName = Server.MapPath(rm.GetString("EmployeeInOut_ReportFile", ci));

            Session["Ses_dtHdr_InOutReport"] = dtHdr;
            Session["Ses_dtSource_InOutReport"] = dtSource;
            Session["Ses_rptFileName_InOutReport"] = rptFileName;
        }
        else
        {
            blnCheckDataExits = false;
            base.MessagewithClose(rm.GetString("Alert_Thereisnorecord", ci));
        }
    }

    public void LoadAllSwipesReport()
    {
        // Rows come either from a scheduled run or from the DataSet cached in
        // Session["AllSwipesData"], and with neither the method returns after the message. No row
        // count is checked, so an empty cached table is still bound.
        if (Request.QueryString["ScheduleId"] != null)
        {
            dsEmp = rptEmp.SelectReportData(Filters, ReportName, ReportType);
        }
        else if (Session["AllSwipesData"] != null)
        {
            dsEmp = (DataSet)Session["AllSwipesData"];
        }
        else
        {
            blnCheckDataExits = false;
            base.MessagewithClose(rm.GetString("Alert_Thereisnorecord", ci));
            return;
        }

        DataTable dthdr = new DataTable();

        if (Convert.ToInt16(ParentLevelid) != 0)
        {
            dthdr = rptEmp.getHeader(Convert.ToInt16(ParentLevelid));
            Session["Ses_rptHeader_AllSwipes"] = dthdr;
        }
        else
        {
            Session["Ses_rptHeader_AllSwipes"] = dthdr;
        }

        DataTable dtHdr = GetReportHeader();
        this.dtHdr = dtHdr;

        dtSource = dsEmp.Tables[0];

        // AllSwipesReportType 3 and 1 each pick their own layout, and any other value falls
        // through to rptType, where 1 picks the custom layout and anything else the standard one.
        // For example, AllSwipesReportType=2 with rptType=0 gives rptAllSwipes.
        if (AllSwipesReportType == 3)
        {
            rptFileName = Server.MapPath(rm.GetString("rptAllSwipesWithOutMatched", ci));
        }
        else if (AllSwipesReportType == 1)
        {
            rptFileName = Server.MapPath(rm.GetString("rptAllSwipesFirstAndLast", ci));
        }
        else
        {
            if (rptType == 1)
            {
                rptFileName = Server.MapPath(rm.GetString("rptAllSwipesCust", ci));
            }
            else
            {
                rptFileName = Server.MapPath(rm.GetString("rptAllSwipes", ci));
            }
        }

        Session["Ses_dtHdr_AllSwipes"] = dtHdr;
        Session["Ses_dtSource_AllSwipes"] = dtSource;
        Session["Ses_rptFileName_AllSwipes"] = rptFileName;
    }

    public void LoadMatchedAllSwipesReport()
    {
        // This reads only the Session cache, even when the address carries a ScheduleId.
        if (Session["AllSwipesData"] != null)
        {
            dsEmp = (DataSet)Session["AllSwipesData"];
        }
        else
        {
            blnCheckDataExits = false;
            base.MessagewithClose(rm.GetString("Alert_Thereisnorecord", ci));
            return;
        }

        DataTable dthdr = new DataTable();

        if (Convert.ToInt16(ParentLevelid) != 0)
        {
            dthdr = rptEmp.getHeader(Convert.ToInt16(ParentLevelid));
            Session["Ses_rptHeader_MatchedAllSwipes"] = dthdr;
        }
        else
        {
            Session["Ses_rptHeader_MatchedAllSwipes"] = dthdr;
        }

        DataTable dtHdr = GetReportHeader();
        this.dtHdr = dtHdr;

        dtSource = dsEmp.Tables[0];

        // Type 2 gives the matched-movements layout. Every other value, including 0 when the
        // address omits it, gives RptOtherMovementsEntry.
        if (AllSwipesReportType == 2)
        {
            rptFileName = Server.MapPath(rm.GetString("RptMatchedMovementsEntry", ci));
        }
        else
        {
            rptFileName = Server.MapPath(rm.GetString("RptOtherMovementsEntry", ci));
        }

        Session["Ses_dtHdr_MatchedAllSwipes"] = dtHdr;
        Session["Ses_dtSource_MatchedAllSwipes"] = dtSource;
        Session["Ses_rptFileName_MatchedAllSwipes"] = rptFileName;
    }

    public void LoadLeavePolicyNotAllocatedReport()
    {
        DataTable dthdr = new DataTable();

        if (Convert.ToInt16(ParentLevelid) != 0)
        {
            dthdr = rptEmp.getHeader(Convert.ToInt16(ParentLevelid));
            Session["Ses_rptHeader_LeavePolicyNotAllocated"] = dthdr;
        }
        else
        {
            Session["Ses_rptHeader_LeavePolicyNotAllocated"] = dthdr;
        }

        DataSet ds = new DataSet();
        // This loader has no scheduled branch, so the filters of the address are passed on every
        // call.
        ds = rptEmp.LeavePolicyNotAllocationReport(dtFrom, dtTo, employeeName, Level, empId, EmployeeCategory, EmployeeType, Convert.ToString(Session["UserGroupName"]), GradeLevel, strSwipeCard, Convert.ToInt16(ParentLevelid), Designation, Gender, Convert.ToInt32(strEmpAutoId));

        if (ds.Tables[0].Rows.Count > 0)
        {
            DataTable dtHdr = GetReportHeader();

            this.dtHdr = dtHdr;
            dtSource = ds.Tables[0];

            rptFileName = Server.MapPath(rm.GetString("LeavePolicyNotAllocatedReport", ci));

            Session["Ses_dtHdr_LeavePolicyNotAllocated"] = dtHdr;
            Session["Ses_dtSource_LeavePolicyNotAllocated"] = dtSource;
            Session["Ses_rptFileName_LeavePolicyNotAllocated"] = rptFileName;
        }
        else
        {
            blnCheckDataExits = false;
            base.MessagewithClose(rm.GetString("Alert_Thereisnorecord", ci));
        }
    }

    public void LoadWeeklyWorkHours()
    {
        // Query-string decoding turns '+' into a space, so spaces are turned back into '+' to
        // recover the value sent. With no ReportType, the default WeeklyWorkHours is not
        // SummaryReport and therefore picks the detailed layout below.
        string reportType = Request.QueryString["ReportType"] == null ? "WeeklyWorkHours" : Request.QueryString["ReportType"].Replace(" ", "+");

        empName = employeeName;
        if (Request.QueryString["ScheduleId"] != null)
        {
            // A scheduled run overrides reportType from the field ReportType: "0" means
            // DetailedReport and every other value means SummaryReport.
            if (ReportType == "0")
            {
                reportType = "DetailedReport";
            }
            else
            {
                reportType = "SummaryReport";
            }

            dsEmp = rptEmp.SelectReportData(Filters, ReportName, ReportType);
        }
        else
        {
            // Grade level is read from Session here, not from the GradeLevel filter of the
            // address.
            dsEmp = rptEmp.SelectWeeklyWorkHours(empId, Level, dtFrom, dtTo, empName, EmployeeCategory, EmployeeType, Convert.ToString(Session["UserGroupName"]), Convert.ToString(Session["GradeLevel"]), strSwipeCard, Convert.ToInt16(ParentLevelid), shft, Designation, Gender, Convert.ToInt32(strEmpAutoId));
        }

        if (dsEmp.Tables["Table"] != null && dsEmp.Tables["Table"].Rows.Count > 0)
        {
            DataTable dthdr = new DataTable();

            if (Convert.ToInt16(ParentLevelid) != 0)
            {
                dthdr = rptEmp.getHeader(Convert.ToInt16(ParentLevelid));
                Session["Ses_rptHeader_Cumulative"] = dthdr;
            }
            else
            {
                Session["Ses_rptHeader_Cumulative"] = dthdr;
            }

            // The second result table (Table1) becomes the report rows, while the first (Table) is
            // kept apart as details. Table1 must exist, or Copy throws.
            DataTable dtemp = dsEmp.Tables["Table1"].Copy();
            DataTable dtDetails;

            DataTable dtHdr = GetReportHeader();
            this.dtHdr = dtHdr;
            this.dtSource = dtemp;
            dtDetails = dsEmp.Tables["Table"].Copy();
            // For example, ReportType=SummaryReport gives the WeeklyWorkHoursSummary layout, and
            // any other value gives WeeklyWorkHours.
            rptFileName = Server.MapPath(rm.GetString(reportType == "SummaryReport" ? "WeeklyWorkHoursSummary" : "WeeklyWorkHours", ci));

            // The entries use the key Cumulative, which LoadReport returns for this report, so
            // BindReport finds them. Report_Type and the details table are stored beside them.
            Session["Report_Type"] = reportType;
            Session["Ses_dtHdr_Cumulative"] = dtHdr;
            Session["Ses_dtSource_Cumulative"] = dtSource;
            Session["Ses_rptFileName_Cumulative"] = rptFileName;
            Session["Ses_dtSourceDetails_Cumulative"] = dtDetails;
        }
        else
        {
            blnCheckDataExits = false;
            base.MessagewithClose(rm.GetString("Alert_Thereisnorecord", ci));
        }
    }

    public void LoadTimeSheetReport()
    {
        string reportType = Request.QueryString["ReportType"] == null ? "" : Request.QueryString["ReportType"].Replace(" ", "+");

        empName = employeeName;
        // Status from the address replaces the field only when present, so otherwise the value
        // Page_Load set is kept.
        if (Request.QueryString["Status"] != null)
        {
            Status = Convert.ToString(Request.QueryString["Status"]);
        }

        dsEmp = rptEmp.TimeSheetReport(dtFrom, dtTo, employeeName, Level, empId, EmployeeCategory, EmployeeType, Convert.ToString(Session["UserGroupName"]), GradeLevel, strSwipeCard, Convert.ToInt16(ParentLevelid), Designation, Gender, Convert.ToInt32(strEmpAutoId), 0, Status);

        if (dsEmp.Tables["Table"] != null && dsEmp.Tables["Table"].Rows.Count > 0)
        {
            DataTable dthdr = new DataTable();

            if (Convert.ToInt16(ParentLevelid) != 0)
            {
                dthdr = rptEmp.getHeader(Convert.ToInt16(ParentLevelid));
                Session["Ses_rptHeader_TimeSheet"] = dthdr;
            }
            else
            {
                Session["Ses_rptHeader_TimeSheet"] = dthdr;
            }


            DataTable dtemp;
            DataTable dtHdr = GetReportHeader();
            this.dtHdr = dtHdr;
            // A copy of Table goes to Session as the rows, and the dtSource field is left as it
            // was.
            dtemp = dsEmp.Tables["Table"].Copy();
            rptFileName = Server.MapPath(rm.GetString("TimeSheetReport", ci));

            Session["Ses_dtHdr_TimeSheet"] = dtHdr;
            Session["Ses_dtSource_TimeSheet"] = dtemp;
            Session["Ses_rptFileName_TimeSheet"] = rptFileName;
        }
        else
        {
            blnCheckDataExits = false;
            base.MessagewithClose(rm.GetString("Alert_Thereisnorecord", ci));
        }
    }

    public void RawData()
    {
        //---------------Header Information-----------------------

        string strEmpName = string.Empty, strCategory = string.Empty;
        DataTable dtHeader = new DataTable();
        // The header row is built by hand here rather than by GetReportHeader, with the fixed
        // title Form 25 Report and dates from GetDateMonth.
        dtHeader = hdrTable.CreateHeader();
        dtHeader.TableName = "Header";

        DataRow drNew1 = dtHeader.NewRow();

        drNew1["Link"] = 1;

        drNew1["Hdr1"] = "";
        drNew1["Hdr2"] = "";
        drNew1["Address1"] = "";
        drNew1["Address2"] = "";
        drNew1["ReportName"] = "Form 25 Report";

        string dtFromd = "";
        string dtTod = "";

        dtFromd = Convert.ToString(Request.QueryString["dtFrom"]);
        dtTod = Convert.ToString(Request.QueryString["dtTo"]);

        // GetDateMonth turns the raw dtFrom and dtTo of the address into the header dates, read
        // from the first two columns of its first row. With no row, both dates are empty strings.
        dtDate = rptEmp.GetDateMonth(dtFromd, dtTod);

        if (dtDate.Rows.Count > 0)
        {
            drNew1["FromDate"] = dtDate.Rows[0][0];
            drNew1["ToDate"] = dtDate.Rows[0][1];
        }
        else
        {
            drNew1["ToDate"] = "";
            drNew1["FromDate"] = "";
        }
        dtHeader.Rows.Add(drNew1);

        string empCategory = "";
        string empNo = Convert.ToString(Request.QueryString["empid"]);
        string empType = "";

        if (Convert.ToString(Request.QueryString["EmpCategory"]) != "-Select-" && Convert.ToString(Request.QueryString["EmpCategory"]) != "")
            empCategory = Convert.ToString(Request.QueryString["EmpCategory"]);
        else
        {
            strCategory = string.Empty;
        }
        if (Convert.ToString(Request.QueryString["EmpType"]) != "-Select-" && Convert.ToString(Request.QueryString["EmpType"]) != "")
            empType = Convert.ToString(Request.QueryString["EmpType"]);

        DataTable dthdr = new DataTable();

        if (Convert.ToInt16(ParentLevelid) != 0)
        {
            dthdr = rptEmp.getHeader(Convert.ToInt16(ParentLevelid));
            Session["Ses_rptHeader_RawData"] = dthdr;
        }
        else
        {
            Session["Ses_rptHeader_RawData"] = dthdr;
        }

        DataSet ds = new DataSet();
        DataTable dtEmp = new DataTable();

        // There are three sources: a scheduled run, RawDataDashboard=1 (which also passes
        // ProcessType and DeviceId), or any other value, which calls RawDataDashBoard and uses the
        // fixed RptRawDataDashboard.rpt layout resolved beside this page.
        if (Request.QueryString["ScheduleId"] != null)
        {
            ds = rptEmp.SelectReportData(Filters, ReportName, ReportType);
            // Each branch copies Tables["Table"] without a null test, so the result must contain a
            // table named Table.
            dtEmp = ds.Tables["Table"].Copy();
            rptFileName = Server.MapPath(rm.GetString("ReportFile_RawData", ci));
        }
        else if (RawDataDashboard == 1)
        {
            ds = rptEmp.RawData(dtFromd, dtTod, empNo, employeeName, Convert.ToString(Session["UserGroupName"]), Convert.ToInt16(ParentLevelid), EmployeeCategory, EmployeeType, Designation, Gender, ProcessType, Convert.ToInt32(strEmpAutoId), DeviceId);
            dtEmp = ds.Tables["Table"].Copy();
            rptFileName = Server.MapPath(rm.GetString("ReportFile_RawData", ci));
        }
        else
        {
            ds = rptEmp.RawDataDashBoard(dtFromd, dtTod, empNo, employeeName, Convert.ToString(Session["UserGroupName"]), Convert.ToInt16(ParentLevelid), EmployeeCategory, EmployeeType, Designation, Gender, Convert.ToInt32(strEmpAutoId));
            dtEmp = ds.Tables["Table"].Copy();
            rptFileName = Server.MapPath("RptRawDataDashboard.rpt");
        }
        this.dtHdr = dtHeader;
        this.dtSource = dtEmp;

        // Session entries are written before the row check, so they are set even for an empty
        // result. The check reads the original ds, not the copy.
        Session["Ses_dtHdr_RawData"] = dtHdr;
        Session["Ses_dtSource_RawData"] = dtSource;
        Session["Ses_rptFileName_RawData"] = rptFileName;

        if (ds.Tables["Table"] == null || ds.Tables["Table"].Rows.Count == 0)
        {
            blnCheckDataExits = false;
            base.MessagewithClose(rm.GetString("Alert_Thereisnorecord", ci));
        }
    }

}
