/*
 * Builds the admin category listing as two HTML strings that the page renders. Page_Load first
 * calls admin.valiAdmin with the login page. It then reads the top-level rows of zenravel_bizsort
 * (sortid 0) and, after each one, reads that row's children, so every parent row in sSortList is
 * followed directly by its own children. Both levels are ordered by sortorder, descending. Each
 * row carries its id into up and down links to action.aspx and into the edit and del script calls.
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
public partial class admin_bizsort : System.Web.UI.Page
{
    /// <summary>
    /// Starts empty and only grows, so with no top-level rows the table body renders nothing.
    /// </summary>
    public string sSortList="";
    /// <summary>
    /// Only top-level categories become options; child rows are added to sSortList alone.
    /// </summary>
    public string sSelect="";
    protected void Page_Load(object sender, EventArgs e)
    {
        admin.valiAdmin("login.aspx");
        SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connStr"].ToString());
        SqlCommand myCmd = new SqlCommand("select * from zenravel_bizsort where sortid=0 order by sortorder desc", conn);
        conn.Open();
        SqlDataReader dr = myCmd.ExecuteReader();
        while (dr.Read())
        {
            sSortList += "<tr><td><input type=\"text\" class=\"text02\" id=\"i" + dr["id"].ToString() + "\" value=\"" + dr["sortName"].ToString() + "\" /></td><td><a href=\"action.aspx?s=bizsortup&id=" + dr["id"].ToString() + "\"><img src=\"images/up.gif\" border=\"0\" /></a>&nbsp;<a href=\"action.aspx?s=bizsortdown&id=" + dr["id"].ToString() + "\"><img src=\"images/down.gif\" border=\"0\" /></a></td><td><input type=\"button\" onclick=\"edit('" + dr["id"].ToString() + "')\" value=\"修改\" /><input type=\"button\" onclick=\"del('" + dr["id"].ToString() + "')\" value=\"删除\" /></td></tr>";

            sSelect += "<option value=\"" + dr["id"] + "\">" + dr["sortname"].ToString() + "</option>";

            // The outer reader is still open on conn, so the child query for this parent runs on
            // its own connection, opened and disposed once per parent row.
            SqlConnection conn2 = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connStr"].ToString());
            SqlCommand myCmd2 = new SqlCommand("select * from zenravel_bizsort where sortid=@sortid order by sortorder desc", conn2);
            myCmd2.Parameters.AddWithValue("@sortid", dr["id"].ToString());
            conn2.Open();
            SqlDataReader dr2 = myCmd2.ExecuteReader();
            while (dr2.Read())
            {
                // The leading non-breaking spaces indent child rows under their parent. Children
                // of children are never queried, so the list is at most two levels deep.
                sSortList += "<tr><td>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<input type=\"text\" class=\"text02\" id=\"i" + dr2["id"].ToString() + "\" value=\"" + dr2["sortName"].ToString() + "\" /></td><td><a href=\"action.aspx?s=bizsortup&id=" + dr2["id"].ToString() + "\"><img src=\"images/up.gif\" border=\"0\" /></a>&nbsp;<a href=\"action.aspx?s=bizsortdown&id=" + dr2["id"].ToString() + "\"><img src=\"images/down.gif\" border=\"0\" /></a></td><td><input type=\"button\" onclick=\"edit('" + dr2["id"].ToString() + "')\" value=\"修改\" /><input type=\"button\" onclick=\"del('" + dr2["id"].ToString() + "')\" value=\"删除\" /></td></tr>";


            }
            dr2.Close();
            dr2.Dispose();
            conn2.Close();
            conn2.Dispose();
        }
        dr.Close();
        dr.Dispose();
        conn.Close();
        conn.Dispose();
    }
}
