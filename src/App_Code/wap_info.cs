/*
 * Renders one record: the id from the request selects a row of zenravel_mess, and that row's
 * fields are HTML-encoded and formatted into the public strings the page displays. Up to 100 of
 * the record's reviews from zenravel_review are then read newest first into reviewStr. Both
 * queries share one connection, so the first reader is closed before the second command runs. When
 * no row matches, reader and connection are released and the request is redirected to
 * /notfound.aspx.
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
using System.Text.RegularExpressions;

public class wap_info : System.Web.UI.Page
{
    /// <summary>
    /// Stays 0 when the id parameter is missing or not an integer; the query then uses id=0.
    /// </summary>
    public int id = 0;
    /// <summary>
    /// Set to false when the record's overdate lies before the current time.
    /// </summary>
    public bool bState = true;
    public string sSortId = "";
    public string sSort1Id = "";
    public string sSort1Name = "";
    public string sSort2Name = "";

    public string sStat = "";
    public string sTitle = "";
    public string sContent = "";
    public string sPrice = "";
    public string sTel = "";
    public string sPhone = "";
    public string sQq = "";
    public string sDate = "";
    public string sAddress = "";
    public string sName = "";
    public string sPic = "";
    public string sDescription = "";
    public string sWebCity = "";
    public string sRandom = "";
    public string reviewStr = "";
    public string infolink = "";
    public string reviewContent = "";
    public string sQlink = "";
    public string aboutMess = "";
    public string aboutLink = "";
    public string s11 = "";
    public string sWebName = "";
    public string sWebDomain = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        // A negative expiry marks the response as already expired, so browsers fetch the page anew
        // each time.
        Response.Expires = -1;

        int.TryParse(tool.requestStr("id"), out id);

        if (Request.Cookies["review"] != null)
        {
            // The decoded "content" subkey of the review cookie, kept in reviewContent for the
            // page.
            reviewContent = Server.UrlDecode(Request.Cookies["review"]["content"].ToString());
        }

        SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connstr"].ToString()); //创建连接
        SqlCommand objCommand = new SqlCommand("select * from zenravel_mess where id=" + id, conn);//选择表
        conn.Open();
        SqlDataReader objReader = objCommand.ExecuteReader();
        if (objReader.Read())
        {
            Random r = new Random();
            sRandom = r.Next().ToString();
            webinfo objWi = new webinfo();
            sWebName = objWi.name;
            sWebDomain = "www."+objWi.domain;
            sWebCity = objWi.city;
            s11 = objWi.s11;
            sStat = objWi.stat;
            string s5 = objWi.s5;
            sSortId = objReader["sort"].ToString();
            sSort1Id = objReader["sort1"].ToString();
            sSort1Name = objReader["sortName"].ToString();
            sSort2Name = objReader["sortName1"].ToString();
            // Breadcrumb: site home, all records, then the first and second category pages, each
            // URL in the form /s{id}_a0_m0_p1.html.
            infolink = "当前位置：<a href=\"http://" + sWebDomain + "\">" + sWebName + "</a><span>&gt;</span><a href=\"/s0_a0_m0_p1.html\">全部信息</a><span>&gt;</span><a href=\"/s" + sSortId + "_a0_m0_p1.html\">" + sSort1Name + "</a><span>&gt;</span><a href=\"/s" + sSort1Id + "_a0_m0_p1.html\">" + sSort2Name + "</a></div>";
            aboutLink = "/s" + objReader["sort1"].ToString() + "_a0_m0_p1.html";
            sTitle = HttpUtility.HtmlEncode(objReader["title"].ToString());
            sContent = objReader["content"].ToString();
            // Content is converted by htmlToText, CR/LF pairs are removed and remaining tags
            // stripped, then the result is passed with 50 to valiStrCount.
            sDescription = tools.valiStrCount(Regex.Replace((tools.htmlToText(objReader["content"].ToString()).Replace("\r\n", "")), "<[\\s\\S]*?>", ""), 50);
            sPrice = objReader["price"].ToString();
            sTel = HttpUtility.HtmlEncode(objReader["tel"].ToString());
            sPhone = HttpUtility.HtmlEncode(objReader["phone"].ToString());
            sQq = HttpUtility.HtmlEncode(objReader["qq"].ToString());
            sDate = Convert.ToDateTime(objReader["date"].ToString()).ToString("yyyy-MM-dd");
            sPic = objReader["pic"].ToString();
            if (Convert.ToDateTime(objReader["overdate"]) < DateTime.Now)
            {
                bState = false;
            }
            if (sPic != "")
            {
                sPic = "<br /><a href=\"/" + sPic + "\" target=\"_blank\">查看图片</a>";
            }

            sName = HttpUtility.HtmlEncode(objReader["name"].ToString());
            if (sName == "")
            {
                sName = "匿名";
            }
            // Price "0" shows 面议. Below 10000 the value gets 元; otherwise it is divided by 10000
            // with 万, so 800 gives "800元" and 35000 gives "3.5万".
            if (sPrice == "0")
            {
                sPrice = "面议";
            }
            else
            {
                if (Convert.ToDouble(sPrice) < 10000)
                {
                    sPrice = sPrice + "元";
                }
                else
                {
                    sPrice = (Convert.ToDouble(sPrice) / 10000) + "万";
                }
            }

            // Each contact line is added only when its field is non-empty, and the mobile number
            // also links to a per-number page.
            if (sTel != "")
            {
                
                sTel ="手&nbsp;&nbsp;机：<a href=\"http://e.zenravel.com/cha/"+sTel+".html\" target=\"_blank\">"+sTel+"</a><br />";
            }
            if (sQq != "")
            {
                sQq = "Ｑ&nbsp;&nbsp;Ｑ：" + sQq + "<br />";
            }
            if (sPhone != "")
            {
                sPhone = "电&nbsp;&nbsp;话：" + sPhone + "<br />";
            }
            // Closed here because the connection allows one open reader at a time, and the review
            // query reuses it.
            objReader.Close();

            string sswitch = " where mid=" + id;
            // When the site setting s5 is "0", only reviews with power=1 are listed.
            if (s5 == "0")
            {
                sswitch = sswitch + " and power=1";
            }
            objCommand = new SqlCommand("select top 100 * from zenravel_review"+sswitch+" order by id desc", conn);
            objReader = objCommand.ExecuteReader();
            int _n = 0;
            // The first Read chooses between the first review and the empty-notice. The while loop
            // then continues from the second row, so the first row is not repeated.
            if (objReader.Read())
            {
                _n = _n + 1;
                reviewStr += "<div class=\"reviewBox\"><div class=\"ip\">IP："+HttpUtility.HtmlEncode(objReader["ip"].ToString())+"</div><div class=\"con\">" + HttpUtility.HtmlEncode(objReader["content"].ToString()) + "</div><div class=\"date\">"+HttpUtility.HtmlEncode(objReader["date"].ToString())+"</div></div>";


            }
            else
            {
                reviewStr += "<div class=\"reviewBox\">还没有人评论此条信息！</div>";
            }
            while (objReader.Read())
            {
                _n = _n + 1;
                reviewStr += "<div class=\"reviewBox\"><div class=\"ip\">IP：" + HttpUtility.HtmlEncode(objReader["ip"].ToString()) + "</div><div class=\"con\">" + HttpUtility.HtmlEncode(objReader["content"].ToString()) + "</div><div class=\"date\">" + HttpUtility.HtmlEncode(objReader["date"].ToString()) + "</div></div>";
            }
            // Both branches release reader and connection themselves, since no using block covers
            // them.
            objReader.Close();

            objReader.Dispose();
            conn.Close();
            conn.Dispose();
        }
        else
        {
            objReader.Close();

            objReader.Dispose();
            conn.Close();
            conn.Dispose();
            // Sends the client to the not-found page; this overload of Redirect also ends the
            // response.
            Response.Redirect("/notfound.aspx");
            Response.End();
        }
    }

    /// <summary>
    /// Typed accessor over Context.Profile, cast to DefaultProfile.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    protected System.Web.HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }

}
