/*
 * Builds two HTML strings for the category admin page on every request, postbacks included.
 * sSortList gets one table row per category, with a name box and up, down, edit and delete
 * controls. sSelect gets option tags for top-level categories only. Each parent's children are
 * listed straight after it and indented, and each level is ordered by sortorder descending.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class admin_sort : System.Web.UI.Page
{
    /// <summary>
    /// Starts empty for each page instance and grows by string concatenation across both loops.
    /// </summary>
    public string sSortList = "";
    /// <summary>
    /// Receives top-level categories only, never children.
    /// </summary>
    public string sSelect = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        admin.valiAdmin("login.aspx");

        SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
        SqlCommand cmd = new SqlCommand("select * from zenravel_sort where sortid=0 order by sortorder desc", conn);

        conn.Open();
        SqlDataReader dr = cmd.ExecuteReader();
        while (dr.Read())
        {
            // The input's id is "i" followed by the category id, for example "i7" for id 7. The
            // same id goes into the up and down links to action.aspx and into the edit and del
            // calls.
            sSortList += "<tr><td><input type=\"text\" class=\"text02\" id=\"i" + dr["id"].ToString() + "\" value=\"" + HttpUtility.HtmlAttributeEncode(dr["sortName"].ToString()) + "\" /></td><td><a href=\"action.aspx?s=sortup&id=" + dr["id"].ToString() + "\"><img src=\"images/up.gif\" border=\"0\" /></a>&nbsp;<a href=\"action.aspx?s=sortdown&id=" + dr["id"].ToString() + "\"><img src=\"images/down.gif\" border=\"0\" /></a></td><td><input type=\"button\" onclick=\"edit('" + dr["id"].ToString() + "')\" value=\"修改\" /><input type=\"button\" onclick=\"del('" + dr["id"].ToString() + "')\" value=\"删除\" /></td></tr>";

            sSelect += "<option value=\"" + dr["id"] + "\">" + HttpUtility.HtmlEncode(dr["sortname"].ToString()) + "</option>";

            // A second connection is opened for each parent because dr still holds the one open
            // reader on conn.
            SqlConnection conn1 = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
            SqlCommand cmd1 = new SqlCommand("select * from zenravel_sort where sortid=@sortid order by sortorder desc", conn1);
            cmd1.Parameters.AddWithValue("@sortid", dr["id"]);

            conn1.Open();
            SqlDataReader dr1 = cmd1.ExecuteReader();
            while (dr1.Read())
            {
                // Six non-breaking spaces indent child rows under their parent; children get no
                // option in sSelect.
                sSortList += "<tr><td>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<input type=\"text\" class=\"text02\" id=\"i" + dr1["id"].ToString() + "\" value=\"" + HttpUtility.HtmlAttributeEncode(dr1["sortName"].ToString()) + "\" /></td><td><a href=\"action.aspx?s=sortup&id=" + dr1["id"].ToString() + "\"><img src=\"images/up.gif\" border=\"0\" /></a>&nbsp;<a href=\"action.aspx?s=sortdown&id=" + dr1["id"].ToString() + "\"><img src=\"images/down.gif\" border=\"0\" /></a></td><td><input type=\"button\" onclick=\"edit('" + dr1["id"].ToString() + "')\" value=\"修改\" /><input type=\"button\" onclick=\"del('" + dr1["id"].ToString() + "')\" value=\"删除\" /></td></tr>";
            }
            dr1.Close();
            dr1.Dispose();

            conn1.Close();
            conn1.Dispose();
        }
        dr.Close();
        dr.Dispose();

        conn.Close();
        conn.Dispose();
    }
}
