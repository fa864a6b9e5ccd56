/*
 * Prepares the site settings page for a VIP user. It reads the user's zenravel_user_list row into
 * public strings: user name, top and background pictures, two sort values, the about text and the
 * current page style. The about text goes through tools.htmlToText. It then builds a template
 * chooser from the folders under /company/template. If no row matches the uid, the fields stay
 * empty but the chooser is still built.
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
public partial class user_myWebsite : System.Web.UI.Page
{
    public string user_name="", sWebName="", sTemplateSort="";
    public string top_pic = "", bg_pic = "", sort_2 = "", sort_3 = "", about = "", style = "";
    public string uid = "" ;
    public string s14 = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        string jumpUrl = "/login/";
        if (!tools.valiUser())
        {
            Response.Redirect(jumpUrl);
            Response.End();
        }
        else
        {
            uid = tools.valiString(Request.Cookies["qth8User"]["id"].ToString());

            if (!tools.valiVip(uid))
            {
                Response.Redirect("vip.aspx");
                Response.End();
            }
            webinfo infoArray = new webinfo();
            sWebName = infoArray.name;
            s14 = infoArray.s14;
          
            SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connStr"].ToString());
            SqlCommand myCmd = new SqlCommand("select * from zenravel_user_list where id=@id", conn);
            myCmd.Parameters.AddWithValue("@id", uid);
            conn.Open();
            SqlDataReader myReader = myCmd.ExecuteReader();
            if (myReader.Read())
            {
                user_name = myReader["zenravel_user_name"].ToString();
                top_pic = myReader["zenravel_top_pic"].ToString();
                sort_2 = myReader["zenravel_sort_2"].ToString();
                sort_3 = myReader["zenravel_sort_3"].ToString();
                bg_pic = myReader["zenravel_bg_pic"].ToString();
                // The about text goes through tools.htmlToText before the page shows it.
                about = tools.htmlToText(myReader["zenravel_about"].ToString());
                style = myReader["zenravel_page_style"].ToString();
            }
            myReader.Close();
            conn.Close();
            conn.Dispose();

            // Server.MapPath turns the site-root path into the physical folder; each subfolder
            // counts as one template.
            DirectoryInfo dir = new DirectoryInfo(Server.MapPath("/company/template"));
            // GetDirectories does not promise any sort order, so the order of the choices follows
            // whatever the file system returns.
            DirectoryInfo[] files = dir.GetDirectories();
            for (int i = 0; i < files.Length; i++)
            {
                // Each choice shows the folder's preview.gif, takes the folder name as its style
                // value, and submits the websiteEdit form when clicked.
                sTemplateSort += "<div class=\"tlBox\"><img src=\"/company/template/" + files[i].Name + "/preview.gif\" /><input type=\"radio\" name=\"style\" onclick=\"websiteEdit.submit()\" value=\"" + files[i].Name + "\" /></div>";
            }
        }
    }
}
