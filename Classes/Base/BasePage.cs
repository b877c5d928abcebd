using System;
using System.Web;

namespace Base
{
    /// <summary>
    /// Base of the pages that need a logged-in user.
    /// </summary>
    public class BasePage : System.Web.UI.Page
    {
        /// <summary>
        /// A request without a logged-in session goes to the login page.
        /// </summary>
        protected virtual void Page_Load(object sender, EventArgs e)
        {
            if (Session["EmployeeId"] == null)
            {
                Response.Redirect("../index.aspx");
            }
        }

        /// <summary>
        /// Shows the text to the user as an alert.
        /// </summary>
        public void Message(string text)
        {
            ClientScript.RegisterStartupScript(GetType(), "Message", "alert('" + HttpUtility.JavaScriptStringEncode(text) + "');", true);
        }

        /// <summary>
        /// The company id of the employee with this Emp_Id.
        /// </summary>
        public int GetCompanyId(int empId)
        {
            return Convert.ToInt32(DataAccess.Scalar("SELECT Company_Id FROM Employee WHERE Emp_Id = @id", "@id", empId));
        }
    }
}
