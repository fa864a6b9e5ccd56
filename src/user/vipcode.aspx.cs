/*
 * Shows a VIP user's account details. After the login check and tools.valiVip, it reads the user's
 * zenravel_user_list row for the display name, the user name and the VIP start and end dates. Both
 * dates are reformatted for display. If no row matches the uid, all four fields stay empty.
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

public partial class user_vipcode : System.Web.UI.Page
{
        public int pageCount = 0;
    public int pageSize = 10;
    public string sWebName = "", sWebDomain = "", reviewStr = "", uid = "", pageStr = "";
    public string name = "", username = "", vipdate1 = "", vipdate2 = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        string jumpUrl = "/login/?jump=" + Server.UrlEncode("/user/vipcode.aspx");            
        if (!tools.valiUser())
        {
            Response.Redirect(jumpUrl);
            Response.End();
        }
        else
        {
            int p = 1;
            // TryParse leaves p at 0 on a missing or non-numeric value, and only that 0 is lifted
            // to 1.
            int.TryParse(tools.requestQueryString("p"), out  p);
            if (p == 0) p = 1;
            
            uid = tools.valiString(Request.Cookies["qth8User"]["id"].ToString());
            if (!tools.valiVip(uid))
            {
                Response.Redirect("vip.aspx");
                Response.End();
            }
           
            webinfo infoArray = new webinfo();
            
            sWebName = infoArray.name;
            sWebDomain = infoArray.domain;
            
            uid = tools.valiString(Request.Cookies["qth8User"]["id"].ToString());
         
            SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connStr"].ToString());
            SqlCommand myCmd = new SqlCommand("select * from zenravel_user_list where id=@id", conn);
            myCmd.Parameters.AddWithValue("@id", uid);
            conn.Open();
            SqlDataReader myReader = myCmd.ExecuteReader();
            // Only one row can match the id, so a single Read is enough; no match leaves all four
            // fields empty.
            if (myReader.Read())
            {
           name = myReader["zenravel_name"].ToString();
                username = myReader["zenravel_user_name"].ToString();
             // Each date column is converted through its string form and reformatted to
             // year-month-day, so the time of day is dropped.
             vipdate1 = Convert.ToDateTime(myReader["zenravel_vstart_date"].ToString()).ToString("yyyy-MM-dd");
                vipdate2 = Convert.ToDateTime(myReader["zenravel_vover_date"].ToString()).ToString("yyyy-MM-dd");
            }
            myReader.Close();
            conn.Close();
            conn.Dispose();
        }
    }
}
