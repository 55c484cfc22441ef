/*
 * Returns an HTML fragment holding one row of a time-range table: From, To and Rounded As text
 * boxes and a Delete button. Every element id gets the numeric controlID as a suffix, so rows
 * added on the client stay distinct. Page_Load loads the resource set named by the session's
 * active language and uses the thread's current culture. GenerateControls then puts localized
 * alert texts into the rows as arguments to the client functions RoundoffValidation and
 * removeRowOT. Output is written only when a controlID is supplied; otherwise the page renders
 * normally.
 */
using System;
using System.Text;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Masters_ConfigurationControlsCreation : Base.BasePage
{

    private int PolicyID;
    private string Policy;
    /// <summary>
    /// Comes from the query string. It is used both as the id suffix and as the row number given to
    /// the client scripts.
    /// </summary>
    private int controlID;
    /// <summary>
    /// Both are set in Page_Load before GenerateControls runs, because every alert and button text
    /// is read through them.
    /// </summary>
    private System.Resources.ResourceManager rm; private System.Globalization.CultureInfo ci;


    protected override void Page_Load(object sender, EventArgs e)
    {
        GC.Collect();
        base.Page_Load(sender, e);


        // A missing session language throws here, because ToString is called on the session value
        // directly.
        string strDefaultCulture = Session["Session_ActiveLanguage"].ToString();

        // The session language string serves as the resource base name inside the
        // App_GlobalResources assembly.
        rm = new System.Resources.ResourceManager(strDefaultCulture, System.Reflection.Assembly.Load("App_GlobalResources"));
        // The culture used for lookups is the current thread's, not one derived from the session
        // language.
        ci = System.Threading.Thread.CurrentThread.CurrentCulture;



        if (Request.QueryString["controlID"] != null && Request.QueryString["controlID"] != "")
        {
            // A non-numeric controlID throws before any output is written.
            controlID = Convert.ToInt32(Request.QueryString["controlID"]);


            GenerateControls();
        }
    }

    private void GenerateControls()
    {
        // Clearing the buffer first ensures the reply holds only the fragment.
        Response.Clear();
        string strVal = "";
        strVal += "<table id='tbl_LeavePolicy' width='100%'>";
        strVal += "<tr class='pull-left-button'>";
        // The From box passes its row number and thirteen localized messages to
        // RoundoffValidation. The messages are positional, so their order must match the script's
        // parameters. MaxLength 5 fits an hh:mm value such as 08:30.
        strVal += "<td class='td pull-left-button'>" +
               "<input type='text' name='txt_From" + controlID + "'" +
               "  ID='txt_From" + controlID + "'" +
               " Class='textbox_short' onpaste='return false' ondrop='return false' oncut='return false' EnableViewState='true' runat='server' MaxLength='5'" +
                " onblur=\""+"javascript:return RoundoffValidation(this,"+controlID+",'"+rm.GetString("Alert_EnterStartTimeTheRangeis", ci)+"','"+rm.GetString("Alert_EntervalidStartTime", ci)+"','"+rm.GetString("Alert_GivenStartTimeshouldbegreaterthanoneminuteofpreviousEndTimePleaseverify", ci)+"','"+rm.GetString("Alert_GivenStartTimeshouldbelesserthancurrentEndTimePleaseverify", ci)+"','"+rm.GetString("Alert_EnterEndTimewhichshouldbegreaterthanStartTime", ci)+"','"+rm.GetString("Alert_EntervalidEndTimehhmm", ci)+"','"+rm.GetString("Alert_EnterEndTimewhichshouldbegreaterthanStartTimeandmaximumof", ci)+"','"+rm.GetString("Alert_EndTimeshouldbegreaterthanStartTime", ci)+"','"+rm.GetString("Alert_GivenEndTimeshouldbelesserthanoneminuteofnextStartTimePleaseverify", ci)+"','"+rm.GetString("Alert_GivenEndTimeshouldbegreaterthancurrentStartTimePleaseverify", ci)+"','"+rm.GetString("Alert_EnterRoundedAsTheRangeis", ci)+"','"+rm.GetString("Alert_EntervalidRoundedAs", ci)+"','"+rm.GetString("Alert_EnterRoundedAsTheRangeis", ci)+"');" +
               "\"/>" +"</td>";
        // The To box passes exactly the same argument list; the script can tell the boxes apart
        // only by the element passed as this.
        strVal += "<td class='td pull-left-button'>" +
         "<input type='text' name='txt_To" + controlID + "'" +
         "  ID='txt_To" + controlID + "'" +
         " Class='textbox_short' onpaste='return false' ondrop='return false' oncut='return false' EnableViewState='true' runat='server' MaxLength='5'" +
         " onblur=\""+"javascript:return RoundoffValidation(this,"+controlID+",'"+rm.GetString("Alert_EnterStartTimeTheRangeis", ci)+"','"+rm.GetString("Alert_EntervalidStartTime", ci)+"','"+rm.GetString("Alert_GivenStartTimeshouldbegreaterthanoneminuteofpreviousEndTimePleaseverify", ci)+"','"+rm.GetString("Alert_GivenStartTimeshouldbelesserthancurrentEndTimePleaseverify", ci)+"','"+rm.GetString("Alert_EnterEndTimewhichshouldbegreaterthanStartTime", ci)+"','"+rm.GetString("Alert_EntervalidEndTimehhmm", ci)+"','"+rm.GetString("Alert_EnterEndTimewhichshouldbegreaterthanStartTimeandmaximumof", ci)+"','"+rm.GetString("Alert_EndTimeshouldbegreaterthanStartTime", ci)+"','"+rm.GetString("Alert_GivenEndTimeshouldbelesserthanoneminuteofnextStartTimePleaseverify", ci)+"','"+rm.GetString("Alert_GivenEndTimeshouldbegreaterthancurrentStartTimePleaseverify", ci)+"','"+rm.GetString("Alert_EnterRoundedAsTheRangeis", ci)+"','"+rm.GetString("Alert_EntervalidRoundedAs", ci)+"','"+rm.GetString("Alert_EnterRoundedAsTheRangeis", ci)+"');" +
         "\"/>" + "</td>";
        // The Rounded As box has no blur handler of its own.
        strVal += "<td class='td pull-left-button'>" +
         "<input type='text' name='txt_RoundedAs" + controlID + "'" +
         "  ID='txt_RoundedAs" + controlID + "'" +
         " Class='textbox_short' onpaste='return false' ondrop='return false' oncut='return false' EnableViewState='true' runat='server' MaxLength='5'" +
         "/>" + "</td>";
        // The Delete button passes the row number, the button and the message about deleting rows
        // one by one from the last.
        strVal += "<td class='td pull-left-button'>" + "<input Class=\"but\" id=\"Del_Button" + controlID + "\" " + "type=\"button\" value=\"" + rm.GetString("btn_Delete", ci) + "\" runat=\"server\" OnClick=\"javascript:return removeRowOT("+controlID+",this,'"+rm.GetString("Alert_Deleteonebyonefromlastdata", ci)+"');\"/>" + "</td></tr>";
 
        strVal += "</table >";

        Response.Write(strVal);
        // Ending the response stops the page's own markup from following the fragment.
        Response.End();
    }
}
