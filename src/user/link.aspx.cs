/*
 * Renders a logged-in VIP user's saved link list as table rows in linkTableStr. The whole list is
 * stored in the zenravel_Link column of the user's zenravel_user_list row. It is a comma-separated
 * string of name|url entries. Each entry is HTML-encoded and gets move-up, move-down and delete
 * links to action.aspx that pass its position i. Anonymous visitors go to /login/ with a jump back
 * to this page, and non-VIP users go to vip.aspx.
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
public partial class user_link : System.Web.UI.Page
{
    public int pageCount = 0;
    public int pageSize = 12;
    public string sWebName = "", messStr = "", uid = "", user_name = "";
    public string linkStr = "";
    public string domainListStr = "";
    public string linkTableStr = "";
    public string domainDate = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        // The return path is URL-encoded so it survives as a single jump query value.
        string jumpUrl = "/login/?jump=" + Server.UrlEncode("/user/link.aspx");
        if (!tools.valiUser())
        {
            Response.Redirect(jumpUrl);
            Response.End();
        }
        else {

            uid = tools.valiString(Request.Cookies["qth8User"]["id"].ToString());
            if (!tools.valiVip(uid))
            {
                Response.Redirect("vip.aspx");
                Response.End();
            }
            webinfo infoArray = new webinfo();
            sWebName = infoArray.name;
            SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connStr"].ToString());
            SqlCommand myCmd = new SqlCommand("select id,zenravel_Link from zenravel_user_list where id=@id", conn);
            myCmd.Parameters.AddWithValue("@id", uid);
            conn.Open();
            SqlDataReader myReader = myCmd.ExecuteReader();
            if (myReader.Read())
            {
                // If no row matches the uid, linkStr stays empty and no rows render.
                linkStr = myReader["zenravel_Link"].ToString();
            }
            myReader.Close();
            myCmd.Dispose();
            conn.Close();
            conn.Dispose();

            if (linkStr != "")
            {
                string[] myArray = linkStr.Split(',');
                for (int i = 0; i < myArray.Length; i++)
                {
                    string[] sArray = myArray[i].Split('|');
                    string linkName = "";
                    string linkUrl = "";
                    // An entry without a '|' is skipped but still uses up its index, so i always
                    // matches the entry's position in the stored string. When a url itself
                    // contains '|', only the part before it is shown.
                    if (sArray.Length > 1)
                    {
                        linkName = HttpUtility.HtmlEncode(sArray[0].ToString());
                        linkUrl = HttpUtility.HtmlEncode(sArray[1].ToString());
                        // The action links pass the position i, not a database id, so the entries
                        // are addressed by their order in the stored string.
                        linkTableStr += "<tr><td>" + linkName + "</td><td><a href=\"" + linkUrl + "\" target=\"_blank\">" + linkUrl + "</a></td><td><a href=\"action.aspx?s=linkUp&id=" + i + "\" title=\"上移\"><img src=\"images/up.gif\" border=\"0\" /></a>&nbsp;<a href=\"action.aspx?s=linkDown&id=" + i + "\" title=\"下移\"><img src=\"images/down.gif\" border=\"0\" /></a></td><td><a href=\"action.aspx?s=delLink&id=" + i + "\">删除</a></td></tr>";
                    }
                }
            }
            
            
            
        }
    }
}
