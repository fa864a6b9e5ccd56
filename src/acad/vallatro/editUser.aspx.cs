/*
 * Loads one user record, picked by the id query value, into public string fields once
 * admin.valiAdmin() returns true, and redirects to the login page otherwise. All the work happens
 * in Page_Load: one parameterized select, field copies with some values passed through tools
 * helpers, then a scan of the template folder that builds radio-button HTML. When no row matches,
 * the page writes a message and ends the response.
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
using System.IO;

public partial class vallatro_editUser : System.Web.UI.Page
{
    /// <summary>
    /// Every field starts as an empty string and is filled only when a matching row is found, so on
    /// the not-found and redirect paths all of them stay empty.
    /// </summary>
    public string id = "";
    public string num = "";
    public string user_name = "";
    public string email = "";
    public string tel = "";
    public string about = "";
    //企业信息修改
    public string link = "";
    public string phone = "";
    public string power = "";
    public string name = "";
    public string date = "";
    public string address = "";
    public string address_1 = "";
    public string sort_1 = "";
    public string sort_2 = "";
    public string pic = "";
    public string top_pic = "";
    public string bg_pic = "";
    public string url = "";
    public string page_style = "";
    public string regIp = "";
    public string city = "";
    public string faxes = "";
    public string keysword = "";
    public string sort = "";
    public string over_date = "";
    public string point = "";
    public string loginIp = "";
    public string kill = "";
    public string todayPoint = "";
    public string reviewCount = "";
    public string domain = "";
    public string domainDate = "";
    public string vip = "";
    public string video = "";
    public string vstartdate = "";
    public string voverdate = "";
    public string sTemplateSort = "";
    public string qq = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        if (admin.valiAdmin())
        {
            id = tools.requestQueryString("id");
            SqlConnection myConnection = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connStr"].ToString());
            SqlCommand myCommand = new SqlCommand("select * from zenravel_user_list where id=@id", myConnection);
            // A null id is sent as DBNull, and under standard SQL null comparison id=NULL matches
            // no row, so that case falls through to the not-found branch.
            myCommand.Parameters.AddWithValue("@id", (object)id ?? DBNull.Value);
            myConnection.Open();
            SqlDataReader dr = myCommand.ExecuteReader();
            // Only the first returned row is read; any further rows with the same id are ignored.
            if (dr.Read())
            {
                user_name = dr["zenravel_user_name"].ToString();
                email = dr["zenravel_email"].ToString();
                tel = dr["zenravel_tel"].ToString();
                about = tools.htmlToText(dr["zenravel_about"].ToString());
                phone = dr["zenravel_phone"].ToString();
                power = dr["power"].ToString();
                num = dr["zenravel_num"].ToString();
                video = dr["zenravel_video"].ToString();
                vstartdate = dr["zenravel_vstart_date"].ToString();
                qq = dr["zenravel_qq"].ToString();
                voverdate = dr["zenravel_vover_date"].ToString();
                // Only the exact string "1" gets the color1 label; every other value, including
                // the empty string produced by a NULL column, gets the color2 label.
                if (power == "1")
                {
                    power = "<span class=\"color1\">未审核</span>";
                }
                else
                {
                    power = "<span class=\"color2\">已审核</span>";
                }
                name = dr["zenravel_name"].ToString();
                date = dr["zenravel_date"].ToString();
                address = dr["zenravel_address"].ToString();
                address_1 = dr["zenravel_address_1"].ToString();
                // sort_1 and sort hold the result of tools.sortIdToName rather than the stored
                // value, while sort_2 keeps the raw column text.
                sort_1 = tools.sortIdToName(dr["zenravel_sort_1"].ToString());
                sort_2 = dr["zenravel_sort_2"].ToString();
                pic = dr["zenravel_pic"].ToString();
                top_pic = dr["zenravel_top_pic"].ToString();
                bg_pic = dr["zenravel_bg_pic"].ToString();
                url = dr["zenravel_url"].ToString();
                page_style = dr["zenravel_page_style"].ToString();
                regIp = dr["zenravel_Reg_Ip"].ToString();
                city = dr["zenravel_city"].ToString();
                faxes = dr["zenravel_faxes"].ToString();
                sort = tools.sortIdToName(dr["zenravel_sort"].ToString());
                over_date = dr["zenravel_over_date"].ToString();
                point = dr["point"].ToString();
                loginIp = dr["zenravel_Login_Ip"].ToString();
                kill = dr["zenravel_kill"].ToString();
                todayPoint = dr["zenravel_today_Point"].ToString();
                reviewCount = dr["zenravel_reviewCount"].ToString();
                keysword = dr["zenravel_keysword"].ToString();
                domain = dr["zenravel_Domain"].ToString();
                domainDate = dr["zenravel_DomainDate"].ToString();
                link = dr["zenravel_Link"].ToString();
                vip = dr["zenravel_vip"].ToString();
                // The reader is closed before the connection, and both are released before the
                // directory scan, so the file-system work does not hold the database connection
                // open.
                dr.Close();
                myCommand.Dispose();
                myConnection.Close();
                myConnection.Dispose();
                // Server.MapPath turns the site-root path into the physical folder, and each
                // subfolder counts as one template.
                DirectoryInfo di = new System.IO.DirectoryInfo(Server.MapPath("/company/template"));
                DirectoryInfo[] subDir = di.GetDirectories();
                for (int i = 0; i < subDir.Length; i++)
                {
                    // For a subfolder named blue this appends an image from
                    // /company/template/blue/preview.gif and a page_style radio with value blue
                    // whose click submits the editUser form; with no subfolders sTemplateSort
                    // stays empty.
                    sTemplateSort += ("<div class=\"tlBox\"><img src=\"/company/template/" + subDir[i].Name + "/preview.gif\" /><input type=\"radio\" name=\"page_style\" onclick=\"editUser.submit()\" value=\"" + subDir[i].Name + "\" /></div>");
                }
            }
            else
            {
                dr.Close();
                myConnection.Close();
                myConnection.Dispose();
                // Response.End stops the page after the message, so no later rendering runs.
                Response.Write("没有找到企业");
                Response.End();
            }
        }
        else
        {
            // The path is relative to this page, so it points to login.aspx one folder up.
            Response.Redirect("../login.aspx");
            Response.End();
        }
    }
}
