/*
 * Only guards access and sets the site name. It sends visitors who fail tools.valiUser to /login/
 * and sends non-VIP users, checked by the cookie id, to vip.aspx.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public partial class user_fabu1 : System.Web.UI.Page
{
  public string user_name = "";
  public string uid = "";
  public string sWebName = "";
  protected void Page_Load(object sender, EventArgs e)
  {
    string loginUrl = "/login/";
    /*判断是不是登陆用户*/
    if (!tools.valiUser())
    {
      Response.Redirect(loginUrl);
      Response.End();
    }
    webinfo w = new webinfo();
    sWebName = w.name;
    uid = tools.valiString(Request.Cookies["qth8User"]["id"].ToString());
    /*判断是否是VIP*/
    if (!tools.valiVip(uid))
    {
      Response.Redirect("vip.aspx");
      Response.End();
    }
  }
}
