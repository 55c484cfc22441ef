/*
 * Stores a chosen value in session, slot picked by a numeric type code from the query string. Type
 * 1 also clears the other two slots and answers with the reporting-person data as XML. Nothing
 * happens on postback, or when either value is missing, empty or "Select".
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Masters_AuthorityRemote : Base.BasePage
{
    EmployeeEventData objEmployee = new EmployeeEventData();

    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);


        if (!IsPostBack)
        {
            if (Request.QueryString["ID"] != null && Request.QueryString["ID"] != "" &&
                Request.QueryString["emp"] != null && Request.QueryString["emp"] != "" &&
                Request.QueryString["ID"] != "Select" && Request.QueryString["emp"] != "Select")
            {
                // Both values must be numeric here, because Convert.ToInt32 throws on any other
                // text.
                int TitleID = Convert.ToInt32(Request.QueryString["ID"]);
                int Type = Convert.ToInt32(Request.QueryString["emp"]);
                if (Type == 1)
                {
                    Session["Designation"] = TitleID;
                    // A new designation clears the Reporting and LeaveSanc choices, so they must
                    // be chosen again after it.
                    Session["Reporting"] = null;
                    Session["LeaveSanc"] = null;
                    getData(TitleID);
                }
                // Types 2 and 3 only store their ID and write nothing, so the page renders as
                // usual.
                if (Type == 2)
                {
                    Session["Reporting"] = TitleID;
                }
                if (Type == 3)
                {
                    Session["LeaveSanc"] = TitleID;
                }
            }
        }
    }

    private void getData(int TitleID)
    {
        // *************Filling the dataset*************//
        DataSet ds = objEmployee.SelectReportingPerson(TitleID);

        // With no rows, nothing is written and the normal page output goes back instead of XML.
        if (ds.Tables[0].Rows.Count > 0)
        {
            Response.Clear();
            // The dataset is sent as XML so the client can read the rows from the response.
            Response.ContentType = "text/xml";
            Response.Write(ds.GetXml());
            Response.End();
            ds.Dispose();
        }
    }

}
