/*
 * Builds a classified-listing index page: it reads site settings and the query values for
 * category, area, price range and page, and renders the category, subcategory, area and
 * display-style navigation as HTML strings. It then queries listings and writes them and a pager
 * into server controls. Pinned listings (topstate of 1 or more) take topstate slots each and fill
 * pages first; ordinary listings fill the remaining slots, highest id first. One SqlConnection
 * serves every query in turn, and each reader is closed before the next command runs. The filter
 * text in sIfreview is built once and shared by the count, pinned and ordinary queries, so it must
 * be complete before paging starts.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

/// <summary>
/// A single page class; all work happens in Page_Load, which fills the public strings and the three
/// HTML controls below.
/// </summary>
public class xinxi_index : System.Web.UI.Page
{
    protected inc_top top;
    /// <summary>
    /// pagelist and pagelist1 both receive the same pager markup at the end of Page_Load.
    /// </summary>
    protected HtmlTableCell pagelist1;
    /// <summary>
    /// Receives the rendered listing boxes, pinned ones first, followed by a clearing div.
    /// </summary>
    protected HtmlGenericControl messlist;
    protected HtmlTableCell pagelist;
    protected inc_foot foot;

    /// <summary>
    /// These start empty and are filled during Page_Load; any not set on a request stay empty, e.g.
    /// sSSort when no category is chosen.
    /// </summary>
    public string sWebTitle = "";
    public string sWebName = "";
    public string sWebDomain = "";
    public string sWebCity = "";
    public string sReUrl = "";
    /// <summary>
    /// Accumulates listing HTML across the pinned pass and then the ordinary pass, so pinned
    /// entries always come first on a page.
    /// </summary>
    public string allMessStr = "";
    public string sAddressSort = "";
    public string sAd = "";
    public string sAd9 = "";
    public string sMSort = "";
    public string sSSort = "";
    /// <summary>
    /// m1 and m2 hold the raw lower and upper price bounds from the m parameter; they are set only
    /// when m splits into exactly two parts.
    /// </summary>
    public string m1 = "";
    public string m2 = "";
    public string sDisplayTypeSort = "";

    /// <summary>
    /// Converts any value to text and HTML-encodes it for insertion into markup; a null reference
    /// or a database null becomes an empty string through Convert.ToString.
    /// </summary>
    private static string HtmlText(object value)
    {
        return HttpUtility.HtmlEncode(Convert.ToString(value));
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Maximum plain-text description length in box view; it is reduced below when a listing
        // shows several contact lines.
        int iDescLong = 60;             //描述设定长度
        int iContactNum = 0;                //联系方式数量
        int iSortid = 0;                //保存父类编号
        // Page size counted in slots, not rows, because a pinned listing can occupy 2 or 4 slots.
        int iListnum = 48;              //每页条目
        webinfo wi = new webinfo();     //获取配置信息

        //基本赋值
        string sAddressName = wi.city;
        sAd = wi.ad2;//页首广告代码
        sAd9 = wi.ad9;//侧栏广告代码
        sWebTitle = sAddressName + "分类信息";
        sWebName = wi.name;
        sWebDomain = " www." + wi.domain;
        sWebCity = wi.city;
        int iSetListnum;
        // Only a positive integer overrides the default: "30" gives 30, while "0", "-5" or "abc"
        // keep 48.
        if (int.TryParse(wi.s1, out iSetListnum) && iSetListnum > 0)
        {
            iListnum = iSetListnum;
        }
        // sFilter picks which power values count as visible; sType is the default display style
        // and can be replaced by a cookie further down.
        string sFilter = wi.s3;//筛选
        string sType = wi.s8;//展示类型


        // s, a and m select the category, area and price range; all three are also copied into
        // every navigation and pager link built below.
        string sSort = tool.requestStr("s");//大类
        string sAddress = tool.requestStr("a");//地区
        string sPrice = tool.requestStr("m");//价格
        //未设置赋默认值
        if (sSort == "" || (!tools.isNum(sSort)))
        {
            sSort = "0";
        }
        if (sAddress == "" || (!tools.isNum(sAddress)))
        {
            sAddress = "0";
        }
        if (sPrice == "")
        {
            sPrice = "0";
        }
        //打开数据库
        SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connstr"].ToString());
        con.Open();

        //小类列表赋值
        string sSort1 = "";
        string sSort2 = "";
        string sSortName;

        // tool.idToName returns the name and writes the parent id to iSortid. A nonzero parent
        // means the chosen id is a subcategory, so sSort1 becomes the parent and sSort2 the chosen
        // id. Example: s=12 whose parent is 3 gives sSort1 "3", sSort2 "12", and a title of city +
        // name of 3 + name of 12 + 信息.
        if (sSort != "0")//判断是否含小类
        {
            sSort1 = sSort;
            iSortid = 0;
            sSortName = tool.idToName(sSort, out iSortid);//获取顶类名称
            sWebTitle = tool.idToName(sSort, out iSortid);
            if (iSortid != 0)
            {
                sSort2 = sSort1;
                sSort1 = iSortid.ToString();//保存父类编号
                sWebTitle = tool.idToName(iSortid.ToString(), out iSortid) + sWebTitle;
            }
            sWebTitle = sAddressName + sWebTitle + "信息";
        }
        // Top-level categories are the rows with sortid 0. The "sour" class marks the current
        // item, and the 全部 entry is marked when no category is selected.
        SqlCommand mycmd = new SqlCommand("select * from zenravel_sort where sortid=0 order by sortorder desc", con);
        SqlDataReader myreader = mycmd.ExecuteReader();
        if (sSort1 == "")
        {
            sMSort += "<li class=\"sour\"><a href=\"s0_a" + sAddress + "_m" + sPrice + "_p1.html\">全部</a></li>";
        }
        else
        {
            sMSort += "<li><a href=\"s0_a" + sAddress + "_m" + sPrice + "_p1.html\">全部</a></li>";
        }
        while (myreader.Read())
        {
            string sSpan = "";
            // Comparing against sSort1 rather than sSort means that picking a subcategory still
            // highlights its parent here.
            if (myreader["id"].ToString() == sSort1)
            {
                sSpan = " class=\"sour\"";
            }
            sMSort += "<li" + sSpan + "><a href=\"s" + myreader["id"].ToString() + "_a" + sAddress + "_m" + sPrice + "_p1.html\">" + myreader["sortname"].ToString() + "</a></li>";
        }
        myreader.Close();
        // The subcategory row appears only when a category is in play. Its 全部 link targets the
        // parent and is highlighted when the parent itself is the selection.
        if (sSort1 != "")
        {
            sSSort = "<div class=\"item\"><label>详细：</label><ul class=\"sortul\">";
            if (sSort2 == "")
            {
                sSSort += "<li class=\"sour\"><a href=\"/s" + sSort1 + "_a" + sAddress + "_m" + sPrice + "_p1.html\">全部</a></li>";
            }
            else
            {
                sSSort += "<li><a href=\"/s" + sSort1 + "_a" + sAddress + "_m" + sPrice + "_p1.html\">全部</a></li>";
            }
            // sSort1 is numeric here, either checked by tools.isNum or taken from the parent id,
            // before it is placed in the SQL text.
            mycmd = new SqlCommand("select * from zenravel_sort where sortid=" + sSort1 + " order by sortorder desc", con);
            myreader = mycmd.ExecuteReader();
            while (myreader.Read())
            {
                string sSpan = "";
                if (myreader["id"].ToString() == sSort2)
                {
                    sSpan = " class=\"sour\"";
                }
                sSSort += "<li" + sSpan + "><a href=\"/s" + myreader["id"].ToString() + "_a" + sAddress + "_m" + sPrice + "_p1.html\">" + myreader["sortname"].ToString() + "</a></li>";
            }
            sSSort += "</ul><div class=\"clear\"></div></div>";
            myreader.Close();
        }

        //地区列表
        tools.valiHash();
        if (sAddress == "0")
        {
            // Area links keep the current category and price and always return to page 1.
            sAddressSort += "<li class=\"sour\"><a href=\"/s" + sSort + "_a0_m" + sPrice + "_p1.html\">全部</a></li>";
        }
        else
        {
            sAddressSort += "<li><a href=\"/s" + sSort + "_a0_m" + sPrice + "_p1.html\">全部</a></li>";
        }
        // Top-level areas are the rows whose qth8topid is 0, ordered by qth8order descending.
        mycmd = new SqlCommand("select * from zenravel_city where qth8topid=0 order by qth8order desc", con);
        myreader = mycmd.ExecuteReader();
        while (myreader.Read())
        {
            string sSpan = "";
            if (myreader["id"].ToString() == sAddress)
            {
                sSpan = " class=\"sour\"";
            }
            sAddressSort += "<li" + sSpan + "><a href=\"/s" + sSort + "_a" + myreader["id"].ToString() + "_m" + sPrice + "_p1.html\">" + myreader["qth8Name"].ToString() + "</a></li>";
        }
        myreader.Close();
        myreader.Dispose();

        //信息展示方式     
        if (Request.Cookies["displaytype"] != null)
        {
            sType = Request.Cookies["displaytype"].Value;
        }
        if (sType == "0")
        {
            sDisplayTypeSort = "<li class=\"sour\" onclick=\"changedisplaytype(0)\">方框</li><li onclick=\"changedisplaytype(1)\">列表</li>";
        }
        else
        {
            sDisplayTypeSort = "<li onclick=\"changedisplaytype(0)\">方框</li><li class=\"sour\" onclick=\"changedisplaytype(1)\">列表</li>";
        }

        //获取查询语句
        string sIfreview = "";
        // Setting s3 equal to "0" shows only power 1; any other value shows everything except
        // power -1. Both forms keep only listings whose overdate is later than today, compared as
        // yyyy-MM-dd text.
        if (sFilter == "0")
        {
            sIfreview = "power=1 and overdate>'" + System.DateTime.Now.ToString("yyyy-MM-dd") + "'";
        }
        else
        {
            sIfreview = "power<>-1 and overdate>'" + System.DateTime.Now.ToString("yyyy-MM-dd") + "'";
        }
        //构建条件SQL语句
        if (sSort == "" || sSort == "0")
        {
            sSort = "0";
        }
        else
        {
            // A top-level choice filters the sort column; a subcategory choice filters sort1.
            if (sSort2 == "")
            {
                sIfreview += " and sort=" + sSort;
            }
            else
            {
                sIfreview += " and sort1=" + sSort;
            }
        }
        if (sAddress == "" || sAddress == "0")
        {
            sAddress = "0";
        }
        else
        {
            sIfreview += " and address='" + sAddress + "'";
        }
        if (sPrice == "" || sPrice == "0")
        {
            sPrice = "0";
        }
        else
        {
            // m is expected as "min,max" with exclusive bounds, added only when both parse as
            // invariant-culture decimals: "100,500" adds price>100 and price<500, while "100" or
            // "a,b" adds no price condition.
            string[] scarr = sPrice.Split(',');
            if (scarr.Length == 2)
            {
                m1 = scarr[0].ToString();
                m2 = scarr[1].ToString();
                decimal dMin;
                decimal dMax;
                if (decimal.TryParse(m1, NumberStyles.Number, CultureInfo.InvariantCulture, out dMin) && decimal.TryParse(m2, NumberStyles.Number, CultureInfo.InvariantCulture, out dMax))
                {
                    sIfreview += " and (price>" + dMin.ToString(CultureInfo.InvariantCulture) + " and price<" + dMax.ToString(CultureInfo.InvariantCulture) + ")";
                }
            }
        }
        // sReUrl holds the literal MU in the price position instead of the current price. sPath
        // keeps the current price and stops before the page number, so the pager appends
        // p{n}.html.
        sReUrl = "/s" + sSort + "_a" + sAddress + "_m" + "MU_p1.html";
        string sPath = "s" + sSort + "_a" + sAddress + "_m" + sPrice + "_";

        //信息列表
        int iNowpage = 1;
        int iTotalnum = 0;
        int iTotalpage = 0;
        int iModCount = 0;
        // A missing, unparsable, zero or negative p gives page 1.
        int.TryParse(tool.requestStr("p"), out iNowpage);//获取当前页数
        if (!(iNowpage > 0))
        {
            iNowpage = 1;
        }
        //计算总项数
        mycmd = new SqlCommand("select sum(topstate) from zenravel_mess where topstate>=1 and " + sIfreview, con);
        int.TryParse(mycmd.ExecuteScalar().ToString(), out iTotalnum);
        // The pager's total is the pinned slots plus the number of ordinary rows, which keeps it
        // in the same slot units as the page size.
        mycmd = new SqlCommand("select count(*) from zenravel_mess where topstate=0 and " + sIfreview, con);
        int iAllTotalNum;
        int.TryParse(mycmd.ExecuteScalar().ToString(), out iAllTotalNum);
        iAllTotalNum += iTotalnum;
        // With 48 per page and 100 pinned slots: iModCount is 4, iTotalpage is 3 and iNumAdd is
        // 44, so page 3 holds 4 pinned slots and 44 ordinary rows. With 96 slots, iModCount
        // becomes 48, iTotalpage is 2 and iNumAdd is 0. With 0 slots, iTotalpage and iNumAdd are
        // both 0.
        iModCount = iTotalnum % iListnum;//常规项模数
        if (iModCount > 0)//计算终页数
        {
            iTotalpage = iTotalnum / iListnum + 1;
        }
        else
        {
            iTotalpage = iTotalnum / iListnum;
            iModCount = iListnum;
        }
        int iNumAdd = iListnum - iModCount;//末页加项数
        //计算读取项的基本情况（总数，末页加项数，常规项模数）
        int iShouldNum = 0;
        int iCountAdd = 0;
        int iPageMod = 0;
        int iNumRecord = 0;
        // Pages before the last pinned page show only pinned slots and skip (page-1)*iListnum
        // slots. Pages after it show only ordinary rows. The last pinned page mixes the leftover
        // pinned slots with iNumAdd ordinary rows.
        if (iNowpage < iTotalpage)
        {
            iShouldNum = 0;
            iCountAdd = 0;
            iPageMod = iListnum;
            iNumRecord = (iNowpage - 1) * iListnum;
        }
        else if (iNowpage > iTotalpage)
        {
            iShouldNum = iListnum;
            // The ordinary rows to skip are those used on the mixed page plus full pages since
            // then: in the 100-slot example, page 4 skips 44 rows and page 5 skips 92.
            iCountAdd = iNumAdd + (iNowpage - iTotalpage - 1) * iListnum;
            iPageMod = 0;
            iNumRecord = iTotalnum;
        }
        else
        {
            iShouldNum = iNumAdd;
            iCountAdd = 0;
            iPageMod = iModCount;
            iNumRecord = iTotalnum - iModCount;
        }
        string strTop;//推顶对象赋值
        // The pinned query runs only when this page has pinned slots. Its order, topstate
        // descending then id descending, is the order the skip loop below counts through.
        if (iPageMod > 0)
        {
            strTop = "select * from zenravel_mess where topstate>=1 and " + sIfreview + " order by topstate desc,id desc";
        }
        else
        {
            strTop = "";
        }
        string strPageMod;//常规赋值
        if (iShouldNum > 0)
        {
            // The first ordinary block takes the highest ids directly. Later pages find the
            // smallest id among the rows already shown and take the next rows below it.
            if (iCountAdd == 0)
            {
                strPageMod = "select top " + iShouldNum.ToString() + " * from zenravel_mess where topstate=0 and " + sIfreview + " order by id desc";
            }
            else
            {
                mycmd = new SqlCommand("select min(id) from zenravel_mess where id in(select top " + iCountAdd.ToString() + " id from zenravel_mess where topstate=0 and " + sIfreview + " order by id desc)", con);
                string minid = mycmd.ExecuteScalar().ToString();
                // When no earlier rows exist, min(id) is a database null with empty text; 0 then
                // makes the next query match only ids below 0.
                if (minid == "")
                {
                    minid = "0";
                }
                strPageMod = "select top " + iShouldNum.ToString() + " * from zenravel_mess where id<" + minid + " and topstate=0 and " + sIfreview + " order by id desc";
            }
        }
        else
        {
            strPageMod = "";
        }

        //推顶赋值
        string sMPrice;
        string allMessStr2;
        string sMPhone;
        string sMQQ;
        string sMName;
        int iContentLen;
        string sMClass;
        string sMTel;
        string sMContent;
        string sMPic;
        if (strTop != "")
        {
            mycmd = new SqlCommand(strTop, con);
            myreader = mycmd.ExecuteReader();
            // Pinned rows are skipped by weight rather than by row count: each row read advances i
            // by its topstate until the slots of earlier pages are passed.
            if (iNumRecord > 0)
            {
                for (int i = 0; i < iNumRecord;)
                {
                    myreader.Read();
                    if (myreader["topstate"].ToString() == "4")
                    {
                        i += 4;
                    }
                    if (myreader["topstate"].ToString() == "2")
                    {
                        i += 2;
                    }
                    if (myreader["topstate"].ToString() == "1")
                    {
                        i += 1;
                    }
                }
            }
            // In box view a topstate-1 row, or any value other than 2 or 4, gets a small box with
            // contacts and a trimmed description. Rows with topstate 2 or 4 get wider boxes with
            // the full title and content and no contact block, and use 2 or 4 slots.
            if (sType == "0")//列表展示
            {
                for (int i = 0; i < iPageMod && myreader.Read();)
                {
                    // A price of "0" shows 面议. Values below 10000 are shown as stored; larger ones
                    // are divided by 10000 and suffixed with 万, e.g. 25000 becomes 2.5万.
                    sMPrice = "<span>面议</span>";
                    if (myreader["price"].ToString() != "0")
                    {
                        if (Convert.ToDouble(myreader["price"].ToString()) < 10000)
                        {
                            sMPrice = myreader["price"].ToString();
                        }
                        else
                        {
                            sMPrice = (Convert.ToDouble(myreader["price"].ToString()) / 10000) + "<span>万</span>";
                        }
                    }
                    allMessStr2 = "[" + HtmlText(myreader["sortname"]) + "/" + HtmlText(myreader["sortname1"]) + "]<br />";
                    if (myreader["topstate"].ToString() != "2" && myreader["topstate"].ToString() != "4")
                    {
                        sMPhone = "";
                        sMQQ = "";
                        sMTel = "";
                        sMName = "<span>联系人：</span>匿名<br />";
                        iContactNum = 0;
                        iContentLen = iDescLong;
                        if (myreader["name"].ToString() != "")
                        {
                            sMName = "<span>联系人：</span>" + HtmlText(myreader["name"]) + "<br />";
                        }
                        if (myreader["tel"].ToString() != "")
                        {
                            iContactNum += 1;
                            sMPhone = "<span>手&nbsp;&nbsp;机：</span><span onmouseover=\"fTelInfo(this,1)\" onmouseout=\"fTelInfo(this,2)\" class=\"num\">" + HtmlText(myreader["tel"]) + "</span><br />";
                        }
                        if (myreader["qq"].ToString() != "")
                        {
                            iContactNum += 1;
                            sMQQ = "<span>&nbsp;&nbsp;Q&nbsp;Q：</span><a href=\"tencent://message/?uin=" + HtmlText(myreader["qq"]) + "&Site=" + sWebName + "&Menu=yes\"><img border=\"0\" align=\"absmiddle\" alt=\"点击这里给我发消息\" src=\"http://wpa.qq.com/pa?p=2:" + HtmlText(myreader["qq"]) + ":41\" /></a><br />";
                        }
                        if (myreader["phone"].ToString() != "")
                        {
                            iContactNum += 1;
                            sMTel = "<span>电&nbsp;&nbsp;话：</span><span class=\"num\">" + HtmlText(myreader["phone"]) + "</span><br />";
                        }
                        // The description shrinks as contact lines are added: 60 characters with
                        // zero or one contact, 47 with two, 35 with three, with ".." appended when
                        // it is cut.
                        if (iContactNum > 1)
                        {
                            iContentLen = iDescLong - 13;
                        }
                        if (iContactNum > 2)
                        {
                            iContentLen = iDescLong - 25;
                        }
                        sMContent = tools.htmlToText(myreader["content"].ToString());
                        if (sMContent.Length > iContentLen)
                        {
                            sMContent = sMContent.Substring(0, iContentLen) + "..";
                        }
                        if (myreader["pic"].ToString() != "")
                        {
                            sMContent = "<a href=\"/" + HtmlText(myreader["pic"]) + "\" target=\"_blank\"><span class=\"tu\">[图]</span></a>" + sMContent;
                        }
                        else
                        {
                            sMContent = "&nbsp;&nbsp;" + sMContent;
                        }
                        // Small pinned boxes trim the raw title to 10 characters before encoding
                        // it.
                        if (myreader["title"].ToString().Length > 10)
                        {
                            allMessStr2 += HtmlText(myreader["title"].ToString().Substring(0, 10));
                        }
                        else
                        {
                            allMessStr2 += HtmlText(myreader["title"]);
                        }
                        allMessStr += "<div class=\"messboxv10\" ondblclick=\"fInfoFav('" + myreader["id"].ToString() + "')\">\n"
                               + "<div class=\"boxTitle\"><a href=\"/" + myreader["id"].ToString() + ".html\" target=\"_blank\">" + allMessStr2 + "</a></div>\n"
                                + "<div class=\"boxPrice\"><strong>￥</strong>" + sMPrice + "</div>\n"
                               + "<div class=\"boxContent\">" + sMContent + "</div>\n"
                               + "<div class=\"boxContact\">" + sMName + sMPhone + sMTel + sMQQ + "</div>\n"
                               + "<div class=\"boxDate\">" + Convert.ToDateTime(myreader["date"].ToString()).ToString("MM月dd") + "/评论" + myreader["comment"].ToString() + "/<a href=\"/delinfo/index.aspx?id=" + myreader["id"].ToString() + "\" target=\"_blank\">删除</a></div></div>\n";
                        i += 1;
                    }
                    else
                    {
                        allMessStr2 += HtmlText(myreader["title"]);
                        if (myreader["topstate"].ToString() == "4")
                        {
                            i += 4;
                            allMessStr += "<div class=\"messboxv40\" ondblclick=\"fInfoFav('" + myreader["id"].ToString() + "')\">\n" + "<div class=\"boxTitle\"><a href=\"/" + myreader["id"].ToString() + ".html\" target=\"_blank\">" + allMessStr2 + "</a></div>\n" + "<div class=\"boxPrice\"><strong>￥</strong>" + sMPrice + "</div>\n" + "<div class=\"boxContent\">" + myreader["content"].ToString() + "</div>\n" + "<div class=\"boxDate\">" + Convert.ToDateTime(myreader["date"].ToString()).ToString("MM月dd") + "/评论" + myreader["comment"].ToString() + "/<a href=\"/delinfo/index.aspx?id=" + myreader["id"].ToString() + "\" target=\"_blank\">删除</a></div></div>\n";
                        }
                        if (myreader["topstate"].ToString() == "2")
                        {
                            i += 2;
                            allMessStr += "<div class=\"messboxv20\" ondblclick=\"fInfoFav('" + myreader["id"].ToString() + "')\">\n" + "<div class=\"boxTitle\"><a href=\"/" + myreader["id"].ToString() + ".html\" target=\"_blank\">" + allMessStr2 + "</a></div>\n" + "<div class=\"boxPrice\"><strong>￥</strong>" + sMPrice + "</div>\n" + "<div class=\"boxContent\">" + myreader["content"].ToString() + "</div>\n" + "<div class=\"boxDate\">" + Convert.ToDateTime(myreader["date"].ToString()).ToString("MM月dd") + "/评论" + myreader["comment"].ToString() + "/<a href=\"/delinfo/index.aspx?id=" + myreader["id"].ToString() + "\" target=\"_blank\">删除</a></div></div>\n";
                        }
                    }
                }
            }
            else//图片展示
            {
                // In picture view the slot weight is counted first, then every pinned row renders
                // the same mblv row with the ding marker whatever its weight. The description is
                // cut at 76 characters.
                for (int i = 0; i < iPageMod && myreader.Read();)
                {
                    if (myreader["topstate"].ToString() == "1")
                    {
                        i += 1;
                    }
                    else
                    {
                        if (myreader["topstate"].ToString() == "4")
                        {
                            i += 4;
                        }
                        else
                        {
                            i += 2;
                        }
                    }
                    sMPrice = "<span>面议</span>";
                    if (myreader["price"].ToString() != "0")
                    {
                        if (Convert.ToDouble(myreader["price"].ToString()) < 10000)
                        {
                            sMPrice = myreader["price"].ToString();
                        }
                        else
                        {
                            sMPrice = (Convert.ToDouble(myreader["price"].ToString()) / 10000) + "<span>万</span>";
                        }
                    }
                    allMessStr2 = "[" + HtmlText(myreader["sortname"]) + "/" + HtmlText(myreader["sortname1"]) + "]";
                    if (myreader["title"].ToString().Length > 10)
                    {
                        allMessStr2 += HtmlText(myreader["title"].ToString().Substring(0, 10));
                    }
                    else
                    {
                        allMessStr2 += HtmlText(myreader["title"]);
                    }
                    sMPic = "<img src=\"/images/nopic.gif\" alt=\"无图\" />";
                    if (myreader["pic"].ToString() != "")
                    {
                        sMPic = "<img src=\"/" + HtmlText(myreader["pic"]) + "\" alt=\"" + HtmlText(myreader["title"]) + "\" />";
                    }
                    sMPhone = "";
                    sMQQ = "";
                    sMTel = "";
                    sMName = "<span>联系人：</span>匿名";
                    iContactNum = 0;
                    iContentLen = iDescLong;
                    if (myreader["name"].ToString() != "")
                    {
                        sMName = "<span>联系人：</span>" + HtmlText(myreader["name"]);
                    }
                    if (myreader["tel"].ToString() != "")
                    {
                        sMPhone = "&nbsp;<span>/</span>&nbsp;<span>手机：</span><span onmouseover=\"fTelInfo(this,1)\" onmouseout=\"fTelInfo(this,2)\" class=\"num\">" + HtmlText(myreader["tel"]) + "</span>";
                    }
                    if (myreader["qq"].ToString() != "")
                    {
                        sMQQ = "&nbsp;<span>/</span>&nbsp;<a href=\"tencent://message/?uin=" + HtmlText(myreader["qq"]) + "&Site=" + sWebName + "&Menu=yes\"><img border=\"0\" align=\"absmiddle\" alt=\"点击这里给我发消息\" src=\"http://wpa.qq.com/pa?p=2:" + HtmlText(myreader["qq"]) + ":41\" /></a>";
                    }
                    if (myreader["phone"].ToString() != "")
                    {
                        sMTel = "&nbsp;<span>/</span>&nbsp;<span>电话：</span><span class=\"num\">" + HtmlText(myreader["phone"]) + "</span>";
                    }
                    sMContent = tools.noHtml(myreader["content"].ToString());
                    if (sMContent.Length > 76)
                    {
                        sMContent = sMContent.Substring(0, 76) + "..";
                    }
                    sMClass = "mblv";
                    allMessStr += "<div class=\"" + sMClass + "\" ondblclick=\"fInfoFav('" + myreader["id"].ToString() + "')\"><div class=\"mblvPic\">" + sMPic + "</div><div class=\"mblvTitle\"><a href=\"/" + myreader["id"].ToString() + ".html\" target=\"_blank\">" + allMessStr2 + "</a><img src=\"/images/ding.gif\" /></div><div class=\"mblvPrice\"><strong>￥</strong>" + sMPrice + "</div>\n<div class=\"mblvContent\">" + sMContent + "</div><div class=\"mblvContact\">" + sMName + sMPhone + sMTel + sMQQ + "</div><div class=\"mblvDate\">" + Convert.ToDateTime(myreader["date"].ToString()).ToString("MM月dd") + "/评论" + myreader["comment"].ToString() + "/<a href=\"/delinfo/index.aspx?id=" + myreader["id"].ToString() + "\" target=\"_blank\">删除</a></div></div>\n";
                }
            }
            myreader.Close();
        }


        // For ordinary rows, iNumRecord restarts at the pinned slots already used on this page, so
        // the stripe pattern continues after the pinned content.
        if (iShouldNum > 0)                 //为新推项赋值
        {
            mycmd = new SqlCommand(strPageMod, con);
            myreader = mycmd.ExecuteReader();
            iNumRecord = iPageMod;//参照变量
            if (sType == "0")//列表
            {
                while (myreader.Read())
                {
                    sMPrice = "<span>面议</span>";
                    if (myreader["price"].ToString() != "0")
                    {
                        if (Convert.ToDouble(myreader["price"].ToString()) < 10000)
                        {
                            sMPrice = myreader["price"].ToString();
                        }
                        else
                        {
                            sMPrice = (Convert.ToDouble(myreader["price"].ToString()) / 10000) + "<span>万</span>";
                        }
                    }
                    allMessStr2 = "[" + HtmlText(myreader["sortname"]) + "/" + HtmlText(myreader["sortname1"]) + "]<br />";
                    sMClass = "messbox";
                    sMPhone = "";
                    sMQQ = "";
                    sMTel = "";
                    sMName = "<span>联系人：</span>匿名<br />";
                    iContactNum = 0;
                    iContentLen = iDescLong;
                    if (myreader["name"].ToString() != "")
                    {
                        sMName = "<span>联系人：</span>" + HtmlText(myreader["name"]) + "<br />";
                    }
                    if (myreader["tel"].ToString() != "")
                    {
                        iContactNum += 1;
                        sMPhone = "<span>手&nbsp;&nbsp;机：</span><span onmouseover=\"fTelInfo(this,1)\" onmouseout=\"fTelInfo(this,2)\" class=\"num\">" + HtmlText(myreader["tel"]) + "</span><br />";
                    }
                    if (myreader["qq"].ToString() != "")
                    {
                        iContactNum += 1;
                        sMQQ = "<span>&nbsp;&nbsp;Q&nbsp;Q：</span><a href=\"tencent://message/?uin=" + HtmlText(myreader["qq"]) + "&Site=" + sWebName + "&Menu=yes\"><img border=\"0\" align=\"absmiddle\" alt=\"点击这里给我发消息\" src=\"http://wpa.qq.com/pa?p=2:" + HtmlText(myreader["qq"]) + ":41\" /></a><br />";
                    }
                    if (myreader["phone"].ToString() != "")
                    {
                        iContactNum += 1;
                        sMTel = "<span>电&nbsp;&nbsp;话：</span><span class=\"num\">" + HtmlText(myreader["phone"]) + "</span><br />";
                    }
                    if (iContactNum > 1)
                    {
                        iContentLen = iDescLong - 13;
                    }
                    if (iContactNum > 2)
                    {
                        iContentLen = iDescLong - 25;
                    }
                    sMContent = tools.htmlToText(myreader["content"].ToString());
                    if (sMContent.Length > iContentLen)
                    {
                        sMContent = sMContent.Substring(0, iContentLen) + "..";
                    }
                    if (myreader["pic"].ToString() != "")
                    {
                        sMContent = "<a href=\"/" + HtmlText(myreader["pic"]) + "\" target=\"_blank\"><span class=\"tu\">[图]</span></a>" + sMContent;
                    }
                    else
                    {
                        sMContent = "&nbsp;&nbsp;" + sMContent;
                    }

                    // Ordinary listings allow 11 title characters, one more than pinned boxes.
                    if (myreader["title"].ToString().Length > 11)
                    {
                        allMessStr2 += HtmlText(myreader["title"].ToString().Substring(0, 11));
                    }
                    else
                    {
                        allMessStr2 += HtmlText(myreader["title"]);
                    }
                    // Ordinary boxes alternate in groups of four slots. With 4 pinned slots,
                    // iNumRecord starts at 4, so the first four ordinary rows use messbox11 and
                    // slots 8–11 use messbox10.
                    if ((iNumRecord / 4) % 2 != 1)
                    {
                        sMClass = "messbox10";
                    }
                    else
                    {
                        sMClass = "messbox11";
                    }
                    allMessStr += "<div class=\"" + sMClass + "\" ondblclick=\"fInfoFav('" + myreader["id"].ToString() + "')\">\n"
                          + "<div class=\"boxTitle\"><a href=\"/" + myreader["id"].ToString() + ".html\" target=\"_blank\">" + allMessStr2 + "</a></div>\n"
                          + "<div class=\"boxPrice\"><strong>￥</strong>" + sMPrice + "</div>\n"
                          + "<div class=\"boxContent\">" + sMContent + "</div>\n"
                          + "<div class=\"boxContact\">" + sMName + sMPhone + sMTel + sMQQ + "</div>\n"
                          + "<div class=\"boxDate\">" + Convert.ToDateTime(myreader["date"].ToString()).ToString("MM月dd") + "/评论" + myreader["comment"].ToString() + "/<a href=\"/delinfo/index.aspx?id=" + myreader["id"].ToString() + "\" target=\"_blank\">删除</a></div></div>\n";

                    iNumRecord += 1;
                }
            }
            else//图片
            {
                while (myreader.Read())
                {
                    sMPrice = "<span>面议</span>";
                    if (myreader["price"].ToString() != "0")
                    {
                        if (Convert.ToDouble(myreader["price"].ToString()) < 10000)
                        {
                            sMPrice = myreader["price"].ToString();
                        }
                        else
                        {
                            sMPrice = (Convert.ToDouble(myreader["price"].ToString()) / 10000) + "<span>万</span>";
                        }
                    }
                    allMessStr2 = "[" + HtmlText(myreader["sortname"]) + "/" + HtmlText(myreader["sortname1"]) + "]";
                    if (myreader["title"].ToString().Length > 11)
                    {
                        allMessStr2 += HtmlText(myreader["title"].ToString().Substring(0, 11));
                    }
                    else
                    {
                        allMessStr2 += HtmlText(myreader["title"]);
                    }
                    sMPic = "<img src=\"/images/nopic.gif\" alt=\"无图\" />";
                    if (myreader["pic"].ToString() != "")
                    {
                        sMPic = "<img src=\"/" + HtmlText(myreader["pic"]) + "\" alt=\"" + HtmlText(myreader["title"]) + "\" />";
                    }

                    sMPhone = "";
                    sMQQ = "";
                    sMTel = "";
                    sMName = "<span>联系人：</span>匿名";
                    iContactNum = 0;
                    iContentLen = iDescLong;
                    if (myreader["name"].ToString() != "")
                    {
                        sMName = "<span>联系人：</span>" + HtmlText(myreader["name"]);
                    }
                    if (myreader["tel"].ToString() != "")
                    {
                        sMPhone = "&nbsp;<span>/</span>&nbsp;<span>手机：</span><span class=\"num\" onmouseover=\"fTelInfo(this,1)\" onmouseout=\"fTelInfo(this,2)\">" + HtmlText(myreader["tel"]) + "</span>";
                    }
                    if (myreader["qq"].ToString() != "")
                    {
                        sMQQ = "&nbsp;<span>/</span>&nbsp;<a href=\"tencent://message/?uin=" + HtmlText(myreader["qq"]) + "&Site=" + sWebName + "&Menu=yes\"><img border=\"0\" align=\"absmiddle\" alt=\"点击这里给我发消息\" src=\"http://wpa.qq.com/pa?p=2:" + HtmlText(myreader["qq"]) + ":41\" /></a>";
                    }
                    if (myreader["phone"].ToString() != "")
                    {
                        sMTel = "&nbsp;<span>/</span>&nbsp;<span>电话：</span><span class=\"num\">" + HtmlText(myreader["phone"]) + "</span>";
                    }
                    sMContent = tools.htmlToText(myreader["content"].ToString());
                    if (sMContent.Length > 76)
                    {
                        sMContent = sMContent.Substring(0, 76) + "..";
                    }
                    sMClass = "mbl";
                    // In picture view stripes alternate on every row, following the parity of the
                    // running slot number.
                    if (iNumRecord % 2 == 1)
                    {
                        sMClass = "mbl01";
                    }
                    allMessStr += "<div class=\"" + sMClass + "\" ondblclick=\"fInfoFav('" + myreader["id"].ToString() + "')\"><div class=\"mblPic\">" + sMPic + "</div><div class=\"mblTitle\"><a href=\"/" + myreader["id"].ToString() + ".html\" target=\"_blank\">" + allMessStr2 + "</a></div><div class=\"mblPrice\"><strong>￥</strong>" + sMPrice + "</div>\n<div class=\"mblContent\">" + sMContent + "</div><div class=\"mblContact\">" + sMName + sMPhone + sMTel + sMQQ + "</div><div class=\"mblDate\">" + Convert.ToDateTime(myreader["date"].ToString()).ToString("MM月dd") + "/评论" + myreader["comment"].ToString() + "/<a href=\"/delinfo/index.aspx?id=" + myreader["id"].ToString() + "\" target=\"_blank\">删除</a></div></div>\n";
                    iNumRecord += 1;
                }
            }
            myreader.Close();
        }
        // All queries have finished by this point, so the connection is closed before the pager is
        // built from values already in memory.
        con.Close();
        con.Dispose();

        //显示内容
        messlist.InnerHtml = allMessStr + "<div class=\"clear\"></div>";

        //列表分页
        int iPageNum;
        float iPageNum2;
        // This is ceiling division of the slot total: 100 pinned slots plus 50 ordinary rows give
        // 150, which is 3 remainder 6, so 4 pages.
        iPageNum = iAllTotalNum / iListnum;
        iPageNum2 = iAllTotalNum % iListnum;
        if (iPageNum2 > 0)
        {
            iPageNum += 1;
        }
        messlist.InnerHtml = allMessStr + "<div class=\"clear\"></div>";
        int iBeginPage;//开始页数
        int iEndpage;//结束页数
        // The window holds up to 12 page numbers, starting six before the current page and clamped
        // to the valid range: page 10 of 30 shows 4–15, page 3 shows 1–12, and page 28 of 30 shows
        // 22–30.
        if (iNowpage - 6 < 1)
        {
            iBeginPage = 1;
        }
        else
        {
            iBeginPage = iNowpage - 6;
        }
        if (iBeginPage + 11 > iPageNum)
        {
            iEndpage = iPageNum;
        }
        else
        {
            iEndpage = iBeginPage + 11;
        }
        // The header shows current/total, then a first-page link; the current number gets the
        // extra "check" class, and the last link targets iPageNum.
        string sPageList = "<div class=\"pageNum\">第" + iNowpage + "/" + iPageNum + "页</div><div class=\"pageNum\"><a href=\"/" + sPath + "p1.html\">首页</a></div>";
        for (int i = iBeginPage; i <= iEndpage; i++)
        {
            if (i == iNowpage)
            {
                sPageList += "<div class=\"pageNum check\"><a href=\"/" + sPath + "p" + i + ".html\">" + i + "</a></div>";
            }
            else
            {
                sPageList += "<div class=\"pageNum\"><a href=\"/" + sPath + "p" + i + ".html\">" + i + "</a></div>";
            }
        }
        sPageList += "<div class=\"pageNum\"><a href=\"/" + sPath + "p" + iPageNum + ".html\">尾页</a></div>";

        // Both pager cells get identical markup.
        pagelist.InnerHtml = sPageList;
        pagelist1.InnerHtml = sPageList;

        con.Close();
        con.Dispose();
    }
}
