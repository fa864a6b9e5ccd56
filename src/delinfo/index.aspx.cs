/*
 * Deletes a zenravel_mess row when the visitor gives its password. The numeric id selects the row,
 * the submitted pass is hashed with tool.md5 and compared with the row's adminpassword, and on a
 * match the message and its zenravel_review rows are removed before the browser is sent to the
 * site root. Page_Load copies the loaded message and the prompt text sDelInfoPs into the public
 * string fields.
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

public partial class delinfo_index : System.Web.UI.Page
{
    public string id = "";
    public string title = "";
    public string content = "";
    public string tel = "";
    public string phone = "";
    public string qq = "";
    public string sDelInfoPs = "";
    public string sInfoPass = "";
    public string sWebName = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        id = tool.requestStr("id");
        webinfo w = new webinfo();
        sWebName = w.name;
        string pass = tool.requestStr("pass");
        int idnum;
        // A missing or non-numeric id leaves idnum at 0, so the page does nothing; only the parsed
        // integer goes into the SQL text.
        int.TryParse(id, out idnum);
        if (idnum != 0)
        {
            SqlConnection sqlconn = new SqlConnection(ConfigurationManager.ConnectionStrings["connstr"].ToString());
            SqlCommand sqlcomm = new SqlCommand("select top 1 * from zenravel_mess where id=" + idnum.ToString(), sqlconn);
            sqlconn.Open();
            SqlDataReader sqldr = sqlcomm.ExecuteReader();
            if (sqldr.Read())
            {
                title = sqldr["title"].ToString();
                content = sqldr["content"].ToString();
                tel = sqldr["tel"].ToString();
                phone = sqldr["phone"].ToString();
                qq = sqldr["qq"].ToString();
                sInfoPass = sqldr["adminpassword"].ToString();
            }
            else
            {
                sqldr.Close();
                sqlconn.Close();
                // Redirect ends the response here, so the password check below runs only for a row
                // that exists.
                Response.Redirect("/notfound.aspx");
            }
            sqldr.Close();

            if (pass == "")
            {
                // With no pass given, the page asks for the password instead of reporting it as
                // wrong.
                sDelInfoPs = "请输入密码！";
            }
            else
            {
                pass = tool.md5(pass, 16);
                if (pass != sInfoPass)
                {
                    sDelInfoPs = "密码错误，如果忘记密码请与本站联系！";
                }
                else
                {
                    sqlcomm = new SqlCommand("delete zenravel_mess where id=" + idnum.ToString(), sqlconn);
                    sqlcomm.ExecuteNonQuery();
                    // Reviews point at their message through mid, so both deletes use the same
                    // idnum.
                    sqlcomm = new SqlCommand("delete zenravel_review where mid=" + idnum.ToString(), sqlconn);
                    sqlcomm.ExecuteNonQuery();
                    Response.Write("<script type=\"text/javascript\" language=\"javascript\">\n\ralert(\"信息删除成功！\")\n\rwindow.location.replace(\"/\")</script>");
                }
            }
            sqlcomm.Dispose();
            sqlconn.Close();
            sqlconn.Dispose();
        }
    }
}
