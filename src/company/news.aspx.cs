/*
 * Builds a paged news list for a company site. The company and its template style come from the
 * request's domain, news.html is loaded, and a commented list block in it is filled with one copy
 * per database row. Three queries on one connection give the row count, the cut-off for the
 * requested page and that page's rows. The count then drives the page-link bar written into
 * ${cPage}. A uid of "-1" or a vip of "0" redirects instead.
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
using System.Text.RegularExpressions;

public partial class news : System.Web.UI.Page
{
    /// <summary>
    /// Renders a page of the company's news list (messsort=2) from news.html. It pages the same
    /// table and placeholders as the product list, and its links point to show pages.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        string s = Server.UrlEncode(tools.requestQueryString("s"));
        string p = tools.requestQueryString("p");
        string uid;
        string pageStyle;
        string vip;
        // One lookup gives the uid, the template style (also used for the nopic.gif path below)
        // and the vip flag.
        uid = tools.domainToUid(out pageStyle, out vip);

        // With an empty uid the method writes nothing to the response.
        if (uid != "")
        {
            if (uid == "-1")
            {
                System.Web.HttpContext.Current.Response.Redirect("http://" + HttpContext.Current.Request.ServerVariables["server_name"].ToString()+"/tishi.htm"); 
                System.Web.HttpContext.Current.Response.End();
                return;
            }
            if (vip == "0")
            {
                System.Web.HttpContext.Current.Response.Redirect("http://" + HttpContext.Current.Request.ServerVariables["server_name"].ToString()+"/tishi.htm"); 
                System.Web.HttpContext.Current.Response.End();
                return;
            }
            string Html = template.action(uid,pageStyle, "news.html");
            string RegexStr;
            // Takes the first HTML comment that contains ${cNewsList,N}; because of [^!], neither
            // side of the placeholder may contain a '!', so
            // <!--<li>${pTitle,20}</li>${cNewsList,5}--> matches but a block holding a '!' does
            // not.
            RegexStr = Regex.Match(Html, "<!--[^!]*?\\${cNewsList,\\d+}[^!]*?-->").ToString();
            // Without a list block no database work happens and news.html is written as loaded,
            // ${cPage} included.
            if (RegexStr != "")
            {
                // One connection serves the count, cut-off and list queries and is closed only
                // after the paging bar is built.
                SqlConnection myConn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                myConn.Open();
                int getTopNum;
                getTopNum = 0;


                // N taken from ${cNewsList,N} is both the page size and the divisor for the page
                // count, so 0 raises a divide-by-zero.
                int.TryParse(Regex.Match(Regex.Match(RegexStr, "{cNewsList,\\d+}").ToString(), "\\d+").ToString(), out getTopNum);


                string GetHtml;
                // Stripping the comment markers and the placeholder leaves the per-row HTML; for
                // the example block above it is <li>${pTitle,20}</li>.
                GetHtml = RegexStr.Replace("<!--", "").Replace("-->", "").Replace("${cNewsList," + getTopNum.ToString() + "}", "");
                string uSQL;

                string strSort;
                int p1;
                p1 = 1;

                strSort = tools.requestQueryString("s");


                // messsort=2 keeps only news rows of the shared zenravel_commodity table; the uid
                // is placed in the SQL text as it was returned.
                uSQL = " and messsort=2";
                // A sort of "0" or empty means unfiltered. "0" is kept for the paging links, and
                // @sort is bound even when the query does not use it.
                if (strSort != "" && strSort != "0")
                {
                    uSQL += " and sort=@sort";
                }
                else
                {
                    strSort = "0";
                }


                // A non-numeric or non-positive p falls back to page 1.
                int.TryParse(tools.requestQueryString("p"), out p1);

                if (p1 <= 0)
                {
                    p1 = 1;
                }
                // The count uses the same uid, messsort and sort filter as the list query and
                // feeds the page total.
                SqlCommand myCmdPages = new SqlCommand("select count(*) from zenravel_commodity where uid=" + uid + uSQL, myConn);
                myCmdPages.Parameters.AddWithValue("@sort", strSort);
                int countAll;
                string getMinNum;
                countAll = Convert.ToInt32(myCmdPages.ExecuteScalar().ToString());
                string newsSQl;
                newsSQl = "";
                // Page 1 needs no cut-off and simply reads the top N rows by num.
                if (p1 == 1)
                {
                    newsSQl = "select top " + getTopNum.ToString() + " * from zenravel_commodity where uid=" + uid + uSQL + " order by num desc";
                }
                else
                {
                    // Keyset paging: the next N rows come below the smallest num of the first
                    // (p-1)*N rows. Example: with N=5 and p=2, the cut is over the top 5 rows.
                    // Duplicate num values skip rows.
                    getMinNum = "0";
                    int temp_i;
                    // temp_i is the number of rows on all earlier pages.
                    temp_i = (p1 - 1) * getTopNum;

                    myCmdPages = new SqlCommand("select min(num) from zenravel_commodity where id in(select top " + temp_i.ToString() + " id from zenravel_commodity where uid=" + uid + uSQL + " order by num desc)", myConn);
                    myCmdPages.Parameters.AddWithValue("@sort", strSort);
                    getMinNum = myCmdPages.ExecuteScalar().ToString();
                    // With no matching rows min() is NULL, which prints as an empty string, so 0
                    // is used; a page past the end gets the lowest num and comes out empty.
                    if (getMinNum == "") { getMinNum = "0"; }
                    newsSQl = "select top " + getTopNum.ToString() + " * from zenravel_commodity where uid=" + uid + uSQL + " and num<" + getMinNum + " order by num desc";
                }
                // The list query also carries @sort, which is needed only when the sort filter was
                // added.
                myCmdPages = new SqlCommand(newsSQl, myConn);
                myCmdPages.Parameters.AddWithValue("@sort", strSort);

                SqlDataReader myRead = myCmdPages.ExecuteReader();
                string ReturnHtml = "";
                string GetHtmlTem;
                GetHtmlTem = GetHtml;
                string PicPath;

                string ReturnTmpStr;
                int maxLen;
                string ReplaceBackStr;
                while (myRead.Read())
                {
                    // The block is reset for every row so one row's values never leak into the
                    // next.
                    GetHtml = GetHtmlTem;
                    // The default picture lives in the template style's images folder; a stored
                    // pic_path replaces it and is made root-relative with a leading slash.
                    PicPath = "/company/template/" + pageStyle + "/images/nopic.gif";

                    if (myRead["pic_path"].ToString() != "")
                    {
                        PicPath = "/" + myRead["pic_path"].ToString();
                    }
                    // Each row links to its detail page in the form /company/show_{uid}_{id}.html.
                    GetHtml = GetHtml.Replace("${pLink}", "/company/show_" + uid + "_" + myRead["id"].ToString() + ".html");
                    // ms_date is turned into a string and parsed back, so it must parse under the
                    // current culture; the output is yyyy-MM-dd.
                    GetHtml = GetHtml.Replace("${pDate}", Convert.ToDateTime(myRead["ms_date"].ToString()).ToString("yyyy-MM-dd"));
                    GetHtml = GetHtml.Replace("${pSort}", myRead["sort"].ToString());
                    GetHtml = GetHtml.Replace("${pPic}", PicPath);
                    GetHtml = GetHtml.Replace("${pPrice}", myRead["price"].ToString());

                    // Only the first ${pTitle,N} is measured, but Replace swaps every copy of that
                    // exact text. Example: with ${pTitle,20} a 30-character title passes through
                    // tools.htmlToText and keeps its first 20 characters; with ${pTitle,0} the raw
                    // title goes in unchanged.
                    ReturnTmpStr = Regex.Match(GetHtml, "\\$\\{pTitle,[\\d]+\\}").ToString();
                    if (ReturnTmpStr != "")
                    {


                        maxLen = 0;

                        int.TryParse(Regex.Match(ReturnTmpStr, "\\d+").ToString(), out maxLen);

                        ReplaceBackStr = myRead["title"].ToString();
                        if (maxLen != 0)
                        {
                            ReplaceBackStr = tools.htmlToText(ReplaceBackStr);
                            if (ReplaceBackStr.Length > maxLen)
                            {
                                ReplaceBackStr = ReplaceBackStr.Substring(0, maxLen);
                            }
                        }
                        GetHtml = GetHtml.Replace(ReturnTmpStr, ReplaceBackStr);
                    }



                    // Content follows the same rule as the title: N caps the converted text, and 0
                    // inserts the stored content as it is.
                    ReturnTmpStr = Regex.Match(GetHtml, "\\$\\{pContent,[\\d]+\\}").ToString();
                    if (ReturnTmpStr != "")
                    {


                        maxLen = 0;

                        int.TryParse(Regex.Match(ReturnTmpStr, "\\d+").ToString(), out maxLen);

                        ReplaceBackStr = myRead["content"].ToString();
                        if (maxLen != 0)
                        {
                            ReplaceBackStr = tools.htmlToText(ReplaceBackStr);
                            if (ReplaceBackStr.Length > maxLen)
                            {
                                ReplaceBackStr = ReplaceBackStr.Substring(0, maxLen);
                            }
                        }
                        GetHtml = GetHtml.Replace(ReturnTmpStr, ReplaceBackStr);
                    }
                    // Rows are appended in query order, num descending.
                    ReturnHtml = ReturnHtml + GetHtml;
                }
                // The whole commented block, markers included, is replaced by the built rows, so a
                // page with no rows removes it entirely.
                Html = Html.Replace(RegexStr, ReturnHtml);
                myRead.Close();

                int allPageInt;
                // Ceiling division: 11 items at N=5 gives 2 pages plus a remainder of 1, so 3
                // pages.
                allPageInt = countAll / getTopNum;
                float allPageIntFloat;
                allPageIntFloat = countAll % getTopNum;
                if (allPageIntFloat > 0)
                {
                    allPageInt = allPageInt + 1;
                }
                int pst;
                int pen;
                // Shows at most 12 page links starting 6 before the current page, clipped at 1 and
                // at the last page.
                if ((p1 - 6) < 1)
                {
                    pst = 1;
                }
                else
                {
                    pst = p1 - 6;
                }
                // Example: p=10 with 12 pages gives pst=4, and since 4+11 exceeds 12 the window
                // ends at 12.
                if ((pst + 11) > allPageInt)
                {
                    pen = allPageInt;
                }
                else
                {
                    pen = pst + 11;
                }
                string Cpage;
                // The label reads 第p/total页; with no rows it shows page 1 of 0.
                Cpage = "<div class=\"pn\">第" + p1 + "/" + allPageInt + "页</div>";
                // Every link keeps the sort in news_{uid}_{sort}_{page}.html, with sort "0"
                // meaning unfiltered; this first link goes to page 1.
                Cpage = Cpage + "<div class=\"pn\"><a href=\"/company/news_" + uid + "_" + Server.UrlEncode(strSort) + "_1.html\">首页</a></div>";
                int i1;

                // With no rows pen is 0 and pst is 1, so the loop adds no page numbers.
                for (i1 = pst; i1 <= pen; i1++)
                {
                    // The current page gets the extra pnc class.
                    if (i1 == p1)
                    {
                        Cpage = Cpage + "<div class=\"pn pnc\"><a href=\"/company/news_" + uid + "_" + Server.UrlEncode(strSort) + "_" + i1.ToString() + ".html\">" + i1 + "</a></div>";
                    }
                    else
                    {
                        Cpage = Cpage + "<div class=\"pn\"><a href=\"/company/news_" + uid + "_" + Server.UrlEncode(strSort) + "_" + i1.ToString() + ".html\">" + i1 + "</a></div>";
                    }
                }
                // The last-page link goes to allPageInt, which is 0 when there are no rows.
                Cpage = Cpage + "<div class=\"pn\"><a href=\"/company/news_" + uid + "_" + Server.UrlEncode(strSort) + "_" + allPageInt.ToString() + ".html\">尾页</a></div>";



                // A template without ${cPage} gets no paging bar.
                Html = Html.Replace("${cPage}", Cpage);



                myConn.Close();
                myConn.Dispose();





            }

            // The finished page is the whole response; Response.End skips rendering the .aspx
            // markup.
            Response.Write(Html);
            Response.End();
        }
    }
}
