/*
 * Serves level data as XML: on a first, non-postback request it reads the level number from the
 * query string, loads matching rows through cls_master_levels, and, if any exist, replaces the
 * page output with the DataSet's XML.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;

public partial class Masters_getLevel : Base.BasePage
{
    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);

        if (IsPostBack == false)
        {
            // A missing level parameter converts to 0, while non-numeric text or values outside
            // the Int16 range throw.
            int level = Convert.ToInt16(Request.QueryString["level"]);
            setLevel1(level);
        }
    }
    protected void setLevel1(int level)
    {
        cls_master_levels obj = new cls_master_levels();

        DataSet ds = obj.getLevel(level);
        // With no rows, nothing is written here and the page renders its normal markup instead.
        if (ds.Tables[0].Rows.Count > 0)
        {
            Response.Clear();
            Response.ContentType = "text/xml";
            Response.Write(ds.GetXml());
            Response.End();
            ds.Dispose();
        }


    }
}
