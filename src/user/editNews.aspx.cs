/*
 * Fills the news edit form with one zenravel_commodity row that the current user owns. After
 * tools.valiUser passes, the row is selected by both the query-string id and the uid taken from
 * the qth8User cookie through tools.valiString. A row under another uid therefore comes back as
 * not found. The row's fields go into public strings, and sort2 is turned into a checkbox
 * attribute. If nothing matches, the page writes a message and ends.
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

public partial class user_editNews : System.Web.UI.Page
{
    public string sWebName = "",price="";
    /// <summary>
    /// These fields start empty, and the found branch fills every one of them before the page
    /// renders.
    /// </summary>
    public string id = "", title = "", sort = "", sort2 = "",pic_path="",pic_path1="",pic_path2="",pic_path3="",content="";
    public string uid = "";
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
            webinfo infoArray = new webinfo();
            sWebName = infoArray.name;
            id = tools.requestQueryString("id");
            // tools.valiString is applied to the cookie id before it becomes the @uid parameter.
            uid = tools.valiString(Request.Cookies["qth8User"]["id"].ToString());
            SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connStr"].ToString());
            SqlCommand myCmd = new SqlCommand("select * from zenravel_commodity where uid=@uid and id=@id", conn);
            myCmd.Parameters.AddWithValue("@uid", uid);
            myCmd.Parameters.AddWithValue("@id", id);
            conn.Open();
            SqlDataReader myReader = myCmd.ExecuteReader();
            if (myReader.Read())
            {
                title = myReader["title"].ToString();
                sort = myReader["sort"].ToString();
                sort2 = myReader["sort2"].ToString();
                // A stored "1" becomes checked="checked"; every other value, empty included,
                // leaves the checkbox plain.
                if (sort2 == "1")
                {
                    sort2 = "checked=\"checked\"";
                }
                else
                {
                    sort2 ="";
                }
                // tools.htmlToText is applied to the stored content before it is placed in the
                // form.
                content = tools.htmlToText(myReader["content"].ToString());
                pic_path = myReader["pic_path"].ToString();
                pic_path1 = myReader["pic_path1"].ToString();
                pic_path2 = myReader["pic_path2"].ToString();
                pic_path3 = myReader["pic_path3"].ToString();
                price = myReader["price"].ToString();

                myReader.Close();
                conn.Close();
                conn.Dispose();

            }
            else
            {
                // No matching row: the message is written, the reader and connection are closed,
                // and Response.End stops the page before the form renders.
                Response.Write("没有这条信息");
                myReader.Close();
                conn.Close();
                conn.Dispose();
                Response.End();
            }
        }
    }
}
