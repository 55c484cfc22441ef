public partial class Masters_TA_UI_Master_GradeModify
{
    protected global::System.Web.UI.WebControls.SiteMapPath site;
    protected global::System.Web.UI.WebControls.Label lbl_HeaderGrade;
    protected global::System.Web.UI.WebControls.Label lbl_GradeName;
    protected global::System.Web.UI.WebControls.TextBox txt_GradeName;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
    protected global::System.Web.UI.WebControls.Label lbl_GradeLevel;
    protected global::System.Web.UI.WebControls.DropDownList ddl_Grade;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    protected global::System.Web.UI.WebControls.Label lbl_IndicatesMandatoryFields;
    protected global::System.Web.UI.WebControls.LinkButton btn_add;
    protected global::System.Web.UI.WebControls.LinkButton btn_Cancel;
}
