/*
 * Builds an admin listing of cities as a two-level tree from the zenravel_city table. Page_Load
 * first calls admin.valiAdmin with the login page. It then reads rows whose qth8topid is 0,
 * highest qth8order first, and under each one reads the rows whose qth8topid equals that row's id.
 * Each row becomes an HTML table row appended to sSortList, with a name box, up and down links to
 * action.aspx, and buttons calling edit and del with the row's id. Only top-level rows are also
 * added to sSelect as option elements.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Configuration;
using System.Drawing.Imaging;
using System.Security.Cryptography;

public class admin_city : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Holds HTML table rows for every top-level city and each of its children, in display order,
    /// built up by Page_Load.
    /// </summary>
    public string sSortList = "";
    /// <summary>
    /// Holds option elements for top-level cities only, so child rows never appear here.
    /// </summary>
    public string sSelect = "";
    protected acad_inc_adminTop AdminTop1;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }

    protected System.Web.HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {

        // This call comes before any database work, so the listing is built only after it returns.
        admin.valiAdmin("login.aspx");

        
        SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
        SqlCommand comm = new SqlCommand("select * from zenravel_city where qth8topid=0 order by qth8order desc", conn);

        conn.Open();
        SqlDataReader myReader = comm.ExecuteReader();
        while (myReader.Read())
        {
            // Names are HTML-encoded before they go into the value attribute, while ids are
            // inserted as ToString gives them.
            sSortList = sSortList + 
                "<tr><td><input type=\"text\" class=\"text02\" id=\"i" + myReader["id"].ToString() + "\" value=\"" + HttpUtility.HtmlEncode(myReader["qth8Name"].ToString()) + "\" /></td>" +
                "<td><a href=\"action.aspx?s=cityup&id=" + myReader["id"].ToString() + "\"><img src=\"images/up.gif\" border=\"0\" /></a>&nbsp;" +
                "<a href=\"action.aspx?s=citydown&id=" + myReader["id"].ToString() + "\"><img src=\"images/down.gif\" border=\"0\" /></a></td>" +
                "<td><input type=\"button\" onclick=\"edit('" + myReader["id"].ToString() + "')\" value=\"修改\" />" +
                "<input type=\"button\" onclick=\"del('" + myReader["id"].ToString() + "')\" value=\"删除\" /></td></tr>";

            sSelect = sSelect + "<option value=\"" + myReader["id"] + "\">" + HttpUtility.HtmlEncode(myReader["qth8name"].ToString()) + "</option>";

            // A second connection is needed because myReader still holds conn busy, and a
            // SqlConnection without multiple active result sets allows only one open reader at a
            // time.
            SqlConnection sconn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
            SqlCommand scomm = new SqlCommand("select * from zenravel_city where qth8topid=@topid order by qth8order desc", sconn);
            scomm.Parameters.AddWithValue("@topid", myReader["id"]);

            sconn.Open();
            SqlDataReader sReader = scomm.ExecuteReader();
            while (sReader.Read())
            {
                // Child rows follow their parent directly and are indented with non-breaking
                // spaces. For parent 5 with children 8 and 9, sSortList gets rows 5, 8 and 9 in
                // that order, while sSelect gets only 5.
                sSortList = sSortList +
                    "<tr><td>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<input type=\"text\" class=\"text02\" id=\"i" + sReader["id"].ToString() + "\" value=\"" + HttpUtility.HtmlEncode(sReader["qth8Name"].ToString()) + "\" /></td>" +
                "<td><a href=\"action.aspx?s=cityup&id=" + sReader["id"].ToString() + "\"><img src=\"images/up.gif\" border=\"0\" /></a>&nbsp;" +
                "<a href=\"action.aspx?s=citydown&id=" + sReader["id"].ToString() + "\"><img src=\"images/down.gif\" border=\"0\" /></a></td>" +
                "<td><input type=\"button\" onclick=\"edit('" + sReader["id"].ToString() + "')\" value=\"修改\" />" +
                "<input type=\"button\" onclick=\"del('" + sReader["id"].ToString() + "')\" value=\"删除\" /></td></tr>";
            }
            // The inner reader and its connection are released for each parent before the outer
            // loop reads the next parent.
            sReader.Close();
            sReader.Dispose();
            sconn.Close();
            sconn.Dispose();
        }
        myReader.Close();
        myReader.Dispose();
        conn.Close();
        conn.Dispose();
    }
}
