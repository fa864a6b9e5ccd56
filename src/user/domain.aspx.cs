/*
 * Shows a VIP member's bound domains. After the login and VIP checks redirect other visitors away,
 * it reads the user's row by the cookie id. It turns the comma-separated zenravel_Domain value
 * into HTML table rows, and builds two default subdomains on the webinfo domain, one from the user
 * name and one from the id.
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

public partial class user_domain : System.Web.UI.Page
{
  public int pageCount = 0;
  public int pageSize = 12;
  public string sWebName = "";
  public string messStr = "";
  public string uid = "";
  public string user_name = "";
  public string defaultDomain = "";
  public string defaultDomain1 = "";
  public string domainListStr = "";
  public string domainTableStr = "";
  public string domainDate = "";
  protected void Page_Load(object sender, EventArgs e)
  {
    string loginUrl = "/login/?jump=" + Server.UrlEncode("/user/domain.aspx");
    /*判断是不是登陆用户*/
    if (!tools.valiUser())
    {
      Response.Redirect(loginUrl);
      Response.End();
    }
    uid = tools.valiString(Request.Cookies["qth8User"]["id"].ToString());
    //判断是否是VIP
    if (!tools.valiVip(uid))
    {
      Response.Redirect("vip.aspx");
      Response.End();
    }
    //获得用户信息
    SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connStr"].ToString());
    SqlCommand cmd = new SqlCommand("select id,zenravel_Domain,zenravel_DomainDate,zenravel_user_name from zenravel_user_list where id=@id", conn);
    cmd.Parameters.AddWithValue("@id", uid);
    conn.Open();
    SqlDataReader dr = cmd.ExecuteReader();
    if (dr.Read())
    {
      user_name = dr["zenravel_user_name"].ToString();
      domainListStr = dr["zenravel_Domain"].ToString();
      domainDate = dr["zenravel_DomainDate"].ToString();
    }
    // RemoveEmptyEntries drops blanks, so "a.com,,b.com" yields two rows and an empty column
    // yields none; every row shows the same single domainDate.
    string[] domainArr = domainListStr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
    for (int i = 0; i < domainArr.Length; i++)
    {
      domainTableStr += "<tr><td><a href=\"http://" + domainArr[i] + "\" target=\"_blank\">" + domainArr[i] + "</a></td><td>" + domainDate + "</td></tr>";
    }

    dr.Close();
    cmd.Dispose();
    conn.Close();
    conn.Dispose();
    webinfo w = new webinfo();
    // For user name shop and webinfo domain example.com, defaultDomain is shop.example.com;
    // defaultDomain1 uses the id instead, such as 12.example.com.
    defaultDomain = user_name + "." + w.domain;
    defaultDomain1 = uid + "." + w.domain;
    sWebName = w.name;
  }
}
