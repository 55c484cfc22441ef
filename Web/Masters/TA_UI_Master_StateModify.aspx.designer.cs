public partial class Masters_TA_UI_Master_StateModify
{
    protected global::System.Web.UI.WebControls.SiteMapPath site;
    protected global::System.Web.UI.WebControls.Label lbl_HeaderState;
    protected global::System.Web.UI.WebControls.Label lbl_CountryName;
    protected global::System.Web.UI.WebControls.DropDownList ddl_Country;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    protected global::System.Web.UI.WebControls.Label lbl_StateName;
    protected global::System.Web.UI.WebControls.TextBox txt_StateName;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
    protected global::System.Web.UI.WebControls.Label lbl_IndicatesMandatoryFields;
    protected global::System.Web.UI.WebControls.LinkButton btn_save;
    protected global::System.Web.UI.WebControls.LinkButton btn_Cancel;
}
