using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Web;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// Helpers shared by the pages: the menu, date conversion and the site's settings.
/// </summary>
public class cls_Common
{
    private Database DBCon = DatabaseFactory.CreateDatabase("DBConnection");

    /// <summary>
    /// Loads the pages of the menu group that the signed-in group may view, for the site's menu, and
    /// keeps the page opened as the current one.
    /// </summary>
    public void menu(string menuGroup, string pageId)
    {
        HttpContext context = HttpContext.Current;
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_SelectMenu", Convert.ToInt32(context.Session["userGroup_Id"]), menuGroup);
        context.Session["MenuData"] = DBCon.ExecuteDataSet(cmd);
        context.Session["MenuPageId"] = pageId;
    }

    /// <summary>
    /// Converts a date typed in the user's format (e.g. dd/MM/yyyy) into the database's yyyy-MM-dd.
    /// </summary>
    public string DateConvertion(string format, string date)
    {
        return DateTime.ParseExact(date.Trim(), format, CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
    }

    /// <summary>
    /// 1 when the installed licence grants the page, else 0 (a licence check: no licence is shipped).
    /// </summary>
    public int CheckPageExistsInLicense(int pageId)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_CheckPageExistsInLicense", pageId);
        return Convert.ToInt32(DBCon.ExecuteDataSet(cmd).Tables[0].Rows[0][0]) > 0 ? 1 : 0;
    }

    /// <summary>The time now in a zone this many hours and minutes ahead of UTC.</summary>
    public DateTime TimezoneGetDateTime(int hoursToBeAdded, int minToBeAdded)
    {
        return DateTime.UtcNow.AddHours(hoursToBeAdded).AddMinutes(minToBeAdded);
    }

    /// <summary>MandatoryChecking: 0 when the pages marked mandatory need not be set up first.</summary>
    public DataSet GetCheckMandatory()
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_GetCheckMandatory");
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>The active attendance year: its id, dates and start and end month and year.</summary>
    public DataSet GetYearsetting()
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_GetYearSetting");
        return DBCon.ExecuteDataSet(cmd);
    }

    /// <summary>The current news of the place (e.g. LeftNewsEvent): NewsEventTitle, NewsEventDescription.</summary>
    public DataSet getNewsBanner(string newsEventType)
    {
        DbCommand cmd = DBCon.GetStoredProcCommand("Proc_TA_GetNewsBanner", newsEventType);
        return DBCon.ExecuteDataSet(cmd);
    }
}
