/*
 * Answers a background request with the bare text "Success" or "Fail", depending on whether a
 * swipe card value is already in use. Page_Load copies three query-string values into fields. It
 * runs the duplicate check only for an "Add" or "Modify" type, then ends the response.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
public partial class Masters_AjaxEmpSwipeCardValid : Base.BasePage
{
    EmployeeEventData objEmployee = new EmployeeEventData();
    
    string gstrAutoId;
    string gstrSwipeCard;
    string gstrType;
    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);
        if (Request.QueryString["EmpSwipeCard"] != null && Request.QueryString["EmpSwipeCard"] != "")
        {
            gstrSwipeCard = Convert.ToString(Request.QueryString["EmpSwipeCard"]);
        }
        if(Request.QueryString["inType"] != null && Request.QueryString["inType"] != "")
        {
            gstrType = Convert.ToString(Request.QueryString["inType"]);
        }

        if (Request.QueryString["AutoID"] != null && Request.QueryString["AutoID"] != "")
        {
            gstrAutoId = Convert.ToString(Request.QueryString["AutoID"]);
        }

        // The count starts at zero, so a missing inType, or any value other than "Add" or
        // "Modify", skips the check and sends "Success".
        int count = 0;
        if (gstrType == "Add")
        {
            count = objEmployee.CheckDuplicateEmployeeSwipeCardAddupdate(gstrSwipeCard,gstrAutoId,gstrType);
        }
        else if (gstrType == "Modify")
        {
            count = objEmployee.CheckDuplicateEmployeeSwipeCardAddupdate(gstrSwipeCard,gstrAutoId,gstrType);
        }
        // A zero count means no clash was found, for example a new card number on "Add".
        if (count == 0)
        {
            Response.Clear();
            Response.Write("Success");
            // Response.End stops the page here, so the caller receives only the single word and no
            // page markup.
            Response.End();
        }
        else
        {
            Response.Clear();
            Response.Write("Fail");
            Response.End();
        }
    }
}
