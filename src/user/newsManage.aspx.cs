/*
 * Shows a VIP user's news items one page at a time. These are zenravel_commodity rows with
 * messsort 2, ordered by num descending; they become table rows in messStr, with a pager in
 * pageStr. All of the user's matching rows are loaded into a DataSet, and only the slice for page
 * p is turned into HTML. The view link depends on webinfo.s7: "0" gives a /company/show_ path, any
 * other value a show.aspx link on the user's own subdomain. After a non-empty list, the page URL
 * is kept for a day in a cookie named jump.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;


public partial class user_newsManage : System.Web.UI.Page
{
    public int pageCount = 0;
    public int pageSize = 12;
    public string messStr="",uid="",pageStr="",user_name="",sWebName="",sWebDomain="";
    protected void Page_Load(object sender, EventArgs e)
    {
        string jumpUrl = "/login/?jump=" + Server.UrlEncode("/user/newsManage.aspx");
        if (!tools.valiUser())
        {
            Response.Redirect(jumpUrl);
            Response.End();
        }
        else
        {
            webinfo infoArray = new webinfo();
            sWebDomain = infoArray.domain;
            sWebName = infoArray.name;
            string companyIndexStyle = infoArray.s7;
            int p = 1;
            // TryParse leaves p at 0 when p is missing or not numeric, and the next line lifts
            // that to 1, as it does for negative values.
            int.TryParse(tools.requestQueryString("p"), out  p);
            if (p < 1) p = 1;
            uid = tools.valiString(Request.Cookies["qth8User"]["id"].ToString());
            if (!tools.valiVip(uid))
            {
                Response.Redirect("vip.aspx");
                Response.End();
            }
            string domainname = "http://www." + Request.Cookies["qth8User"]["username"].ToString()+"."+sWebDomain;

            SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connStr"].ToString());
            DataSet ds = new DataSet();
            SqlDataAdapter sda = new SqlDataAdapter();
            sda.SelectCommand = new SqlCommand("select * from zenravel_commodity where uid=@uid and messsort=2 order by num desc", conn);
            sda.SelectCommand.Parameters.AddWithValue("@uid", uid);
            // Fill opens the connection itself and closes it again, which is why conn is never
            // opened or closed here.
            sda.Fill(ds, "mess");
                    if (ds.Tables["mess"].Rows.Count > 0)
                    {
                        DataTable dt = ds.Tables["mess"];
                        // Rounds up so a partial last page counts: 25 rows at 12 per page give
                        // ceil(2.08) = 3 pages.
                        pageCount = Convert.ToInt32(Math.Ceiling((Convert.ToDouble(dt.Rows.Count) / pageSize)));
                        // Page 3 starts at row 24; with 25 rows, the loop renders row 24 and then
                        // stops at the break. If p is past the last page, the first check fails,
                        // no rows render, and the pager still shows.
                        int startIndex = (p - 1) * pageSize;

                        for (int i = 0; i < pageSize; i++)
                        {
                            if (startIndex + i < dt.Rows.Count)
                            {
                                string tableClass = "";
                                // Odd i values get the messTd class, so shading alternates within
                                // each page starting with its second row.
                                if (i % 2 != 0)
                                {
                                    tableClass = "class=\"messTd\"";
                                }
                                string aid = dt.Rows[startIndex + i]["id"].ToString();
                             
                                string sort2p = "";
                                // A sort2 value of "1" shows the title in red; any other value
                                // leaves it plain.
                                if (dt.Rows[startIndex + i]["sort2"].ToString() == "1")
                                {
                                    sort2p = " style=\"color:#ff0000\"";
                                }
                                string urlPath="";
                                if (companyIndexStyle == "0")
                                {
                                    // The static path joins the uid and the row id; for example,
                                    // uid 7 and id 42 give /company/show_7_42.html.
                                    urlPath = "/company/show_" + uid + "_" + dt.Rows[startIndex + i]["id"].ToString() + ".html";
                                }
                                else
                                {
                                    urlPath = domainname + "/show.aspx?mid=" + aid;
                                }

                                messStr += "<tr " + tableClass + "><td>" + dt.Rows[startIndex + i]["sort"].ToString() + "</td><td" + sort2p + ">" + dt.Rows[startIndex + i]["title"].ToString() + "</td><td><a href=\"action.aspx?s=newsUp&id=" + aid + "\" title=\"上移\"><img src=\"images/up.gif\" border=\"0\" /></a>&nbsp;<a href=\"action.aspx?s=newsDown&id=" + aid + "\" title=\"下移\"><img src=\"images/down.gif\" border=\"0\" /></a></td><td class=\"operation\"><a href=\"" + urlPath + "\" target=\"_blank\">[查看]</a>&nbsp;&nbsp;<a href=\"editNews.aspx?id=" + aid + "\">[修改]</a>&nbsp;&nbsp;<a href=\"action.aspx?s=delmess&id=" + aid + "\">[删除]</a></td></tr>\n";
                            }
                            else
                            {
                                break;
                            }
                        }

                        int pre;
                        // The previous and next links are clamped to the first and last pages:
                        // with p = 3 of 3, pre is 2 and next stays 3.
                        if (p == 1) pre = 1;
                        else pre = p - 1;

                        int next;
                        if (p >= pageCount) next = pageCount;
                        else next = p + 1;
                        pageStr = "共" + pageCount + "页/当前" + p + "页&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"newsManage.aspx?p=1\">首页</a>&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"newsManage.aspx?p=" + pre + "\">上一页</a>&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"newsManage.aspx?p="+next+"\">下一页</a>&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"newsManage.aspx?p=" + pageCount + "\">尾页</a>";
                        
                        // Set only when there are rows to show, so it always points at a real page
                        // number of this list.
                        Response.Cookies["jump"].Value = "/user/newsManage.aspx?p=" + p;
                        Response.Cookies["jump"].Expires = DateTime.Now.AddDays(1);
                    }
                    else
                    {
                        // With no news, a single row spans all four columns, pageStr stays empty
                        // and the jump cookie is not written.
                        messStr = "<tr><td colspan=\"4\">没有信息</td></tr>";
                    }
                
        }
    }
    
}
