/*
 * Checks a posted username and password against zenravel_user_list. On success it sets the member
 * cookie and redirects to a local jump target; on failure jsCode holds an alert for the page.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Data.SqlClient;

// Member login: the /user/ pages send visitors here with ?jump=. Writes cookie qth8User
// {id, username, key = md5(zenravel_pass_word, 32)} as registration does, which tools.valiUser checks.
public partial class login_index : System.Web.UI.Page
{
    public string jsCode = "";
    public string sWebName = "";
    public string userName = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        // A negative Expires marks the response as already expired, so the login form is not
        // served from cache.
        Response.Expires = -1;
        sWebName = new webinfo().name;
        if (Request.Form.Count > 0 && tools.valiRefer() == true)
        {
            userName = tools.requestForm("qth8UserName");
            // Single quotes are stripped before hashing, as registration does, so the same typed
            // password gives the same stored hash.
            string uPass = (Request.Form["qth8PassWord"] ?? "").Replace("'", "");
            string id = "", passWord = "";
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
            SqlCommand cmd = new SqlCommand("select top 1 id,zenravel_pass_word from zenravel_user_list where zenravel_user_name=@userName", conn);
            cmd.Parameters.AddWithValue("@userName", userName);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                id = dr["id"].ToString();
                passWord = dr["zenravel_pass_word"].ToString();
            }
            dr.Close();
            conn.Close();
            conn.Dispose();
            if (id != "" && uPass != "" && passWord == tools.md5(uPass, 16))
            {
                Response.Cookies["qth8User"]["id"] = id;
                Response.Cookies["qth8User"]["username"] = userName;
                Response.Cookies["qth8User"]["key"] = tools.md5(passWord, 32);
                Response.Cookies["qth8User"].Expires = DateTime.Now.AddDays(1);
                string jump = Request.QueryString["jump"] ?? "";
                if (!jump.StartsWith("/") || jump.StartsWith("//"))
                {
                    jump = "/user/";
                }
                Response.Redirect(jump);
            }
            // Reached only on failure, because a successful Redirect ends the response.
            jsCode = "<script>alert(\"用户名或密码错误！\");</script>";
        }
    }
}
