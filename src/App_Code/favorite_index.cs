/*
 * Builds the favorites list from the "favorite" cookie, a URL-encoded, comma-separated list of
 * record ids. For each of the first 100 entries that parses to a nonzero id, it queries
 * zenravel_mess for that row. When the row is found, it appends one HTML box with category, title,
 * price, excerpt, contact lines and date to sFavoriteList. Site name, domain and city come from
 * webinfo and are exposed, along with the list, as public fields.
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

public class favorite_index : System.Web.UI.Page
{
    public string sWebTitle = "";
    public string sWebName = "";
    public string sWebDomain = "";
    public string sWebCity = "";
    /// <summary>
    /// Grows by one div per found record and stays empty when the cookie is missing or no id
    /// matches a row.
    /// </summary>
    public string sFavoriteList = "";
	protected inc_top top;
	protected inc_foot foot;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Default excerpt length in characters; it drops to 47 or 35 when a record has two or
        // three contact fields.
        int iDescLong = 60;
        int iContactNum = 0;
        webinfo obj = new webinfo();
        string s5 = obj.city;
        sWebName = obj.name;
        sWebDomain = " www." + obj.domain;
        sWebCity = obj.city;
        string s3 = obj.s3;
        string s8 = obj.s8;
        string skw = "";

        if (Request.Cookies["favorite"] != null)
        {
            skw = Server.UrlDecode(Request.Cookies["favorite"].Value.ToString());
        }
        // Without the cookie skw is "", so Split yields one empty entry, TryParse leaves 0 and the
        // loop adds nothing.
        string[] s = skw.Split(',');
        // At most 100 entries are examined, and entries that are empty or non-numeric still use up
        // a slot.
        for (int j = 0; j < s.Length && j < 100; j++)
        {
            int iInfoId = 0;
            int.TryParse(s[j], out iInfoId);
            if (iInfoId != 0)
            {
                // Each id opens its own connection, which is closed after the single row is read.
                SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connstr"].ToString());
                conn.Open();
                SqlCommand cmd1 = new SqlCommand("select * from zenravel_mess where id=" + iInfoId, conn);
                SqlDataReader _reader = cmd1.ExecuteReader();

                if (_reader.Read())
                {
                    string _sPrice = "<span>面议</span>";
                    // A price of "0" keeps the negotiable label. Below 10000 the raw value is
                    // shown; otherwise it is divided by 10000 with the 万 suffix, so 25000 becomes
                    // "2.5万".
                    if (_reader["price"].ToString() != "0")
                    {
                        if (Convert.ToDouble(_reader["price"].ToString()) < 10000)
                        {
                            _sPrice = _reader["price"].ToString();
                        }
                        else
                        {
                            _sPrice = (Convert.ToDouble(_reader["price"].ToString()) / 10000) + "<span>万</span>";
                        }
                    }

                    string sTitle = "[" + HttpUtility.HtmlEncode(_reader["sortname"].ToString()) + "/" + HttpUtility.HtmlEncode(_reader["sortname1"].ToString()) + "]<br />";
                    string _sTel = "";
                    string _sQq = "";
                    string _sPhone = "";
                    string _RenName = "<span>联系人：</span>匿名<br />";
                    // Reset for every record so the contacts of one row do not shorten the excerpt
                    // of the next.
                    iContactNum = 0;
                    int iContentLen = iDescLong;
                    if (_reader["name"].ToString() != "")
                    {
                        _RenName = "<span>联系人：</span>" + HttpUtility.HtmlEncode(_reader["name"].ToString()) + "<br />";
                    }

                    if (_reader["tel"].ToString() != "")
                    {
                        iContactNum = iContactNum + 1;
                        _sTel = "<span>手&nbsp;&nbsp;机：</span><span onmouseover=\"fTelInfo(this,1)\" onmouseout=\"fTelInfo(this,2)\" class=\"num\">" + HttpUtility.HtmlEncode(_reader["tel"].ToString()) + "</span><br />";
                    }
                    if (_reader["qq"].ToString() != "")
                    {
                        iContactNum = iContactNum + 1;
                        _sQq = "<span>&nbsp;&nbsp;Q&nbsp;Q：</span><a href=\"tencent://message/?uin=" + HttpUtility.HtmlEncode(_reader["qq"].ToString()) + "&Site=" + sWebName + "&Menu=yes\"><img border=\"0\" align=\"absmiddle\" alt=\"点击这里给我发消息\" src=\"http://wpa.qq.com/pa?p=2:" + HttpUtility.HtmlEncode(_reader["qq"].ToString()) + ":41\" /></a><br />";
                    }
                    if (_reader["phone"].ToString() != "")
                    {
                        iContactNum = iContactNum + 1;
                        _sPhone = "<span>电&nbsp;&nbsp;话：</span><span class=\"num\">" + HttpUtility.HtmlEncode(_reader["phone"].ToString()) + "</span><br />";
                    }
                    // The second test runs after the first, so three contacts end at 35 rather
                    // than 47.
                    if (iContactNum > 1)
                    {
                        iContentLen = 47;
                    }
                    if (iContactNum > 2)
                    {
                        iContentLen = 35;
                    }
                    // Tags are removed with a non-greedy match before cutting. A 70-character text
                    // with one contact therefore becomes its first 60 characters plus "..".
                    string _sCon = System.Text.RegularExpressions.Regex.Replace(_reader["content"].ToString(), "<[\\s\\S]*?>", "");
                    if (_sCon.Length > iContentLen)
                    {
                        _sCon = _sCon.Substring(0, iContentLen) + "..";
                    }
                    // A picture path puts a linked marker in front of the excerpt; otherwise two
                    // non-breaking spaces are prefixed.
                    if (_reader["pic"].ToString() != "")
                    {
                        _sCon = "<a href=\"/" + _reader["pic"].ToString() + "\" target=\"_blank\"><span class=\"tu\">[图]</span></a>" + _sCon;
                    }
                    else
                    {
                        _sCon = "&nbsp;&nbsp;" + _sCon;
                    }
                    // The title is cut to 11 characters before HTML-encoding, so the cut never
                    // splits an encoded entity.
                    if (_reader["title"].ToString().Length > 11)
                    {
                        sTitle = sTitle + HttpUtility.HtmlEncode(_reader["title"].ToString().Substring(0, 11));
                    }
                    else
                    {
                        sTitle = sTitle + HttpUtility.HtmlEncode(_reader["title"].ToString());
                    }

                    // The box id "info"+id and the double-click call to fCleInfoFav both carry the
                    // record id; the date shows month and day only.
                    sFavoriteList += "<div id=\"info" + _reader["id"].ToString() + "\" class=\"favoriteBox\" ondblclick=\"fCleInfoFav('" + _reader["id"].ToString() + "')\">\n<div class=\"boxTitle\"><a href=\"/" + _reader["id"].ToString() + ".html\" target=\"_blank\">" + sTitle + "</a></div>\n<div class=\"boxPrice\"><strong>￥</strong>" + _sPrice + "</div>\n<div class=\"boxContent\">" + _sCon + "</div>\n<div class=\"boxContact\">" + _RenName + _sTel + _sPhone + _sQq + "</div>\n<div class=\"boxDate\">" + Convert.ToDateTime(_reader["date"].ToString()).ToString("MM月dd") + "/评论" + _reader["comment"].ToString() + "/<a href=\"/delinfo/index.aspx?id=" + _reader["id"].ToString() + "\" target=\"_blank\">删除</a></div></div>\n";
                }
                _reader.Close();
                conn.Close();
                conn.Dispose();
            }
        }
    }

    /// <summary>
    /// Typed accessor over Context.Profile; the cast throws InvalidCastException if the profile is
    /// not a DefaultProfile.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    /// <summary>
    /// Returns the HttpApplication handling the current request.
    /// </summary>
    protected System.Web.HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }

}
