/*
 * Lists entrances in a DevExpress grid and handles soft delete, restore and permanent delete of
 * the selected rows. Each request rebuilds the resources, localizes captions and registers the
 * restore-alert script. It then applies the rights for page 15, which set button and column
 * visibility; groups other than SuperAdmin then lose Restore and PermanentDelete. The bulk actions
 * read comma-separated ids from hdnSelectRow. Restore and permanent delete check each id for
 * references first and stop at the first one found. HtmlRowCreated turns IsDeleted flags into
 * localized text and collects deleted ids in hdnDeletedData.
 */
using System;
using System.Data;
using DevExpress.Web;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.Web.UI.WebControls;
using System.Globalization;
using System.Web.UI.HtmlControls;
public partial class Masters_TA_UI_Master_Entrance : Base.BasePage
{
    Cls_CheckUser objCheckUser = new Cls_CheckUser();
    EntranceEventData objEntrance = new EntranceEventData();
    LeaveEventData objLeave = new LeaveEventData();
    DataSet ds_Checkuser = new DataSet();
    cls_Common objcommon = new cls_Common();
    string strScript = string.Empty;
    string gstrUserGroupName = string.Empty;
    ResourceManager rm;
    CultureInfo ci;
    string source_Language;
    /// <summary>
    /// Read from session on each request and passed to deleteEntrances as the acting employee.
    /// </summary>
    int EmployeeID;
    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);
        // Set on every request, including postbacks.
        grv_Entrance.Styles.CssFilePath = Convert.ToString(Session["GridCSS"]);
        if (!Page.IsPostBack)
        {
            // The page number 15 matches the one UserRights passes to checkRights.
            base.CheckPages(15);
            objcommon.menu("Device", "15");
        }
        source_Language = Convert.ToString(Session["Session_ActiveLanguage"]);
        EmployeeID = Convert.ToInt32(Session["EmpAutoID"]);

        rm = new ResourceManager(source_Language, Assembly.Load("App_GlobalResources"));
        ci = Thread.CurrentThread.CurrentCulture;

        // Captions are reapplied on postbacks too, so a language change in session shows up on the
        // next request.
        LoadStrings(ci);
        site.SiteMapProvider = Convert.ToString(Session["SiteMapProvider"]);
        strScript = "";
        strScript += "<script language='javascript'>";
        // Five localized messages go to RestoreAlert in a fixed order.
        strScript += "RestoreAlert('" + rm.GetString("Alert_Norecordsfound", ci) + "','" + rm.GetString("Alert_Areyousuretorestore", ci) + "','" + rm.GetString("Alert_Selecteddataisnotindeletedstatus", ci) + "','" + rm.GetString("Alert_Selectdatatorestore", ci) + "','" + rm.GetString("Alert_Nodeletedrecordsavailable", ci) + "');";
        strScript += "</script>";
        Page.RegisterStartupScript("RestoreAlert", strScript);

        // Runs after LoadStrings and may redirect when the group has no rights row.
        UserRights();

        if (Session["UserGroupName"] != null)
        {
            gstrUserGroupName = Convert.ToString(Session["UserGroupName"]);
        }

        // Runs after UserRights and overrides it: without the SuperAdmin group name, or with no
        // name in session, both buttons stay hidden whatever the delete privilege says.
        if (gstrUserGroupName != "SuperAdmin")
        {
            btn_Restore.Visible = false;
            btn_PermanentDelete.Visible = false;
        }
        btn_add.Focus();
    }
    protected void btn_add_Click(object sender, EventArgs e)
    {
        Response.Redirect("TA_UI_Master_EntranceAdd.aspx");
    }
    protected void btn_Delete_Click(object sender, EventArgs e)
    {
        if (hdnSelectRow.Value != string.Empty && hdnSelectRow.Value != null)
        {
            // The whole comma-separated id string goes in one call, with mode "TemporaryDelete".
            objEntrance.deleteEntrances("TemporaryDelete", hdnSelectRow.Value, EmployeeID);
            MessageWithRedirect(rm.GetString("Alert_Entrancedeletedsuccessfully", ci), "TA_UI_Master_Entrance.aspx");
        }
        else
        {
            strScript = "";
            strScript += "<script language='javascript'>";
            strScript += "alert('" + rm.GetString("DeletionRecordAlert", ci) + "')";
            strScript += "</script>";
            Page.RegisterStartupScript("DelAlert1", strScript);
        }

    }
    protected void btn_Restore_Click(object sender, EventArgs e)
    {
        if (hdnSelectRow.Value != string.Empty && hdnSelectRow.Value != null)
        {
            // Each id is converted with Convert.ToInt32, so a non-numeric entry throws.
            string[] strSelectLId = objLeave.commaStringToArray(hdnSelectRow.Value);
            for (int i = 0; i < strSelectLId.Length; i++)
            {
                int RestoreOtherMstRefDataCount;
                RestoreOtherMstRefDataCount = objEntrance.CheckRestoreEntrance(Convert.ToInt32(strSelectLId[i]));
                // One referenced id cancels the whole batch and clears the selection. For example,
                // with "4,7,9" where 7 has references, the loop stops at 7 and none of the three
                // is restored.
                if (RestoreOtherMstRefDataCount > 0)
                {
                    Message(rm.GetString("Message_Cannot_Restore", ci));
                    hdnSelectRow.Value = "";
                    return;
                }
            }

            // Reached only when every id passed the check; the original string is sent once, with
            // mode "Restore".
            objEntrance.deleteEntrances("Restore", hdnSelectRow.Value, EmployeeID);
            MessageWithRedirect(rm.GetString("Alert_Entrancerestoredsuccessfully", ci), "TA_UI_Master_Entrance.aspx");
        }
        else
        {
            strScript = "";
            strScript += "<script language='javascript'>";
            strScript += "alert('" + rm.GetString("DeletionRecordAlert", ci) + "')";
            strScript += "</script>";
            Page.RegisterStartupScript("DelAlert1", strScript);
        }
    }
    protected void btn_PermanentDelete_Click(object sender, EventArgs e)
    {
        if (hdnSelectRow.Value != string.Empty && hdnSelectRow.Value != null)
        {
            string[] strSelectLId = objLeave.commaStringToArray(hdnSelectRow.Value);
            for (int i = 0; i < strSelectLId.Length; i++)
            {
                // Same all-or-nothing check as restore: any positive reference count blocks the
                // whole permanent delete.
                if (objEntrance.CheckEntrance_Delete(Convert.ToInt32(strSelectLId[i])) > 0)
                {
                    Message(rm.GetString("Masters_Entrance_Cannot_Delete", ci));
                    hdnSelectRow.Value = "";
                    return;
                }
            }

            objEntrance.deleteEntrances("PermanentDelete", hdnSelectRow.Value, EmployeeID);
            MessageWithRedirect(rm.GetString("Alert_Entrancedeletedsuccessfully", ci), "TA_UI_Master_Entrance.aspx");
        }
        else
        {
            strScript = "";
            strScript += "<script language='javascript'>";
            strScript += "alert('" + rm.GetString("DeletionRecordAlert", ci) + "')";
            strScript += "</script>";
            Page.RegisterStartupScript("DelAlert1", strScript);
        }
    }
    private string CheckDelete()
    {
        string msg = string.Empty;
        return msg;
    }
    private void LoadStrings(CultureInfo ci)
    {
        lbl_EntranceMaster.Text = rm.GetString("Masters_Entrance_EntranceMaster", ci);
        btn_add.Text = "&nbsp;&nbsp;" + rm.GetString("btn_Add", ci);
        btn_Delete.Text = rm.GetString("btn_Delete", ci);
        btn_Restore.Text = rm.GetString("btn_Restore", ci);
        btn_PermanentDelete.Text = "&nbsp;&nbsp;" + rm.GetString("btn_Delete", ci);
        // Captions are set by column position, so these indexes must follow the grid's column
        // order.
        grv_Entrance.Columns[2].Caption = rm.GetString("EntranceMaster_Entrance_Name", ci);
        grv_Entrance.Columns[3].Caption = rm.GetString("EntranceMaster_Entrance_Desc", ci);
        lblDataview.Text = rm.GetString("lblDataView", ci);
    }
    private void UserRights()
    {
        // An empty privilege name returns the group's full row; each privilege column counts as
        // granted only when it is non-null and equal to 1.
        ds_Checkuser = objCheckUser.checkRights(15, Convert.ToInt32(Session["userGroup_Id"]), "");
        if (ds_Checkuser.Tables[0].Rows.Count > 0)
        {
            if (ds_Checkuser.Tables[0].Rows[0]["addPrv"] != System.DBNull.Value && Convert.ToInt32(ds_Checkuser.Tables[0].Rows[0]["addPrv"]) == 1)
            {
                btn_add.Visible = true;
            }
            else
            {
                btn_add.Visible = false;
            }
            if (ds_Checkuser.Tables[0].Rows[0]["deletePrv"] != System.DBNull.Value && Convert.ToInt32(ds_Checkuser.Tables[0].Rows[0]["deletePrv"]) == 1)
            {
                // With delete rights only PermanentDelete shows, together with the select column 0
                // and the delete column 6; Page_Load may still hide the button for groups other
                // than SuperAdmin.
                btn_Delete.Visible = false;
                btn_PermanentDelete.Visible = true;
                btn_Restore.Visible = false;
                grv_Entrance.Columns[0].Visible = true;//Temp Permentdelete
                grv_Entrance.Columns[6].Visible = true;//Perment delete
            }
            else
            {
                btn_Delete.Visible = false;
                btn_PermanentDelete.Visible = false;
                btn_Restore.Visible = false;
                grv_Entrance.Columns[0].Visible = false;//Temp Permentdelete
                grv_Entrance.Columns[6].Visible = false;//Perment delete
            }
            if (ds_Checkuser.Tables[0].Rows[0]["modifyPrv"] != System.DBNull.Value && Convert.ToInt32(ds_Checkuser.Tables[0].Rows[0]["modifyPrv"]) == 1)
            {
                grv_Entrance.Columns[5].Visible = true;//Edit
            }
            else
            {
                grv_Entrance.Columns[5].Visible = false;//Edit
            }
            if (ds_Checkuser.Tables[0].Rows[0]["viewPrv"] != System.DBNull.Value && Convert.ToInt32(ds_Checkuser.Tables[0].Rows[0]["viewPrv"]) == 1)
            {
                grv_Entrance.Columns[4].Visible = true;//View
            }
            else
            {
                grv_Entrance.Columns[4].Visible = false;//View
            }
        }
        else
        {
            // A group with no rights row for page 15 cannot stay on the page.
            Response.Redirect("MasterLandingPage.aspx");
        }
    }
    protected void grv_Entrance_HtmlRowCreated(object sender, DevExpress.Web.ASPxGridViewTableRowEventArgs e)
    {
        // Header, filter and footer rows are skipped.
        if (e.RowType == GridViewRowType.Data)
        {
            // Rebuilt here from session so the row text uses the current language even when this
            // event runs apart from Page_Load.
            source_Language = Convert.ToString(Session["Session_ActiveLanguage"]);
            rm = new ResourceManager(source_Language, Assembly.Load("App_GlobalResources"));
            ci = System.Threading.Thread.CurrentThread.CurrentCulture;

            Label lblIsDeleted = (grv_Entrance.FindRowCellTemplateControl(e.VisibleIndex, null, "lblIsDeleted")) as Label;
            HtmlInputCheckBox chkBox = (HtmlInputCheckBox)grv_Entrance.FindRowCellTemplateControl(e.VisibleIndex, null, "chkSelect");
            LinkButton delBtn = (LinkButton)grv_Entrance.FindRowCellTemplateControl(e.VisibleIndex, null, "btnDelete");
            // The row's delete link follows its checkbox: a disabled checkbox disables the link
            // and clears its client click handler.
            if (chkBox != null)
            {
                if (!chkBox.Disabled)
                {
                    delBtn.Enabled = true;
                }
                else
                {
                    delBtn.Enabled = false;
                    delBtn.OnClientClick = null;
                }
            }
            
            if (lblIsDeleted != null)
            {
                // Only the exact texts "True" and "False" are replaced with localized text; other
                // values stay as bound.
                if (lblIsDeleted.Text == "True")
                {
                    lblIsDeleted.Text = rm.GetString("Grid_True", ci);
                    #region To Get AutoID
                    // An id is appended only when it is not already listed, because the event can
                    // fire more than once for the same row. For example, "3,8" stays "3,8" for id
                    // 8 and becomes "3,8,5" for id 5.
                    if (hdnDeletedData.Value == string.Empty)
                    {
                        hdnDeletedData.Value = Convert.ToString(e.GetValue("Entrance_Id"));
                    }
                    else if (Array.IndexOf(hdnDeletedData.Value.Split(','), Convert.ToString(e.GetValue("Entrance_Id"))) < 0)
                    {
                        hdnDeletedData.Value = hdnDeletedData.Value + "," + Convert.ToString(e.GetValue("Entrance_Id"));
                    }
                    #endregion
                }
                else if (lblIsDeleted.Text == "False")
                {
                    lblIsDeleted.Text = rm.GetString("Grid_False", ci);
                }
            }
        }
    }
    /// <summary>
    /// Edit Button
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void EditLinkButton_Click(object sender, EventArgs e)
    {
        LinkButton editBtn = sender as LinkButton;
        // The entrance id is read from the link's CommandName.
        int Entrance_Id = Convert.ToInt32(editBtn.CommandName);
        Response.Redirect("TA_UI_Master_EntranceModify.aspx?Entrance_Id=" + Entrance_Id);
    }
    /// <summary>
    /// Permanent Delete
    /// </summary>
    protected void btn_delete_Click_1(object sender, EventArgs e)
    {
        LinkButton delBtn = sender as LinkButton;
        int Entrance_Id = Convert.ToInt32(delBtn.CommandName);
        int DeleteOtherMstRefDataCount = 0;
        // This single-row path ignores hdnSelectRow. A positive reference count shows a message
        // and deletes nothing.
        DeleteOtherMstRefDataCount = objEntrance.CheckEntrance_Delete(Entrance_Id);
        if (DeleteOtherMstRefDataCount > 0)
        {
            Message(rm.GetString("Masters_Entrance_Cannot_Delete", ci));
        }
        else
        {
            objEntrance.deleteEntrances("PermanentDelete", (Convert.ToString(Entrance_Id)), EmployeeID);
            MessageWithRedirect(rm.GetString("Alert_Entrancedeletedsuccessfully", ci), "TA_UI_Master_Entrance.aspx");
        }
    }
}
