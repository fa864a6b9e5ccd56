/*
 * Checks an admin login form post against zenravel_admin. It looks up the posted username together
 * with tools.md5 of the password at length 16. On a match it fills the xtAdmin cookie for one day
 * and sends the browser to index.aspx with a script. Otherwise it sets sPs to the failure message
 * the page shows and expires the cookie. A request with no form fields skips all of this.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
public partial class acad_login : System.Web.UI.Page
{
    public string sPs = "";
    protected void Page_Load(object sender, EventArgs e)
    {
       // Any form post, whatever fields it holds, counts as a login attempt; a plain GET only
       // renders the form.
       if (Request.Form.Count != 0)
        {
        string us, pd;
        us = Request.Form["us"].ToString().Replace("'", "");
        // The password column is matched against this 16-length tools.md5 value, so stored
        // passwords must be in the same form.
        pd = tools.md5(Request.Form["ps"].ToString(), 16);

        SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connStr"].ToString());
        SqlCommand myCmd = new SqlCommand("select * from zenravel_admin where [username]=@username and [password]=@password", conn);
        myCmd.Parameters.AddWithValue("@username", us);
        myCmd.Parameters.AddWithValue("@password", pd);
        conn.Open();
        SqlDataReader myReader = myCmd.ExecuteReader();
        if (myReader.Read())
        {
            Response.Cookies["xtAdmin"]["state"] = "true";
            Response.Cookies["xtAdmin"]["userName"] = myReader["username"].ToString();
            // The code value is tools.md5 at length 32 of the stored password value, not of the
            // typed password.
            Response.Cookies["xtAdmin"]["code"] = tools.md5(myReader["password"].ToString(), 32);
            Response.Cookies["xtAdmin"].Expires = DateTime.Now.AddDays(1);
            myReader.Close();
            conn.Close();
            conn.Dispose();

            // The redirect is done by a script written into the response rather than an HTTP
            // redirect, so the rest of the page still renders.
            Response.Write("<script type=\"text/javascript\" language=\"javascript\">\nwindow.location.replace(\"index.aspx\")\n</script>");
        }
        else
        {
            sPs = "登录失败！请检查用户名和密码是否正确";
            Response.Cookies["xtAdmin"]["state"] = "";
            Response.Cookies["xtAdmin"]["userName"] = "";
            Response.Cookies["xtAdmin"]["code"] = "";
            // An expiry one day in the past tells the browser to delete the cookie.
            Response.Cookies["xtAdmin"].Expires = DateTime.Now.AddDays(-1);

            myReader.Close();
            conn.Close();
            conn.Dispose();
        }
        }
    }
}
