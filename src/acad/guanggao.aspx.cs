/*
 * Edits nine text slots, qth8ad1 through qth8ad9, in zenravel_webconfig. On first view the slots
 * are loaded from the first row returned into the ad1–ad9 controls. The post handler writes all
 * nine back in one update and then sets sJs to an alert script.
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

public partial class admin_guanggao : System.Web.UI.Page
{
    public string sJs = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        admin.valiAdmin("login.aspx");
        // Loading only on first view lets the posted slot values reach btPost_ServerClick instead
        // of being replaced by the stored ones.
        if (!Page.IsPostBack)
        {
            string sConn = ConfigurationManager.ConnectionStrings["connStr"].ToString();

            SqlConnection conn = new SqlConnection(sConn);
            // top 1 with no order by reads whichever row comes first; if the table is empty, the
            // controls keep the values they start with.
            SqlCommand cmd = new SqlCommand("select top 1 * from zenravel_webconfig", conn);

            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                ad1.Value = dr["qth8ad1"].ToString();
                ad2.Value = dr["qth8ad2"].ToString();
                ad3.Value = dr["qth8ad3"].ToString();
                ad4.Value = dr["qth8ad4"].ToString();
                ad5.Value = dr["qth8ad5"].ToString();
                ad6.Value = dr["qth8ad6"].ToString();
                ad7.Value = dr["qth8ad7"].ToString();
                ad8.Value = dr["qth8ad8"].ToString();
                ad9.Value = dr["qth8ad9"].ToString();
            }
            dr.Close();
            conn.Close();
            conn.Dispose();
        }
    }

    /// <summary>
    /// Saves all nine slots at once. Each value is trimmed, then bound as a
    /// parameter. The update has no where clause, so it sets every row of the table.
    /// </summary>
    protected void btPost_ServerClick(object sender, EventArgs e)
    {

        // Trim removes only leading and trailing whitespace, so " <b>x</b> " is stored as
        // "<b>x</b>", with the inner content kept as typed.
        string ad1val = ad1.Value.Trim();
        string ad2val = ad2.Value.Trim();
        string ad3val = ad3.Value.Trim();
        string ad4val = ad4.Value.Trim();
        string ad5val = ad5.Value.Trim();
        string ad6val = ad6.Value.Trim();
        string ad7val = ad7.Value.Trim();
        string ad8val = ad8.Value.Trim();
        string ad9val = ad9.Value.Trim();

        string sConn = ConfigurationManager.ConnectionStrings["connStr"].ToString();

        SqlConnection conn = new SqlConnection(sConn);
        // A slot left blank is saved as an empty string. No slot
        // is skipped.
        SqlCommand cmd = new SqlCommand("update zenravel_webconfig set qth8ad1=@ad1,qth8ad2=@ad2,qth8ad3=@ad3,qth8ad4=@ad4,qth8ad5=@ad5,qth8ad6=@ad6,qth8ad7=@ad7,qth8ad8=@ad8,qth8ad9=@ad9", conn);
        cmd.Parameters.AddWithValue("@ad1", ad1val ?? "");
        cmd.Parameters.AddWithValue("@ad2", ad2val ?? "");
        cmd.Parameters.AddWithValue("@ad3", ad3val ?? "");
        cmd.Parameters.AddWithValue("@ad4", ad4val ?? "");
        cmd.Parameters.AddWithValue("@ad5", ad5val ?? "");
        cmd.Parameters.AddWithValue("@ad6", ad6val ?? "");
        cmd.Parameters.AddWithValue("@ad7", ad7val ?? "");
        cmd.Parameters.AddWithValue("@ad8", ad8val ?? "");
        cmd.Parameters.AddWithValue("@ad9", ad9val ?? "");

        conn.Open();
        cmd.ExecuteNonQuery();
        conn.Close();
        conn.Dispose();

        // Set only after the update returns without an exception.
        sJs = "<script>alert(\"修改成功!\")</script>";
    }
}
