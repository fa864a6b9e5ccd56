/*
 * User-management header control that reads the user id from the qth8User cookie and loads that
 * row from zenravel_user_list. It exposes a status label, the user name and a company link as
 * public strings for the markup.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

public partial class inc_userManageTop : System.Web.UI.UserControl
{
    public string userState = "", userName = "";
    public string uid = "";
    public string domain = "";
    public string sCompanyUrl="";
    protected void Page_Load(object sender, EventArgs e)
    {
        webinfo item = new webinfo();

        domain = item.domain;
        string sPageMode = item.s7;
        // The id is read from the id subkey of the qth8User cookie and is bound below as the @id
        // parameter.
        uid = tools.valiString(Request.Cookies["qth8User"]["id"].ToString());
        SqlConnection myconn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
        SqlCommand myCommand = new SqlCommand("select id,power,zenravel_user_name,zenravel_name from zenravel_user_list where id=@id", myconn);
        myCommand.Parameters.AddWithValue("@id", uid);
        myconn.Open();
        SqlDataReader myReader = myCommand.ExecuteReader();
        // If no row matches, userState, userName and sCompanyUrl keep their empty defaults.
        if (myReader.Read())
        {

            // A power of "0" gives the color3 approved label. Otherwise, a filled zenravel_name
            // gives the color2 awaiting-review label, and an empty one gives the color1
            // complete-your-profile label.
            if (myReader["power"].ToString() == "0") userState = "<span class=\"color3\">已审核</span>";
            else
            {
                if (myReader["zenravel_name"].ToString() != "") userState = "<span class=\"color2\">等待审核中</span>";
                else userState = "<span class=\"color1\">请完善资料</span>";
            }

            userName = myReader["zenravel_user_name"].ToString();
            if (sPageMode == "0") sCompanyUrl = "<a href=\"http://www." + domain + "/company/company_" + uid + ".html\" target=\"_blank\">www." + domain + "/company/company_" + uid + ".html</a>";
            else sCompanyUrl = "<a href=\"http://www." + userName + "." + domain + "\" target=\"_blank\">www." + userName + "." + domain + "</a>";

        }
        myReader.Close();
        myReader.Dispose();
        myconn.Close();
        myconn.Dispose();
    }
}
