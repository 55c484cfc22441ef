/*
 * Shows the user groups of an SMS template as a check box list inside a dialog and hands the
 * chosen groups back to the parent page. The first request binds the list from a DataSet kept in
 * Session["ExistingTemplate"], and queries by the TemplateId query value only when the session
 * holds none. On OK, getSelectedGroup builds semicolon lists of the chosen ids and names, writes
 * the ticked state back into that same DataSet and stores the names in Session["strUsergrpName"].
 * btn_Ok_Click then writes a script that copies both lists into the parent window's fields and
 * hides the dialog.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Globalization;
using System.Threading;
using System.Resources;
using System.Reflection;

public partial class Masters_SMSReceivers : Base.BasePage
{
    userRightsEventData objUserRights = new userRightsEventData();
    SMSNotification objSMS = new SMSNotification();
     #region SetToResourceFile
    /// <summary>
    /// Built on each request from the session's active language and used by LoadStrings for every
    /// caption.
    /// </summary>
    System.Resources.ResourceManager rm;
     System.Globalization.CultureInfo ci;
        string source_Language;
        bool chkchecked;
     #endregion
    string strScript = string.Empty;

    /// <summary>
    /// Captions are reloaded on every request, postbacks included, but the list is bound only on
    /// the first request. After that the check boxes keep their ticks through view state, and
    /// rebinding here would replace the items and drop them.
    /// </summary>
    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);
        source_Language = Convert.ToString(Session["Session_ActiveLanguage"]);
        // The session language string serves as the resource base name looked up in the
        // App_GlobalResources assembly.
        rm = new System.Resources.ResourceManager(source_Language, Assembly.Load("App_GlobalResources"));
        ci = Thread.CurrentThread.CurrentCulture;
        LoadStrings(ci);
        if (!IsPostBack)
        {
            BindUserGroup();
            
        }

    }
   
    private void LoadStrings(System.Globalization.CultureInfo ci)
    {
        lblUsergroup.Text = rm.GetString("AddGroups_GroupName", ci)+" :";
        btn_Ok.Text = "&nbsp;&nbsp;" + rm.GetString("btn_Ok", ci);
        cbAll.Text = rm.GetString("cbAll", ci);
    }

    private void BindUserGroup()
    {
        DataSet dsTemp = new DataSet();
        // Convert.ToString gives "" for a missing session value and the type name for a stored
        // DataSet, so the query runs only when no DataSet has been kept yet.
        if (Convert.ToString(Session["ExistingTemplate"]) == "")
        {
            // A missing TemplateId converts to 0.
            dsTemp = objSMS.selectUserGroupForSMS(Convert.ToInt32(Request.QueryString["TemplateId"]));
        }
        else
        {
            dsTemp = (DataSet)Session["ExistingTemplate"];
        }
        if (dsTemp.Tables.Count > 0 && dsTemp.Tables[0].Rows.Count > 0)
        {
            chklstuserGroup.DataSource = dsTemp;
            chklstuserGroup.DataValueField = "groupId";
            chklstuserGroup.DataTextField = "groupName";
            chklstuserGroup.DataBind();

            for (int i = 0; i < dsTemp.Tables[0].Rows.Count; i++)
            {
                // FindByValue returns null for an id that was not bound, and that row is skipped.
                // Rows whose status column reads "1" are ticked.
                ListItem controlCheck = chklstuserGroup.Items.FindByValue(Convert.ToString(dsTemp.Tables[0].Rows[i]["groupId"]));
                if (controlCheck != null)
                {
                    if (Convert.ToString(dsTemp.Tables[0].Rows[i]["status"]) == "1")
                    {
                        controlCheck.Selected = true;
                    }
                }
            }
        }
        // The DataSet is stored even when it has no rows, so later requests in the session reuse
        // it instead of querying again.
        Session["ExistingTemplate"] = dsTemp;
    }

    /// <summary>
    /// Ticks groups from receiver rows (UsergroupId and Status columns). When that set has no rows,
    /// it uses the semicolon id list that btn_Ok_Click saved in Session["hdnfldUsergroup"].
    /// </summary>
    private void ToCheckExistingUsergroup(int TemplateID)
    {
        DataSet dsTemp = new DataSet();
        if (Convert.ToString(Session["ExistingTemplate"]) == "")
        {
            dsTemp = objSMS.SelectReceiversDetails(TemplateID);
        }
        else
        {
            dsTemp = (DataSet)Session["ExistingTemplate"];
        }
        if (dsTemp != null)
        {
            if (dsTemp.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < dsTemp.Tables[0].Rows.Count; i++)
                {
                    ListItem controlCheck = chklstuserGroup.Items.FindByValue(Convert.ToString(dsTemp.Tables[0].Rows[i]["UsergroupId"]));
                    if (controlCheck != null)
                    {
                        if (Convert.ToString(dsTemp.Tables[0].Rows[i]["Status"]) == "1")
                        {
                            controlCheck.Selected = true;
                        }
                    }
                }
                // Compares the row count, not the ticked count, with the item count: 5 rows
                // against 5 groups ticks cbAll even if some rows have Status 0.
                if (dsTemp.Tables[0].Rows.Count == chklstuserGroup.Items.Count)
                {
                    cbAll.Checked = true;
                }
                Session["ExistingTemplate"] = dsTemp;
            }
            else if (Convert.ToString(Session["hdnfldUsergroup"]) != string.Empty)
            {
                string selectedGroups = Convert.ToString(Session["hdnfldUsergroup"]);
                // Example: "3;7" gives ids 3 and 7, and each is compared with every item value.
                string[] groupIds = selectedGroups.Split(';');
                int iCnt = 0;
                for (iCnt = 0; iCnt < groupIds.Length; iCnt++)
                {
                    if (chklstuserGroup != null && chklstuserGroup.Items.Count > 0)
                    {
                        for (int i = 0; i < chklstuserGroup.Items.Count; i++)
                        {
                            if (chklstuserGroup.Items[i].Value == groupIds[iCnt])
                            {
                                chklstuserGroup.Items[i].Selected = true;
                            }
                        }
                    }
                }
            }
        }
    }
    protected void btn_Ok_Click(object sender, EventArgs e)
    {

        string tempUsergroup = "";
        // This call must come before the script is built, because it refreshes
        // Session["strUsergrpName"], which the second assignment reads.
        tempUsergroup = getSelectedGroup();
        Session["hdnfldUsergroup"] = tempUsergroup;
        string script = "<script language=\"javascript\">";       
            // JavaScriptStringEncode escapes quotes and backslashes, so the ids and names stay
            // inside the single-quoted literals.
            script += "{window.top.parent.document.getElementById('ctl00_BodyContentPH_hdnFilters').value='" + HttpUtility.JavaScriptStringEncode(tempUsergroup) + "';}";
            script += "{window.top.parent.document.getElementById('ctl00_BodyContentPH_txtReceivers').value='" + HttpUtility.JavaScriptStringEncode(Convert.ToString(Session["strUsergrpName"])) + "';}";

        // Closes the dialog through jQuery in the parent window.
        script += "parent.$('#divReceivers').modal('hide');";
        script += "</script>";
        Response.Write(script);

    }

    /// <summary>
    /// Walks the items once. Ticked items are appended to the id and name lists, and the matching
    /// DataSet row (first column equal to the item value) gets its third column set to 1 if ticked
    /// or 0 if not. Example: items 3 "Admins" ticked, 5 unticked and 7 "Staff" ticked give "3;7"
    /// and "Admins;Staff", and row 5 gets 0.
    /// </summary>
    public string getSelectedGroup()
    {
        string group = "";
        string groupName = "";
        DataSet dsTemp = new DataSet();

        // With no stored DataSet, dsTemp stays a DataSet with no tables, so the row updates below
        // are skipped.
        if (Convert.ToString(Session["ExistingTemplate"]) != "")
        {
            dsTemp = (DataSet)Session["ExistingTemplate"];
        }
        if (chklstuserGroup != null && chklstuserGroup.Items.Count > 0)
        {
            for (int i = 0; i < chklstuserGroup.Items.Count; i++)
            {
                if (chklstuserGroup.Items[i].Selected == true)
                {
                    if (group == string.Empty)
                    {
                        group = chklstuserGroup.Items[i].Value;
                        groupName = Convert.ToString(chklstuserGroup.Items[i].Text);
                    }
                    else
                    {
                        group = group + ";" + chklstuserGroup.Items[i].Value;
                        groupName = groupName + ";" + Convert.ToString(chklstuserGroup.Items[i].Text);
                    }
                    if (dsTemp.Tables.Count > 0 && dsTemp.Tables[0].Rows.Count > 0)
                    {
                        for (int row = 0; row < dsTemp.Tables[0].Rows.Count; row++)
                        {
                            if (chklstuserGroup.Items[i].Value == Convert.ToString(dsTemp.Tables[0].Rows[row][0]))
                            {
                                dsTemp.Tables[0].Rows[row][2] = 1;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    if (dsTemp.Tables.Count > 0 && dsTemp.Tables[0].Rows.Count > 0)
                    {
                        for (int row = 0; row < dsTemp.Tables[0].Rows.Count; row++)
                        {
                            if (chklstuserGroup.Items[i].Value == Convert.ToString(dsTemp.Tables[0].Rows[row][0]))
                            {
                                dsTemp.Tables[0].Rows[row][2] = 0;
                                break;
                            }
                        }
                    }
                }
            }
        }

        if (dsTemp.Tables.Count > 0)
        {
            // AcceptChanges commits the edited flags, so the stored DataSet holds them as
            // unchanged rows.
            dsTemp.Tables[0].AcceptChanges();
        }
        Session["ExistingTemplate"] = dsTemp;
        Session["strUsergrpName"] = groupName;
        return group;
    }
}
