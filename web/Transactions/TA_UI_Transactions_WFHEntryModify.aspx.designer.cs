public partial class Transactions_TA_UI_Transactions_WFHEntryModify
{
    protected System.Web.UI.WebControls.Label lbl_Header;
    protected System.Web.UI.WebControls.SiteMapPath site;
    protected System.Web.UI.WebControls.Label lbl_IndicatesMandatoryFields;
    protected System.Web.UI.WebControls.Label lblManCount;
    protected System.Web.UI.WebControls.Label lbl_Employee;
    protected System.Web.UI.WebControls.Label lbl_EmployeeName;
    protected System.Web.UI.WebControls.Label lbl_EmployeeIdCaption;
    protected System.Web.UI.WebControls.Label lbl_EmployeeCode;
    protected System.Web.UI.WebControls.Label lbl_FromDateCaption;
    protected System.Web.UI.WebControls.Label lbl_FromDate;
    protected System.Web.UI.WebControls.Label lbl_FromSessionCaption;
    protected System.Web.UI.WebControls.Label lbl_FromSession;
    protected System.Web.UI.WebControls.Label lbl_ToDateCaption;
    protected System.Web.UI.WebControls.Label lbl_ToDate;
    protected System.Web.UI.WebControls.Label lbl_ToSessionCaption;
    protected System.Web.UI.WebControls.Label lbl_ToSession;
    protected System.Web.UI.WebControls.Label lbl_WFHReason;
    protected System.Web.UI.WebControls.DropDownList ddl_WFHReason;
    protected System.Web.UI.WebControls.Label lbl_StatusCaption;
    protected System.Web.UI.WebControls.Label lbl_Status;
    protected System.Web.UI.WebControls.Label lbl_Remarks;
    protected System.Web.UI.WebControls.TextBox txt_Remarks;
    protected System.Web.UI.WebControls.Label lbl_WarningCaption;
    protected System.Web.UI.WebControls.Label lbl_WarningGenerated;
    protected System.Web.UI.WebControls.Label lbl_JustificationCaption;
    protected System.Web.UI.WebControls.Label lbl_Justification;
    protected System.Web.UI.HtmlControls.HtmlGenericControl trJustification;
    protected System.Web.UI.WebControls.Label lbl_DatesHeader;
    protected System.Web.UI.WebControls.GridView grv_Dates;
    protected System.Web.UI.WebControls.LinkButton btn_Update;
    protected System.Web.UI.WebControls.LinkButton btn_Cancel;
}
