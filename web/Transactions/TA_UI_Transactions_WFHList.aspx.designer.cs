public partial class Transactions_TA_UI_Transactions_WFHList
{
    protected System.Web.UI.WebControls.Label lbl_Header;
    protected System.Web.UI.HtmlControls.HtmlGenericControl trEmployeeDetails;
    protected System.Web.UI.WebControls.TextBox txt_EmpName;
    protected System.Web.UI.WebControls.TextBox txtEmployeeId;
    protected System.Web.UI.WebControls.TextBox txtStartDate;
    protected System.Web.UI.WebControls.TextBox txtEndDate;
    protected System.Web.UI.WebControls.DropDownList ddlReason;
    protected System.Web.UI.WebControls.DropDownList ddlStatus;
    protected System.Web.UI.WebControls.Label lbl_Error;
    protected System.Web.UI.WebControls.LinkButton btn_add;
    protected System.Web.UI.WebControls.HiddenField Hidden1;
    protected DevExpress.Web.ASPxGridView grv_WFH;
}
