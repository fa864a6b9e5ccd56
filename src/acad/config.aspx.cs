/*
 * Loads the single site-settings row from zenravel_webconfig into the page's form controls on
 * first view, and on the save postback writes every control back with one parameterized update.
 * The two handlers must agree on how each stored value maps to a control. Text columns copy
 * straight across. qth8About passes through tools.htmlToText on load and tools.textToHtml on save.
 * The qth8s3, s5, s7, s8 and s14 flags use 0/1 codes, and some checkboxes are inverted. After a
 * save, sJs is set to an alert script.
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

public partial class admin_config : System.Web.UI.Page
{
    /// <summary>
    /// Stays empty except after btPost_ServerClick finishes its update, when it holds a script
    /// block.
    /// </summary>
    public string sJs = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on every request, postbacks included, ahead of both the form load and the save
        // handler.
        admin.valiAdmin("login.aspx");
        // Controls are filled only on first view. On a postback they keep the posted values that
        // btPost_ServerClick reads, and refilling them here would overwrite the user's edits
        // before the save runs.
        if (!Page.IsPostBack)
        {
            string sConn = ConfigurationManager.ConnectionStrings["connStr"].ToString();

            SqlConnection conn = new SqlConnection(sConn);
            // top 1 with no order by reads whichever row the server returns first; the update in
            // the save handler sets every row to the same values.
            SqlCommand cmd = new SqlCommand("select top 1 * from zenravel_webconfig", conn);

            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // If the table is empty, nothing is assigned and the controls keep whatever values
            // they start with.
            if (dr.Read())
            {
                name.Value = dr["qth8Name"].ToString();
                domain.Value = dr["qth8Domain"].ToString();
                city.Value = dr["qth8city"].ToString();

                keywords.Value = dr["qth8keywords"].ToString();
                description.Value = dr["qth8description"].ToString();
                title.Value = dr["qth8Title"].ToString();
                sitesay.Value = dr["qth8Sitesay"].ToString();

                // The stored HTML is turned back into plain text for editing; the save handler
                // reverses this with tools.textToHtml, so the two calls must stay paired.
                this.about.Value = tools.htmlToText(dr["qth8About"].ToString());

                stat.Value = dr["qth8stat"].ToString();

                tel.Value = dr["qth8tel"].ToString();
                qq.Value = dr["qth8qq"].ToString();
                ipc.Value = dr["qth8ipc"].ToString();

                sitesay1.Value = dr["qth8Sitesay1"].ToString();

                address.Value = dr["qth8Address"].ToString();
                email.Value = dr["qth8Email"].ToString();

                s1.Value = dr["qth8s1"].ToString();
                s2.Value = dr["qth8s2"].ToString();
                s4.Value = dr["qth8s4"].ToString();
                s6.Value = dr["qth8s6"].ToString();

                // qth8s3 is stored inverted: 0 checks cbS3, and any other value, including an
                // empty or null column (DBNull gives "" from ToString), leaves it unchecked. Save
                // writes 0 for checked and 1 otherwise.
                if (dr["qth8s3"].ToString() == "0")
                {
                    cbS3.Checked = true;
                }
                else
                {
                    cbS3.Checked = false;
                }
                // qth8s7 uses the direct sense: 0 clears cbS7 and any other value checks it,
                // matching the save handler's 1 for checked.
                if (dr["qth8s7"].ToString() == "0")
                {
                    cbS7.Checked = false;
                }
                else
                {
                    cbS7.Checked = true;
                }

                // Same inverted encoding as qth8s3: 0 checks cbS5.
                if (dr["qth8s5"].ToString() == "0")
                {
                    cbS5.Checked = true;
                }
                else
                {
                    cbS5.Checked = false;
                }

                // qth8s8 picks one of two radio buttons: 0 selects rbS80, and anything else
                // selects rbS81.
                if (dr["qth8s8"].ToString() == "0")
                {
                    rbS80.Checked = true;
                }
                else
                {
                    rbS81.Checked = true;
                }

                // Inverted like qth8s3 and qth8s5: 0 checks cbS14.
                if (dr["qth8s14"].ToString() == "0")
                {
                    cbS14.Checked = true;
                }
                else
                {
                    cbS14.Checked = false;
                }
            }
            dr.Close();
            conn.Close();
            conn.Dispose();
        }
    }

    /// <summary>
    /// Writes every settings column back to all rows of zenravel_webconfig, because the update has
    /// no where clause.
    /// </summary>
    protected void btPost_ServerClick(object sender, EventArgs e)
    {
        // These starting values are the defaults that blank or non-numeric input is saved as:
        // int.TryParse sets its out argument to 0 on failure, so each failed parse puts them back.
        int s1val = 48;
        int s2val = 10;
        int s3val = 0;
        int s4val = 30;
        int s5val = 0;
        int s6val = 1024;
        int s7val = 0;
        int s8val = 0;
        int s14val = 0;

        // For example, s1 posted as "abc" or blank fails to parse and is saved as 48, while "12"
        // is saved as 12. Negative numbers parse and are kept as they are.
        if (!int.TryParse(s1.Value, out s1val)) s1val = 48;
        if (!int.TryParse(s2.Value, out s2val)) s2val = 10;
        if (!int.TryParse(s4.Value, out s4val)) s4val = 30;
        if (!int.TryParse(s6.Value, out s6val)) s6val = 1024;
        // These encodings mirror Page_Load. cbS3, cbS5 and cbS14 store 0 when checked and 1 when
        // not. cbS7 stores 1 when checked. rbS80 stores 0, and any other choice stores 1.
        if (cbS3.Checked)
        {
            s3val = 0;
        }
        else
        {
            s3val = 1;
        }
        if (cbS5.Checked)
        {
            s5val = 0;
        }
        else
        {
            s5val = 1;
        }
        if (cbS7.Checked)
        {
            s7val = 1;
        }
        else
        {
            s7val = 0;
        }
        if (rbS80.Checked)
        {
            s8val = 0;
        }
        else
        {
            s8val = 1;
        }
        if (cbS14.Checked)
        {
            s14val = 0;
        }
        else
        {
            s14val = 1;
        }

        string sitesayVal = sitesay.Value;
        string sitesay1Val = sitesay1.Value;

        // Converts the plain text edited in the about box into the HTML form that Page_Load turns
        // back into text from qth8About.
        string aboutval = tools.textToHtml(this.about.Value);

        // Contact and stat fields are trimmed and bound as parameters, which need no quote escaping.
        string telVal = tel.Value.Trim();
        string qqVal = qq.Value.Trim();
        string ipcVal = ipc.Value.Trim();
        string statVal = stat.Value.Trim();

        string addressVal = address.Value.Trim();
        string emailVal = email.Value.Trim();

        string sConn = ConfigurationManager.ConnectionStrings["connStr"].ToString();

        SqlConnection conn = new SqlConnection(sConn);
        // Parameters are matched by name, so the order of the AddWithValue calls need not follow
        // the SET list, but each placeholder needs exactly one matching parameter.
        SqlCommand cmd = new SqlCommand("update zenravel_webconfig set qth8Name=@name,qth8Domain=@domain,qth8City=@city,qth8Keywords=@keywords,qth8Description=@description,qth8Title=@title,qth8Sitesay=@sitesay,qth8Sitesay1=@sitesay1,qth8about=@about,qth8tel=@tel,qth8qq=@qq,qth8ipc=@ipc,qth8stat=@stat,qth8Address=@address,qth8Email=@email,qth8s1=@s1,qth8s2=@s2,qth8s3=@s3,qth8s4=@s4,qth8s5=@s5,qth8s6=@s6,qth8S7=@s7,qth8s8=@s8,qth8s14=@s14", conn);
        // AddWithValue infers the SQL type from the .NET value, so the strings are sent as
        // nvarchar and the s values below as int.
        cmd.Parameters.AddWithValue("@name", name.Value ?? "");
        cmd.Parameters.AddWithValue("@domain", domain.Value ?? "");
        cmd.Parameters.AddWithValue("@city", city.Value ?? "");
        cmd.Parameters.AddWithValue("@keywords", keywords.Value ?? "");
        cmd.Parameters.AddWithValue("@description", description.Value ?? "");
        cmd.Parameters.AddWithValue("@title", title.Value ?? "");
        cmd.Parameters.AddWithValue("@sitesay", sitesayVal ?? "");
        cmd.Parameters.AddWithValue("@sitesay1", sitesay1Val ?? "");
        cmd.Parameters.AddWithValue("@about", aboutval ?? "");
        cmd.Parameters.AddWithValue("@tel", telVal ?? "");
        cmd.Parameters.AddWithValue("@qq", qqVal ?? "");
        cmd.Parameters.AddWithValue("@ipc", ipcVal ?? "");
        cmd.Parameters.AddWithValue("@stat", statVal ?? "");
        cmd.Parameters.AddWithValue("@address", addressVal ?? "");
        cmd.Parameters.AddWithValue("@email", emailVal ?? "");
        cmd.Parameters.AddWithValue("@s1", s1val);
        cmd.Parameters.AddWithValue("@s2", s2val);
        cmd.Parameters.AddWithValue("@s3", s3val);
        cmd.Parameters.AddWithValue("@s4", s4val);
        cmd.Parameters.AddWithValue("@s5", s5val);
        cmd.Parameters.AddWithValue("@s6", s6val);
        cmd.Parameters.AddWithValue("@s7", s7val);
        cmd.Parameters.AddWithValue("@s8", s8val);
        cmd.Parameters.AddWithValue("@s14", s14val);

        conn.Open();
        cmd.ExecuteNonQuery();
        conn.Close();
        conn.Dispose();

        // Reached only after ExecuteNonQuery returns; a database exception propagates before this
        // line and leaves sJs empty.
        sJs = "<script>alert(\"修改成功!\")</script>";

    }
}
