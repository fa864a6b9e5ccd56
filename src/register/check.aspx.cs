/*
 * Counts users whose name equals query parameter "a" and puts an HTML message in the public field
 * sPs saying whether the name is free.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public partial class register_check : System.Web.UI.Page
{
	public string sPs = "";
    protected void Page_Load(object sender, EventArgs e)
    {
    	string uName = tools.requestQueryString("a");
    	SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connStr"].ToString());
    	SqlCommand sql = new SqlCommand("select count(*) from zenravel_user_list where zenravel_user_name=@userName",conn);
    	// A null name becomes an empty string, so the parameter always has a value.
    	sql.Parameters.AddWithValue("@userName", uName ?? "");
    	conn.Open();
    	int userCount = Convert.ToInt32(sql.ExecuteScalar());
    	conn.Close();
    	conn.Dispose();
    	// Zero matches means the name is free; any higher count means it is taken.
    	if (userCount == 0 )
    	{
    		sPs = "<div class='right_text'>此用户可以注册</div>";
    	}
    	else
    	{
    		sPs = "<div class='error_text'>此用户已被别人注册了</div>";
    	}
    }
}
