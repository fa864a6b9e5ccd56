/*
 * Builds a site map by appending HTML strings to the sitemap control's InnerHtml. Page_Load reads
 * name, domain and city from webinfo, then queries zenravel_sort for top-level categories and, for
 * each, its children, emitting an h3 per parent and a ul of links for its children. The same
 * two-level walk runs over zenravel_bizsort, then fixed register and about links close the map.
 * The DataSet tables sort and sortTemp are reused across queries and cleared between fills.
 */
using System;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
/// <summary>
///网站地图页面处理文件
/// </summary>
public partial class Sitemap : System.Web.UI.Page
{
    public string sWebName = "";
    public string sWebDomain = "";
    public string sWebCity = "";
    public string sAboutLeft = "";
    protected inc_top top;
    /// <summary>
    /// Receives all generated markup; every step appends with +=, so the order of the code is the
    /// order on the page.
    /// </summary>
    protected HtmlGenericControl sitemap;
    protected inc_foot foot;
    
    protected void Page_Load(object sender, EventArgs e)
    {


        /*获取系统配置的关键词*/
        webinfo mywebinfo = new webinfo();
        sWebName = mywebinfo.name ;
        sWebDomain = mywebinfo.domain ;
        sWebCity = mywebinfo.city;
        ////////对于左侧栏目的载入
        sAboutLeft = tools.getTemplate("/template/aboutLeft.html");


        //////输出分类信息/////////////
        SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connstr"].ToString());
        DataSet ds = new DataSet();
        SqlDataAdapter da = new SqlDataAdapter();
        // Top-level rows have sortid 0; descending sortorder puts the highest sortorder first.
        da.SelectCommand = new SqlCommand("select * from zenravel_sort where sortid=0 order by sortorder desc", conn);
        da.Fill(ds, "sort");
        sitemap.InnerHtml += "<h2 class=\"sm01\"><a href=\"http://www." + sWebDomain + "/s0_a0_m0_p1.html\" target=\"_blank\">分类信息</a></h2>\r\n";
 

        for (int i = 0; i < ds.Tables["sort"].Rows.Count; i++)
        { 
             // For a parent with id 3, name X and city C this links to /s3_a0_m0_p1.html with the
             // text C + X + 信息.
             sitemap.InnerHtml += "<h3 class=\"sm02\"><a href=\"http://www." + sWebDomain + "/s" + ds.Tables["sort"].Rows[i]["id"].ToString() + "_a0_m0_p1.html\" target=\"_blank\">" + sWebCity + ds.Tables["sort"].Rows[i]["sortname"].ToString() + "信息</a></h3>";

             // A new command per parent starts with an empty Parameters collection, so only this
             // parent's @sortid is bound.
             da.SelectCommand = new SqlCommand("select * from zenravel_sort where sortid=@sortid order by sortorder desc", conn);
             da.SelectCommand.Parameters.AddWithValue("@sortid", ds.Tables["sort"].Rows[i]["id"]);
             da.Fill(ds, "sortTemp");
             sitemap.InnerHtml += "<ul class=\"sm03\">\r\n";
             for (int k = 0; k < ds.Tables["sortTemp"].Rows.Count; k++)
             {
                 // Child text combines city, parent name and child name, so child Y under parent X
                 // reads C + X + Y + 信息.
                 sitemap.InnerHtml += "<li><a href=\"http://www." + sWebDomain + "/s" + ds.Tables["sortTemp"].Rows[k]["id"].ToString() + "_a0_m0_p1.html\" target=\"_blank\">" + sWebCity + ds.Tables["sort"].Rows[i]["sortname"].ToString() + ds.Tables["sortTemp"].Rows[k]["sortname"].ToString() + "信息</a></li>\r\n";
             }
            // Fill appends rows to an existing table, so without this Clear the next parent's list
            // would also show earlier children.
            ds.Tables["sortTemp"].Clear() ;
            sitemap.InnerHtml += "<div class=\"clear\"></div></ul>";
        }
        ////////输出商家信息分类///////////
        sitemap.InnerHtml += "<h2><a href=\"http://www." + sWebDomain + "/biz/\" target=\"_blank\">商家名录</a></h2>\r\n";
        da.SelectCommand = new SqlCommand("select * from zenravel_bizsort where sortid=0 order by sortorder desc", conn);
        // Clearing sort before refilling keeps the classified categories from being rendered again
        // as business categories.
        ds.Tables["sort"].Clear();
        da.Fill(ds, "sort");
        for (int i = 0; i < ds.Tables["sort"].Rows.Count; i++)
        {
            // Business links pass the category id in the s query parameter and leave a empty.
            sitemap.InnerHtml += "<h3><a href=\"http://www." + sWebDomain + "/biz/?s=" + ds.Tables["sort"].Rows[i]["id"].ToString() + "&a=\" target=\"_blank\">" + sWebCity + ds.Tables["sort"].Rows[i]["sortname"].ToString() + "商家信息</a></h3>";
            da.SelectCommand = new SqlCommand("select * from zenravel_bizsort where sortid=@sortid order by sortorder desc", conn);
            da.SelectCommand.Parameters.AddWithValue("@sortid", ds.Tables["sort"].Rows[i]["id"]);
            da.Fill(ds, "sortTemp");
            sitemap.InnerHtml += "<ul>";
            for (int k = 0; k < ds.Tables["sortTemp"].Rows.Count; k++)
            {
                // Unlike the classified list, business child text leaves out the parent name: city
                // + child name + 商家信息.
                sitemap.InnerHtml += "\r\n<li><a href=\"http://www." + sWebDomain + "/biz/?s=" + ds.Tables["sortTemp"].Rows[k]["id"].ToString() + "&a=\" target=\"_blank\">" + sWebCity + ds.Tables["sortTemp"].Rows[k]["sortname"].ToString() + "商家信息</a></li>";
            }
            // As with the earlier Clear, the next parent's Fill would otherwise add to these rows.
            ds.Tables["sortTemp"].Clear();
            sitemap.InnerHtml += "<div class=\"clear\"></div></ul>";
        }


        /////输出固定信息
        sitemap.InnerHtml += "<h2><a href=\"http://www." + sWebDomain + "/register/\" target=\"_blank\">注册加入商家</a></h2><h2><a href=\"http://www." + sWebDomain + "/about/index.aspx\" target=\"_blank\">关于我们</a></h2>";

    }
}
