/*
 * Loads the signed-in user's profile row by the id in the qth8User cookie and copies its columns
 * into public string fields that the page displays. Visitors who fail the login check are
 * redirected to /login/ before any query runs. The two sort columns pass through
 * tools.sortIdToName and the about text through tools.htmlToText; the other columns are shown as
 * stored.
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

public partial class user_index : System.Web.UI.Page
{
  public string sWebName = "";
  public string pic = "";
  public string sort = "";
  public string sort_1 = "";
  public string address = "";
  public string city = "";
  public string name = "";
  public string url = "";
  public string phone = "";
  public string faxes = "";
  public string tel = "";
  public string address_1 = "";
  public string keysword = "";
  public string about = "";
  public string email = "";
  public string uid = "";
  public string qq = "";
  public string businesshours = "";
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
    //获得用户信息
    uid = tools.valiString(Request.Cookies["qth8User"]["id"].ToString());
    // connStr is looked up in the configuration's connection strings; if that entry is missing,
    // the ToString call throws before any query runs.
    SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connStr"].ToString());
    // select * pulls every column, but only those named below are read.
    SqlCommand cmd = new SqlCommand("select * from zenravel_user_list where id=@id", conn);
    cmd.Parameters.AddWithValue("@id", uid);
    conn.Open();
    SqlDataReader dr = cmd.ExecuteReader();
    // If no row matches the id, every field keeps its empty-string default.
    if (dr.Read())
    {
      pic = dr["zenravel_pic"].ToString();
      sort = tools.sortIdToName(dr["zenravel_sort"].ToString());
      sort_1 = tools.sortIdToName(dr["zenravel_sort_1"].ToString());
      address = dr["zenravel_address"].ToString();
      city = dr["zenravel_city"].ToString();
      name = dr["zenravel_name"].ToString();
      phone = dr["zenravel_phone"].ToString();
      faxes = dr["zenravel_faxes"].ToString();
      tel = dr["zenravel_tel"].ToString();
      email = dr["zenravel_email"].ToString();
      address_1 = dr["zenravel_address_1"].ToString();
      keysword = dr["zenravel_keysword"].ToString();
      about = tools.htmlToText(dr["zenravel_about"].ToString());
      qq = dr["zenravel_qq"].ToString();
      businesshours = dr["zenravel_businesshours"].ToString();
    }
    dr.Close();
    conn.Close();
    conn.Dispose();
  }
}
