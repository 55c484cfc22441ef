public partial class Reports_Excel_Export
{
    protected global::System.Web.UI.WebControls.Label HRSOT;
    protected global::System.Web.UI.WebControls.Label OFFOT;
    protected global::System.Web.UI.WebControls.Label HOLOT;
    protected global::System.Web.UI.WebControls.Label ACTHRSOT;
    protected global::System.Web.UI.WebControls.Label ACTOFFOT;
    protected global::System.Web.UI.WebControls.Label ACTHOLOT;
    protected global::System.Web.UI.WebControls.Label IsSubTot_Rqurd;
    protected global::System.Web.UI.WebControls.Label lblshift;
    protected global::System.Web.UI.WebControls.Label lblfood;
    protected global::System.Web.UI.WebControls.Label lblmeal;
    protected global::System.Web.UI.WebControls.Label lblSH;
    protected global::System.Web.UI.WebControls.Label lblshiftModified;
    protected global::System.Web.UI.WebControls.Label lblfoodModified;
    protected global::System.Web.UI.WebControls.Label lblmealModified;
    protected global::System.Web.UI.WebControls.Label lblSHmodified;
    protected global::System.Web.UI.WebControls.Label SPEC_NormOT1;
    protected global::System.Web.UI.WebControls.Label SPEC_NormOT2;
    protected global::System.Web.UI.WebControls.Label SPEC_OffOT1;
    protected global::System.Web.UI.WebControls.Label SPEC_OffOT2;
    protected global::System.Web.UI.WebControls.Label SPEC_HOLOT1;
    protected global::System.Web.UI.WebControls.Label SPEC_HOLOT2;
    protected global::System.Web.UI.WebControls.Label Modified_Spec_NormOTHrs1;
    protected global::System.Web.UI.WebControls.Label Modified_Spec_NormOTHrs2;
    protected global::System.Web.UI.WebControls.Label Modified_Spec_OffOTHrs1;
    protected global::System.Web.UI.WebControls.Label Modified_Spec_OffOTHrs2;
    protected global::System.Web.UI.WebControls.Label Modified_Spec_HolOTHrs1;
    protected global::System.Web.UI.WebControls.Label Modified_Spec_HolOTHrs2;
}
