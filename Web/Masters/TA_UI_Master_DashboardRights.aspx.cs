/*
 * Shows and saves, for the user group given by the gId query value, which dashboard items that
 * group may see and which display modes (dashboard, grid, chart) it gets. On the first request it
 * checks the caller's own group has the modify right, localises labels, registers client alert
 * texts, then binds three checkbox lists from the first three tables returned by
 * SelectDashboardRights. Each list has known English item names swapped for localised text and
 * ticks the items whose ViewPrev is "1"; the fourth table sets the display checkboxes and the
 * fifth gives the group name. Saving requires at least one display mode, then writes one row per
 * item in each list, keyed by the group name label.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.Globalization;

public partial class Masters_TA_UI_Master_DashboardRights : Base.BasePage
{
    userRightsEventData objUserRight = new userRightsEventData();
    cls_Common objCommon = new cls_Common();
    DataSet ds = new DataSet();
    /// <summary>
    /// rm and ci are set on every Page_Load, before any event handler runs, so the save handler can
    /// read localised strings on postback.
    /// </summary>
    ResourceManager rm;
    int employeeId;
    CultureInfo ci;

    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);

        string activeLanguage = Convert.ToString(Session["Session_ActiveLanguage"]);
        // The resource base name is the active-language string held in session, read from the
        // App_GlobalResources assembly.
        rm = new ResourceManager(activeLanguage, Assembly.Load("App_GlobalResources"));
        // The current thread culture is passed to every GetString call, both here and in
        // LoadStrings.
        ci = Thread.CurrentThread.CurrentCulture;

        site.SiteMapProvider = Convert.ToString(Session["SiteMapProvider"]);

        if (!Page.IsPostBack)
        {
            objCommon.menu("Previlege", "21");
            // As on the group's edit page, only a group with the modify right on user groups stays.
            if (new Cls_CheckUser().checkRights(21, Convert.ToInt32(Session["userGroup_Id"]), "modifyPrv").Tables[0].Rows.Count == 0)
            {
                // Redirect without an end-response argument ends the response, so a group lacking
                // the right never reaches the binding below.
                Response.Redirect("TA_UI_Master_groupView.aspx");
            }
            LoadStrings(ci);

            // Hands two localised messages to the client function SetAlertMessages when the page
            // starts; it is registered under a fixed key, so it is added once per response.
            string strScript = "";
            strScript += "<script language='javascript'>";
            strScript += "SetAlertMessages('" + rm.GetString("Alert_Are_you_sure_to_Save", ci) + "','"
                + rm.GetString("Alert_Selectanyonedisplayoption", ci) + "');";
            strScript += "</script>";

            Page.RegisterStartupScript("SetAlertMessages", strScript);

            BindBoardDetails();
        }
    }

    private void BindBoardDetails()
    {
        // The result is read as five tables by position: 0 attendance items, 1 approval items, 2
        // exception items, 3 display flags, 4 group name. A missing gId converts to 0.
        ds = objUserRight.SelectDashboardRights(Convert.ToInt32(Request.QueryString["gId"]));

        // Each counter is compared with its list's item count to decide whether to tick that
        // list's "All" box.
        int selectedRecord_Attendance = 0, selectedRecord_Approval = 0, selectedRecord_Exception = 0;

        // Only the table count is checked here; tables 1 to 4 are indexed directly below, so the
        // result is expected to carry all five.
        if (ds.Tables.Count > 0)
        {
            if (ds.Tables[0].Rows.Count > 0)
            {
                chklstAttendance.DataSource = ds.Tables[0];
                chklstAttendance.DataValueField = "DataId";
                chklstAttendance.DataTextField = "BoardChildName";
                chklstAttendance.DataBind();

                // Matching is on the exact English BoardChildName; any other text is left as
                // stored. Only Text changes, so the value-based matching below still works.
                foreach (ListItem itm in chklstAttendance.Items)
                {
                    if(itm.Text=="Present")
                    {
                        itm.Text=rm.GetString("AttendanceCode_Present",ci);
                    }
                    else if(itm.Text=="Absent")
                    {
                        itm.Text=rm.GetString("Dash_Absent",ci);
                    }
                    else if(itm.Text=="Leave Taken")
                    {
                        itm.Text=rm.GetString("BonusLeaveAllocation_LeaveTaken",ci);
                    }
                    else if(itm.Text=="OnDuty")
                    {
                        itm.Text=rm.GetString("Dash_OnDuty",ci);
                    }
                    else if(itm.Text=="Punctuality")
                    {
                        itm.Text=rm.GetString("Dash_Punctuality",ci);
                    }
                    else if (itm.Text == "Attendance Summary")
                    {
                        itm.Text = rm.GetString("Dashboard_AttSum", ci);
                    }
                    else if (itm.Text == "Approved Leave")
                    {
                        itm.Text = rm.GetString("Dash_ApprovedLeave", ci);
                    }
                    else if (itm.Text == "Approved Onduty")
                    {
                        itm.Text = rm.GetString("Dash_ApprovedOnDuty", ci);
                    }
                }

                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // Items are found by DataId value because their text may have just been
                    // replaced.
                    ListItem li = chklstAttendance.Items.FindByValue(Convert.ToString(ds.Tables[0].Rows[i]["DataId"]));

                    if (li != null&& (Convert.ToString(ds.Tables[0].Rows[i]["ViewPrev"]) == "1"))
                    {
                        li.Selected = true;
                        selectedRecord_Attendance++;
                    }
                }

                // For example, five items with all five rows at ViewPrev "1" gives 5 == 5 and
                // ticks "All"; if four are ticked it stays unticked.
                if (selectedRecord_Attendance == chklstAttendance.Items.Count)
                {
                    cbAttendanceAll.Checked = true;
                }
            }

            // The same bind, translate, tick and count pattern as the attendance list, applied to
            // the second table.
            if (ds.Tables[1].Rows.Count > 0)
            {
                chklstApproval.DataSource = ds.Tables[1];
                chklstApproval.DataValueField = "DataId";
                chklstApproval.DataTextField = "BoardChildName";
                chklstApproval.DataBind();

                foreach (ListItem itm in chklstApproval.Items)
                {
                    if(itm.Text=="Leave")
                    {
                        itm.Text=rm.GetString("LeaveApplication_Leave",ci);
                    }
                    else if(itm.Text=="Onduty")
                    {
                        // The source text here is "Onduty", while the attendance list matches
                        // "OnDuty"; both map to the same Dash_OnDuty resource.
                        itm.Text=rm.GetString("Dash_OnDuty",ci);
                    }
                    else if(itm.Text=="Permission")
                    {
                        itm.Text=rm.GetString("Dash_Permission",ci);
                    }
                }

                for (int j = 0; j < ds.Tables[1].Rows.Count; j++)
                {
                    ListItem li = chklstApproval.Items.FindByValue(Convert.ToString(ds.Tables[1].Rows[j]["DataId"]));

                    if (li != null && (Convert.ToString(ds.Tables[1].Rows[j]["ViewPrev"]) == "1"))
                    {
                        li.Selected = true;
                        selectedRecord_Approval++;
                    }
                }

                if (selectedRecord_Approval == chklstApproval.Items.Count)
                {
                    cbApprovalAll.Checked = true;
                }
            }

            // The same pattern again for the third table, the exception items.
            if (ds.Tables[2].Rows.Count > 0)
            {
                chklstException.DataSource = ds.Tables[2];
                chklstException.DataValueField = "DataId";
                chklstException.DataTextField = "BoardChildName";
                chklstException.DataBind();

                foreach (ListItem itm in chklstException.Items)
                {
                    if(itm.Text=="Late Entry")
                    {
                        itm.Text=rm.GetString("Dashboard_Late",ci);
                    }
                    else if(itm.Text=="Early Exit")
                    {
                        itm.Text=rm.GetString("Dash_EarlyExit",ci);
                    }
                    else if(itm.Text=="Less Hours Worked")
                    {
                        itm.Text=rm.GetString("Dash_LessHoursWorked",ci);
                    }
                    else if(itm.Text=="Overtime")
                    {
                        itm.Text=rm.GetString("Menu_Reports_OverTime",ci);
                    }
                    else if(itm.Text=="Discrepancy")
                    {
                        itm.Text=rm.GetString("Report_Discrepancy",ci);
                    }
                    else if (itm.Text == "Approved Overtime")
                    {
                        itm.Text = rm.GetString("lbl_ApprovedOvertime", ci);
                    }
                    else if (itm.Text == "Non Processed Record")
                    {
                        itm.Text = rm.GetString("Dash_NonProcessedRecord", ci);
                    }
                }

                for (int k = 0; k < ds.Tables[2].Rows.Count; k++)
                {
                    ListItem li = chklstException.Items.FindByValue(Convert.ToString(ds.Tables[2].Rows[k]["DataId"]));

                    if (li != null && (Convert.ToString(ds.Tables[2].Rows[k]["ViewPrev"]) == "1"))
                    {
                        li.Selected = true;
                        selectedRecord_Exception++;
                    }
                }

                if (selectedRecord_Exception == chklstException.Items.Count)
                {
                    cbExcepAll.Checked = true;
                }
            }

            if (ds.Tables[3].Rows.Count > 0)
            {
                // Columns are read by position: 0 dashboard, 1 grid, 2 chart. Only a value of 1
                // ticks a box; anything else leaves it unticked.
                if (Convert.ToInt16(ds.Tables[3].Rows[0][0]) == 1)
                {
                    chkbxDash.Checked = true;
                }

                if (Convert.ToInt16(ds.Tables[3].Rows[0][1]) == 1)
                {
                    chkbxGrid.Checked = true;
                }

                if (Convert.ToInt16(ds.Tables[3].Rows[0][2]) == 1)
                {
                    chkbxChart.Checked = true;
                }
            }

            if (ds.Tables[4].Rows.Count > 0)
            {
                // This label text is what the save handler passes to identify the group.
                lblGroupName.Text = Convert.ToString(ds.Tables[4].Rows[0]["groupName"]);
            }
        }
    }

    private void LoadStrings(CultureInfo ci)
    {
        lbl_HeaderUserGroups.Text = rm.GetString("Menu_Masters_UserGroups", ci);
        lbl_UserGroup.Text = rm.GetString("UserGroups_UserGroupName", ci) + " :";
        // The non-breaking spaces separate the button text from its left edge.
        btn_save.Text = "&nbsp;&nbsp;" + rm.GetString("btn_Save", ci);
        btn_cancel.Text = "&nbsp;&nbsp;" + rm.GetString("btn_Back", ci);
        lblDashboardRights.Text = rm.GetString("lblDashboardRights", ci);
        lblAttendanceBoard.Text = rm.GetString("Dashboard_AttData", ci);
        lblApprovalBoard.Text = rm.GetString("Dashboard_AppData", ci);
        lblExceptionData.Text = rm.GetString("Dashboard_ExcData", ci);
        lblDisplay.Text = rm.GetString("lblDisplay", ci);
        cbAttendanceAll.Text = rm.GetString("cbAll", ci);
        cbApprovalAll.Text = rm.GetString("cbAll", ci);
        cbExcepAll.Text = rm.GetString("cbAll", ci);
        chkbxDash.Text = rm.GetString("Menu_Master_Dashboard", ci);
        chkbxGrid.Text = rm.GetString("Dash_Grid", ci);
        chkbxChart.Text = rm.GetString("Dash_Chart", ci);
    }

    protected void btn_cancel_Click(object sender, EventArgs e)
    {
        Response.Redirect("TA_UI_Master_groupView.aspx");
    }

    protected void btn_save_Click(object sender, EventArgs e)
    {
        string strScript = "";

        // With no display mode ticked, only the alert is sent back and no rights are written.
        if (!chkbxDash.Checked && !chkbxGrid.Checked && !chkbxChart.Checked)
        {
            strScript += "<script language='javascript'>";
            strScript += "alert('" + rm.GetString("Alert_Selectanyonedisplayoption", ci) + "');";
            strScript += "</script>";
            ScriptManager.RegisterStartupScript(this, GetType(), "Alert", strScript, false);
        }
        else
        {
            // Attendance, approval and exception items are written in that order, one call per
            // board name.
            InsertDashboardRightsDetails(chklstAttendance, "AttendanceData");
            InsertDashboardRightsDetails(chklstApproval, "ApprovalData");
            InsertDashboardRightsDetails(chklstException, "ExceptionData");

            strScript += "<script language='javascript'>";
            strScript += "alert('" + rm.GetString("Alert_DashboardRightssavedsuccessfully", ci) + "');";
            // location.replace sends the browser back to the group list without leaving this page
            // in its history.
            strScript += "location.replace('TA_UI_Master_groupView.aspx');";
            strScript += "</script>";
            ScriptManager.RegisterStartupScript(this, GetType(), "Alert", strScript, false);
        }
    }

    /// <summary>
    /// To insert dashboardrights details
    /// </summary>
    /// <param name="chkboxlist"></param>
    /// <param name="BoardName"></param>
    private void InsertDashboardRightsDetails(CheckBoxList chkboxlist, string BoardName)
    {
        // Every item is written, ticked or not, so clearing a box stores 0. For example, an
        // attendance list with eight items makes eight calls, each carrying the same three display
        // flags and the current user's EmpAutoId.
        for (int k = 0; k < chkboxlist.Items.Count; k++)
        {
            objUserRight.InsertDashboardRightDetails(lblGroupName.Text,
                        Convert.ToInt16(chkboxlist.Items[k].Value), chkbxDash.Checked == true ? 1 : 0, chkbxGrid.Checked == true ? 1 : 0, chkbxChart.Checked == true ? 1 : 0,
                            Convert.ToInt32(Session["EmpAutoId"]), chkboxlist.Items[k].Selected == true ? 1 : 0);
        }
    }
}
