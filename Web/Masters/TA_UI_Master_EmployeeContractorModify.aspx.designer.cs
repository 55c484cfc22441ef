public partial class Masters_TA_UI_Master_EmployeeContractorModify
{
    protected global::System.Web.UI.WebControls.SiteMapPath site;
    protected global::System.Web.UI.WebControls.Label lbl_HeaderContractor;
    protected global::System.Web.UI.WebControls.HiddenField hdnContractorMasterId;
    protected global::System.Web.UI.WebControls.Label lbl_ContractorID;
    protected global::System.Web.UI.WebControls.TextBox txt_ContractorID;
    protected global::System.Web.UI.WebControls.Label lbl_ContractorName;
    protected global::System.Web.UI.WebControls.TextBox txt_ContractorName;
    protected global::System.Web.UI.WebControls.Label lbl_EmailID;
    protected global::System.Web.UI.WebControls.TextBox txt_EmailID;
    protected global::System.Web.UI.WebControls.Label lbl_Mobileno;
    protected global::System.Web.UI.WebControls.TextBox txt_Mobileno;
    protected global::System.Web.UI.WebControls.Label lbl_ContactorAddress;
    protected global::System.Web.UI.WebControls.TextBox txt_ContactorAddress;
    protected global::System.Web.UI.WebControls.TextBox txt_Street1;
    protected global::System.Web.UI.WebControls.TextBox txt_Street2;
    protected global::System.Web.UI.WebControls.TextBox txt_District;
    protected global::System.Web.UI.WebControls.DropDownList ddl_Country;
    protected global::System.Web.UI.WebControls.DropDownList ddl_State;
    protected global::System.Web.UI.WebControls.DropDownList ddl_City;
    protected global::System.Web.UI.WebControls.TextBox txt_Pincode;
    protected global::System.Web.UI.WebControls.TextBox txt_GSTNumber;
    protected global::System.Web.UI.WebControls.TextBox txt_UserName;
    protected global::System.Web.UI.WebControls.TextBox txt_Password;
    protected global::System.Web.UI.WebControls.DropDownList ddl_UserGroup;
    protected global::System.Web.UI.WebControls.Label lbl_IndicatesMandatoryFields;
    protected global::System.Web.UI.WebControls.LinkButton btn_add;
    protected global::System.Web.UI.WebControls.LinkButton btn_Cancel;
}
