/*
 * Renders one business detail page chosen by the numeric id in the query string. A missing row
 * redirects to the not-found page, and a row whose power is not "0" gets a fixed error template
 * instead. Only a row with power "0" counts a visit and fills the public fields the markup prints:
 * contact details, navigation links, the outbound link, up to 100 reviews and up to 8 similar
 * businesses. One connection serves every query in turn, with each reader closed before the next
 * command starts.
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
using System.IO;
using System.Text.RegularExpressions;
public partial class biz_show_index : System.Web.UI.Page
{
    public int id = 0;
    public string sUserName = "";
    public string sVip = "";
    public string sTitle = "";
    public string sPic = "";
    public string sPhone = "";
    public string sTel = "";
    public string sQq = "";
    public string sBusinesshours = "";
    public string sAddress = "";
    public string sAbout = "";
    public string sReviewMess = "";
    public string sReviewContent = "";
    public string sRandom = "";
    public string sInfoLink = "";
    public string s12 = "";
    public string aboutBiz = "";
    public string sWebName = "";
    public string sAd = "";
    public string sWebDomain = "";
    public string sUrl = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        // An expiry of -1 minutes marks the response as already out of date, so browsers fetch the
        // page again rather than show a cached copy.
        Response.Expires = -1;

        // A missing or non-numeric id leaves 0, and the id then goes into the SQL as the text of
        // an int.
        int.TryParse(tools.requestQueryString("id"), out id);
        SqlConnection sqlconn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
        SqlCommand sqlcomm = new SqlCommand("select top 1 * from zenravel_user_list where id=" + id, sqlconn);
        sqlconn.Open();
        SqlDataReader sqldr = sqlcomm.ExecuteReader();
        if (sqldr.Read())
        {
            tools.valiHash();
            Random rd = new Random();
            // sRandom is a new non-negative random number on each request, for the markup to use.
            sRandom = rd.Next().ToString();
            //系统信息
            webinfo w = new webinfo();
            sWebName = w.name;
            sWebDomain = w.domain;
            sAd = w.ad6;
            s12 = w.s12;
            string s5 = w.s5;
            string s7 = w.s7;

            // Only power "0" is shown publicly, the same value the listing page filters on.
            if (sqldr["power"].ToString() == "0")
            {
                if (Request.Cookies["reviewCookie"] != null)
                {
                    // The saved review text is URL-decoded, then HTML-encoded, before the markup
                    // puts it back into the form.
                    sReviewContent = HttpUtility.HtmlEncode(Server.UrlDecode(Request.Cookies["reviewCookie"]["content"].ToString()));
                }
                //加数
                tools.userVisitCount(id.ToString());
                // The subcategory id is kept here, before the reader closes, for the
                // similar-businesses query below.
                string zenravel_sort_1 = sqldr["zenravel_sort_1"].ToString();
                sUserName = sqldr["zenravel_user_name"].ToString();
                sTitle = HttpUtility.HtmlEncode(sqldr["zenravel_name"].ToString());
                sVip = sqldr["zenravel_vip"].ToString();

                //导航
                sInfoLink = "<a href=\"/biz/\" target=\"_blank\">全部商家</a><span>&gt;</span><a href=\"/biz/s" + sqldr["zenravel_sort"].ToString() + "_a0_p1.html\" target=\"_blank\">" + tools.sortIdToName(sqldr["zenravel_sort"].ToString()) + "</a><span>&gt;</span><a href=\"/biz/s" + sqldr["zenravel_sort_1"].ToString() + "_a0_p1.html\" target=\"_blank\">" + tools.sortIdToName(sqldr["zenravel_sort_1"].ToString()) + "</a>";

                //图片
                if (sqldr["zenravel_pic"].ToString() != "")
                {
                    // sTitle is already HTML-encoded, so it goes into the alt text as it is.
                    sPic = "<img style=\"border:8px solid #eeeeee\" src=\"/" + HttpUtility.HtmlAttributeEncode(sqldr["zenravel_pic"].ToString()) + "\" width=\"400\" alt=\"" + sTitle + "的图标\" />";
                }
                else
                {
                    sPic = "<img style=\"border:8px solid #eeeeee\" src=\"/images/nopic.gif\" width=\"400\" alt=\"没有上传图标\" />";
                }

                //手机
                if (sqldr["zenravel_phone"].ToString() != "")
                {
                    sPhone = HttpUtility.HtmlEncode(sqldr["zenravel_phone"].ToString());
                }
                else
                {
                    sPhone = "无";
                }

                //座机
                if (sqldr["zenravel_tel"].ToString() != "")
                {
                    sTel = "<span onmouseover=\"fTelInfo(this,1)\" onmouseout=\"fTelInfo(this,2)\">" + HttpUtility.HtmlEncode(sqldr["zenravel_tel"].ToString()) + "</span>";
                }
                else
                {
                    sTel = "无";
                }

                //QQ
                if (sqldr["zenravel_qq"].ToString() != "")
                {
                    // The QQ number is URL-encoded for the query strings, then attribute-encoded,
                    // because it lands in both href and src.
                    string qqValue = HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(sqldr["zenravel_qq"].ToString()));
                    sQq = "<a href=\"tencent://message/?uin=" + qqValue + "&Site=" + sWebName + "&Menu=yes\"><img border=\"0\" align=\"absmiddle\" alt=\"点击这里给我发消息\" src=\"http://wpa.qq.com/pa?p=2:" + qqValue + ":41\" /></a>";
                }
                else
                {
                    sQq = "无";
                }

                //营业时间
                if (sqldr["zenravel_businesshours"].ToString() != "")
                {
                    sBusinesshours = HttpUtility.HtmlEncode(sqldr["zenravel_businesshours"].ToString());
                }
                else
                {
                    sBusinesshours = "无";
                }

                //地址
                sAddress = HttpUtility.HtmlEncode(sqldr["zenravel_address_1"].ToString());

                //介绍
                sAbout = sqldr["zenravel_about"].ToString();

                //url
                if (Regex.IsMatch(sqldr["zenravel_url"].ToString(), "^https?://", RegexOptions.IgnoreCase))
                {
                    sUrl = sqldr["zenravel_url"].ToString();
                }
                else
                {
                    if (s7 == "0")
                    {
                        sUrl = "http://www." + sWebDomain + "/company/company_" + sqldr["id"].ToString() + ".html";
                    }
                    else
                    {
                        sUrl = "http://www." + sUserName + "." + sWebDomain;
                    }
                }
                sqldr.Close();
                //评论
                string sqlReview = " where reviewBizId=" + id.ToString();
                if (s5 == "0")
                {
                    sqlReview += " and power=1";
                }
                sqlcomm = new SqlCommand("select top 100 * from zenravel_bizreview" + sqlReview + " order by id desc", sqlconn);
                sqldr = sqlcomm.ExecuteReader();
                while (sqldr.Read())
                {
                    string reviewRevert = HttpUtility.HtmlEncode(sqldr["reviewRevert"].ToString());
                    if (reviewRevert == "")
                    {
                        reviewRevert = "无";
                    }
                    string reviewSort = "<span class=\"color01\">[举报]&nbsp;</span>";
                    // A reviewSort of 1 gets the review label, and any other value keeps the
                    // report label. An empty reply is shown as a fixed text.
                    if (sqldr["reviewSort"].ToString() == "1")
                    {
                        reviewSort = "<span class=\"color02\">[评论]&nbsp;</span>";
                    }
                    sReviewMess += "<div class=\"reviewBox\">\n<div class=\"ipdate\">IP：" + HttpUtility.HtmlEncode(sqldr["reviewIp"].ToString()) + "&nbsp;&nbsp;日期：" + HttpUtility.HtmlEncode(sqldr["reviewDate"].ToString()) + "</div>\n" + reviewSort + HttpUtility.HtmlEncode(sqldr["reviewContent"].ToString()) + "\n<div class=\"revert\">商家回复：" + reviewRevert + "</div></div>";
                }
                sqldr.Close();
                //读类似商家
                sqlcomm = new SqlCommand("select top 8 * from zenravel_user_list where zenravel_sort_1=@sort1 and id<>" + id + " and power=0 order by zenravel_vip desc,id desc", sqlconn);
                sqlcomm.Parameters.AddWithValue("@sort1", zenravel_sort_1);
                sqldr = sqlcomm.ExecuteReader();
                while (sqldr.Read())
                {
                    string bizpic;
                    if (sqldr["zenravel_pic"].ToString() != "")
                    {
                        bizpic = "<img src=\"/" + HttpUtility.HtmlAttributeEncode(sqldr["zenravel_pic"].ToString()) + "\" border=\"0\" alt=\"" + HttpUtility.HtmlAttributeEncode(sqldr["zenravel_name"].ToString()) + "的图标\" />";
                    }
                    else
                    {
                        bizpic = "<img src=\"/images/nopic.gif\" border=\"0\" alt=\"没有上传图标\" />";
                    }
                    aboutBiz += "<li><a href=\"/biz/show-" + sqldr["id"].ToString() + ".html\">" + bizpic + HttpUtility.HtmlEncode(sqldr["zenravel_name"].ToString()) + "</a></li>";
                }
                sqldr.Close();
                sqlconn.Close();
                sqlconn.Dispose();
            }
            else
            {
                sqldr.Close();
                sqldr.Dispose();
                sqlconn.Close();
                sqlconn.Dispose();
                // A business that is not shown gets the error template, read as GB2312 text, and
                // Response.End stops the page before the normal markup renders.
                StreamReader sr = new StreamReader(Server.MapPath("/template/error01.html"), System.Text.Encoding.GetEncoding("GB2312"));
                string template = sr.ReadToEnd();
                sr.Close();
                Response.Write(template);
                Response.End();
            }
        }
        else
        {
            sqldr.Close();
            sqldr.Dispose();
            sqlconn.Close();
            sqlconn.Dispose();
            // Redirect ends the response by default, so the Response.End after it is normally not
            // reached.
            Response.Redirect("/notfound.aspx");
            Response.End();
        }
    }
}
