/*
 * Lets a signed-in user change their password. The page load sends visitors who fail
 * tools.valiUser to the login page and reads their id from the qth8User cookie. The button handler
 * checks that both new entries match and are 6 to 16 characters long. It then looks for a row with
 * that id and the hashed old password. Only when all checks pass is the new hash stored and the
 * user sent to action.aspx?s=quit; otherwise the message is written into changePs.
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

public partial class user_changePassWord : System.Web.UI.Page
{
  public string reviewStr = "";
  public string uid = "";
  public string pageStr = "";
  public string sWebName = "";
  protected void Page_Load(object sender, EventArgs e)
  {
    string loginUrl = "/login/?jump=";
    /*判断是不是登陆用户*/
    if (!tools.valiUser())
    {
      Response.Redirect(loginUrl);
      Response.End();
    }
    // The click handler uses this uid, since Page_Load runs before the button event on every
    // postback.
    uid = tools.valiString(Request.Cookies["qth8User"]["id"].ToString());
    webinfo w = new webinfo();
    sWebName = w.name;
  }
  protected void action_change_Click(object sender, EventArgs e)
  {
    string oldPs = tools.md5(oldPassword.Text, 16);
    string newPs = newPassword.Text;
    string newPs1 = newPassword1.Text;
    string message = "";
    bool submitFlg = true;
    // Each failing check overwrites message, so only the last failure is shown; a wrong old
    // password hides a mismatch or length error.
    if (newPs != newPs1)
    {
      message = "确认密码和新密码不相同";
      submitFlg = false;
    }
    if (newPs.Length > 16 || newPs.Length < 6)
    {
      message = "新密码为6－16位";
      submitFlg = false;
    }
    SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connStr"].ToString());
    SqlCommand cmd = new SqlCommand("select * from zenravel_user_list where id=@id and zenravel_pass_word=@pass", conn);
    cmd.Parameters.AddWithValue("@id", uid);
    cmd.Parameters.AddWithValue("@pass", oldPs);
    conn.Open();
    SqlDataReader dr = cmd.ExecuteReader();
    if (!dr.Read())
    {
      message = "旧密码错误";
      submitFlg = false;
    }
    dr.Close();

    if (submitFlg)
    {
      cmd = new SqlCommand("update zenravel_user_list set zenravel_pass_word=@pass where id=@id", conn);
      cmd.Parameters.AddWithValue("@pass", tools.md5(newPs, 16));
      cmd.Parameters.AddWithValue("@id", uid);
      cmd.ExecuteNonQuery();
      conn.Close();
      conn.Dispose();
      Response.Redirect("action.aspx?s=quit");
    }
    else
    {
      changePs.InnerHtml = message;
      conn.Close();
      conn.Dispose();
    }
  }
}
