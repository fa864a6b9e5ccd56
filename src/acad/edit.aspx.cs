/*
 * Edits one zenravel_mess record chosen by the id query-string value. On first view Page_Load
 * fills the form from that record and builds two pick lists. One is categories, a two-level tree
 * from zenravel_sort; the other is top-level zenravel_city rows. Their items call the client
 * functions changesort and changeaddress. btEdit_Click reads the form back and turns the
 * "parent,child" category text and the address name into ids through tool.nameToId and
 * tools.addressToId. It then rebuilds searchText and updates the row with the same id.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class acad_edit : System.Web.UI.Page
{
    /// <summary>
    /// Empty except after btEdit_Click completes its update, when it holds an alert script.
    /// </summary>
    public string sJs = "";
    /// <summary>
    /// Set from the pic column on load and from tbPic on save, so it carries the current picture
    /// path on both kinds of request.
    /// </summary>
    public string sPicPath = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        admin.valiAdmin("login.aspx");
        if (!Page.IsPostBack)
        {
            // tId is bound as a parameter; if no row matches, the if below is skipped and the
            // controls keep their initial values.
            string tId = tools.requestQueryString("id");

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
            SqlCommand cmd = new SqlCommand("select top 1 * from zenravel_mess where id=@id", conn);
            cmd.Parameters.AddWithValue("@id", tId ?? "");

            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                // power is cast straight to bool, so the column must come back as a bit; a null
                // value makes this cast throw.
                if ((bool)dr["power"])
                {
                    rbPowerTrue.Checked = true;
                }
                else
                {
                    rbPowerFalse.Checked = true;
                }
                // rbTopFalse is checked first as the fallback. A topstate of 1, 2 or 4 then also
                // checks the matching button, and any other value, such as 3, leaves only
                // rbTopFalse checked.
                rbTopFalse.Checked = true;
                if (dr["topstate"].ToString() == "1")
                {
                    rbTopTrue.Checked = true;
                }
                if (dr["topstate"].ToString() == "2")
                {
                    rbTopTrue2.Checked = true;
                }
                if (dr["topstate"].ToString() == "4")
                {
                    rbTopTrue4.Checked = true;
                }

                tbTitle.Text = dr["title"].ToString();
                tbContent.Text = dr["content"].ToString();
                tbName.Text = dr["name"].ToString();
                tbPrice.Text = dr["price"].ToString();
                tbPic.Text = dr["pic"].ToString();
                sPicPath = dr["pic"].ToString();

                tbTel.Text = dr["tel"].ToString();
                tbPhone.Text = dr["Phone"].ToString();
                tbQq.Text = dr["qq"].ToString();

                tbTopOverDate.Text = dr["topoverdate"].ToString();

                tbDate.Text = dr["date"].ToString();
                tbOverDate.Text = dr["overdate"].ToString();
                tbTpoint.Text = dr["tpoint"].ToString();
                tbUrl.Text = dr["url"].ToString();
                // The stored address is an id. tools.idToAddress turns it into the displayed name,
                // and btEdit_Click maps it back with tools.addressToId.
                tbAddress.Text = tools.idToAddress(dr["address"].ToString());

                // Clicking either box calls the client function dis with the id of a pick list
                // built below, 'msort' or 'divAddress'.
                tbSort.Attributes.Add("onclick", "dis('msort')");
                tbAddress.Attributes.Add("onclick", "dis('divAddress')");

                int parentSortId = 0;
                // Shows the two category names joined by a comma, for example "A,B", which is the
                // same shape btEdit_Click splits.
                tbSort.Text = tool.idToName(dr["sort"].ToString(),out parentSortId) + "," + tool.idToName(dr["sort1"].ToString(), out parentSortId);
            }
            dr.Close();


            //分类
            SqlConnection conn1 = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
            // Top-level categories have sortid 0; each one's children are the rows whose sortid
            // equals its id.
            SqlCommand cmd1 = new SqlCommand("select * from zenravel_sort where sortid=0 order by sortorder desc", conn);

            conn1.Open();
            SqlDataReader dr1 = cmd1.ExecuteReader();
            while (dr1.Read())
            {
                // Each parent becomes a heading, followed by a list of its children.
                msort.InnerHtml += "<div class=\"msortt\">" + HttpUtility.HtmlEncode(dr1["sortname"].ToString()) + "</div>";

                // This query runs on conn1 while dr1 is still open on the other connection,
                // because a connection without multiple active result sets allows only one open
                // reader at a time.
                SqlCommand cmd2 = new SqlCommand("select * from zenravel_sort where sortid=@sortid order by sortorder desc", conn1);
                cmd2.Parameters.AddWithValue("@sortid", dr1["id"]);

                SqlDataReader dr2 = cmd2.ExecuteReader();
                msort.InnerHtml += "<ul class=\"ssort\">";
                while (dr2.Read())
                {
                    // A click passes "parent,child" to changesort, for example "A,B" for parent A
                    // and child B. The text is JavaScript-string-encoded for the quoted argument
                    // and then attribute-encoded for the onclick attribute.
                    msort.InnerHtml += "<li onclick=\"changesort('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(dr1["sortname"].ToString() + "," + dr2["sortname"].ToString())) + "')\">" + HttpUtility.HtmlEncode(dr2["sortname"].ToString()) + "</li>";
                }
                msort.InnerHtml += "</ul><div class=\"clear\"></div>";

                // Each child reader is closed before the next parent row, so conn1 can run the
                // next child query.
                dr2.Close();
            }
            dr1.Close();

            //所在地
            SqlCommand cmd3 = new SqlCommand("select * from zenravel_city where qth8topid=0 order by qth8order desc", conn);
            SqlDataReader dr3 = cmd3.ExecuteReader();
            divAddress.InnerHtml += "<div class=\"msortt\">所在地</div>";
            divAddress.InnerHtml += "<ul class=\"ssort\">";
            while (dr3.Read())
            {
                // Passes the city name rather than its id; btEdit_Click converts the name back
                // with tools.addressToId.
                divAddress.InnerHtml += "<li onclick=\"changeaddress('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(dr3["qth8name"].ToString())) + "')\">" + HttpUtility.HtmlEncode(dr3["qth8name"].ToString()) + "</li>";
            }
            divAddress.InnerHtml += "</ul>";


            conn1.Close();
            conn1.Dispose();

            conn.Close();
            conn.Dispose();
        }
    }

    protected void btEdit_Click(object sender, EventArgs e)
    {
        // The id is read from the query string again on postback, so the posted form must keep
        // that query string for the update to target the same row.
        string tId = tools.requestQueryString("id");

        string perVal;
        if (rbPowerTrue.Checked)
        {
            perVal = "1";
        }
        else
        {
            perVal = "0";
        }

        // Later checks win. If several top buttons report checked, the last of 1, 2 and 4 sets the
        // value, and none checked gives "0".
        string topstateVal = "0";
        if (rbTopTrue.Checked)
        {
            topstateVal = "1";
        }
        if (rbTopTrue2.Checked)
        {
            topstateVal = "2";
        }
        if (rbTopTrue4.Checked)
        {
            topstateVal = "4";
        }

        string titleval = tbTitle.Text;
        string sortval = tbSort.Text;

        // The category box is expected as "parent,child". With fewer than two parts, such as "" or
        // "A", both ids stay "0" and both names stay empty. Parts after the second are ignored.
        // The child lookup is given the parent's id as its second argument, where the parent
        // lookup is given "0".
        string[] sortNames = sortval.Split(',');
        string sortId1 = "0";
        string sortId2 = "0";
        string sortname1 = "";
        string sortname2 = "";
        if (sortNames.Length > 1)
        {
            sortId1 = tool.nameToId(sortNames[0], "0");
            sortId2 = tool.nameToId(sortNames[1], sortId1);
            sortname1 = sortNames[0];
            sortname2 = sortNames[1];
        }

        string contentval = tbContent.Text;
        string addressval = tools.addressToId(tbAddress.Text);
        string nameval = tbName.Text;

        string priceval = tbPrice.Text;
        string picval = tbPic.Text;
        sPicPath = picval;

        string telval = tbTel.Text;
        string Phoneval = tbPhone.Text;
        string qqval = tbQq.Text;
        string topoverdateval = tbTopOverDate.Text;

        string dateval = tbDate.Text;
        string overdateval = tbOverDate.Text;
        string tpointval = tbTpoint.Text;
        string urlval = tbUrl.Text;
        // Joins title, content, tel, phone, qq and the address id with no separator and keeps only
        // the first 400 characters; a 450-character join, for example, is cut to 400.
        string searchText = (titleval + contentval + telval + Phoneval + qqval + addressval);
        if (searchText.Length > 400)
        {
            searchText = searchText.Substring(0, 400);
        }

        SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
        // Only the row with the posted id is changed. If no row matches, nothing is updated and
        // sJs is still set below.
        SqlCommand cmd = new SqlCommand("update zenravel_mess set power=@power,topstate=@topstate,title=@title,sort=@sort,sort1=@sort1,sortname=@sortname,sortname1=@sortname1,content=@content,address=@address,name=@name,price=@price,pic=@pic,tel=@tel,phone=@phone,qq=@qq,topoverdate=@topoverdate,date=@date,overdate=@overdate,tpoint=@tpoint,url=@url,searchText=@searchText where id=@id", conn);
        // power and topstate are bound as strings ("1"/"0" and "0", "1", "2" or "4"), so
        // conversion to the column types is left to SQL Server.
        cmd.Parameters.AddWithValue("@power", perVal);
        cmd.Parameters.AddWithValue("@topstate", topstateVal);
        cmd.Parameters.AddWithValue("@title", titleval ?? "");
        cmd.Parameters.AddWithValue("@sort", sortId1 ?? "");
        cmd.Parameters.AddWithValue("@sort1", sortId2 ?? "");
        cmd.Parameters.AddWithValue("@sortname", sortname1);
        cmd.Parameters.AddWithValue("@sortname1", sortname2);
        cmd.Parameters.AddWithValue("@content", contentval ?? "");
        cmd.Parameters.AddWithValue("@address", addressval ?? "");
        cmd.Parameters.AddWithValue("@name", nameval ?? "");
        cmd.Parameters.AddWithValue("@price", priceval ?? "");
        cmd.Parameters.AddWithValue("@pic", picval ?? "");
        cmd.Parameters.AddWithValue("@tel", telval ?? "");
        cmd.Parameters.AddWithValue("@phone", Phoneval ?? "");
        cmd.Parameters.AddWithValue("@qq", qqval ?? "");
        cmd.Parameters.AddWithValue("@topoverdate", topoverdateval ?? "");
        cmd.Parameters.AddWithValue("@date", dateval ?? "");
        cmd.Parameters.AddWithValue("@overdate", overdateval ?? "");
        cmd.Parameters.AddWithValue("@tpoint", tpointval ?? "");
        cmd.Parameters.AddWithValue("@url", urlval ?? "");
        cmd.Parameters.AddWithValue("@searchText", searchText);
        cmd.Parameters.AddWithValue("@id", tId ?? "");

        conn.Open();
        cmd.ExecuteNonQuery();

        conn.Close();
        conn.Dispose();

        sJs = "<script>alert(\"修改成功\")</script>";
    }
}
