using System;
using System.Data;
using System.Web;
using System.Web.UI;

namespace Base
{
    /// <summary>
    /// Base of the site's pages: sends a request without a signed-in session back to the sign-in page,
    /// checks the page rights of the signed-in group and shows messages to the user.
    /// </summary>
    public class BasePage : System.Web.UI.Page
    {
        /// <summary>
        /// Wired by AutoEventWireup (the pages override it and call it first), so it runs once a request.
        /// </summary>
        protected virtual void Page_Load(object sender, EventArgs e)
        {
            if (Session["userGroup_Id"] == null)
            {
                Response.Redirect("~/Index.aspx", true);
            }
        }

        /// <summary>Shows the message in an alert box.</summary>
        public void Message(string msg)
        {
            RegisterAlert("alert('" + HttpUtility.JavaScriptStringEncode(msg) + "');");
        }

        /// <summary>Shows the message, then opens the url in place of this page.</summary>
        public void MessageWithRedirect(string msg, string url)
        {
            RegisterAlert("alert('" + HttpUtility.JavaScriptStringEncode(msg) + "');location.replace('" + HttpUtility.JavaScriptStringEncode(url) + "');");
        }

        /// <summary>Shows the message, then closes this (pop-up) window.</summary>
        public void MessagewithClose(string msg)
        {
            RegisterAlert("alert('" + HttpUtility.JavaScriptStringEncode(msg) + "');window.close();");
        }

        /// <summary>
        /// Sends a user whose group has no right on the page to the masters' landing page.
        /// </summary>
        public void CheckPages(int pageId)
        {
            DataSet ds = new Cls_CheckUser().checkRights(pageId, Convert.ToInt32(Session["userGroup_Id"]), string.Empty);
            if (ds.Tables[0].Rows.Count == 0)
            {
                Response.Redirect("~/Masters/MasterLandingPage.aspx", true);
            }
        }

        /// <summary>
        /// Renders the page's markup, unless the page wrote a file or data of another content type in its place and
        /// ended the response: Mono's Response.End does not always stop the page, and the markup would follow.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if (Response.ContentType == "text/html")
                base.Render(writer);
        }

        private void RegisterAlert(string script)
        {
            // Mono's ScriptManager registers nothing on a page that has none, so such a page registers its own.
            if (ScriptManager.GetCurrent(this) != null)
                ScriptManager.RegisterStartupScript(this, GetType(), "alertBox" + script.GetHashCode(), script, true);
            else
                ClientScript.RegisterStartupScript(GetType(), "alertBox" + script.GetHashCode(), script, true);
        }
    }
}
