/*
 * Builds a mobile listing of zenravel_mess rows. Query values s (a zenravel_sort id), a (a
 * zenravel_city id), m (a price range) and p (the page) drive the sort and city link lists, a
 * shared SQL where clause and a paged list. Top rows (topstate 1 or more) fill the first pages and
 * ordinary rows follow, so one page can hold the tail of the top rows and the head of the ordinary
 * ones. One open connection serves every query, and the results go into messlist and pagelist.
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

public partial class wap_index : System.Web.UI.Page
{
    public string sWebTitle = "", sWebName = "", sWebDomain = "", sWebCity = "";

    public string sReUrl = "";
    public string allMessStr = "", sAddressSort = "";
    public string sAd = "",sAd9="";
    public string sMSort = "", sSSort = "";
    /// <summary>
    /// m1 and m2 hold the lower and upper price bounds split from m.
    /// </summary>
    public string m1 = "", m2 = "";

    public string sDisplayTypeSort = "", sStat = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        int allCount = 0, k = 0, PageSize = 20;
        webinfo myweb = new webinfo();
        string webCity = myweb.city;
        sAd = myweb.ad2;
        sAd9 = myweb.ad9;
        sWebTitle =webCity+"分类信息";
        sWebName = myweb.name;
        sWebDomain = " www." + myweb.domain;
        sWebCity = myweb.city;
        sStat = myweb.stat;
        string sMsgRequired = myweb.s3;

        string mSort = myweb.s8;
        
        string sSort = tool.requestStr("s"), aSort = tool.requestStr("a"), mSort2 = tool.requestStr("m");
        // Missing s, a and m default to "0", which means no filter.
        if (sSort == "") sSort = "0";
        if (aSort == "") aSort = "0";
        if (mSort2 == "") mSort2 = "0";
        int iTemp;
        // Non-integer s and a are reset to "0", so only integers are joined into the SQL below; m
        // reaches SQL only after it parses as decimals.
        if (!int.TryParse(sSort, out iTemp)) sSort = "0";
        if (!int.TryParse(aSort, out iTemp)) aSort = "0";

        SqlConnection myconn = new SqlConnection(ConfigurationManager.ConnectionStrings["connstr"].ToString());
        myconn.Open();
        string sSortTemp = "", sSortTemp1="";
        if (sSort != "0")
        {
            sSortTemp = sSort;
            k = 0;
            tool.idToName(sSort, out k);
            sWebTitle = tool.idToName(sSort,out k);
            // A nonzero k makes the chosen s a child of k: sSortTemp1 keeps the child, sSortTemp
            // becomes k so that k is matched in the top-level list, and k's name is put before the
            // title.
            if (k != 0)
            {
                sSortTemp1 = sSortTemp;
                sSortTemp = k.ToString();
                sWebTitle = tool.idToName(k.ToString(), out k) + sWebTitle;
            }
            sWebTitle = webCity + sWebTitle + "信息";
        }
        SqlCommand myCommand1 = new SqlCommand("select * from zenravel_sort where sortid=0 order by sortorder desc", myconn);
        SqlDataReader myreader1 = myCommand1.ExecuteReader();

        // The first entry is plain highlighted text when no sort is chosen; otherwise it links
        // with s reset to 0 and a and m kept.
        if (sSortTemp == "") sMSort += "<li class=\"sour\">全部</li>";
        else sMSort += "<li><a href=\"s0_a"+aSort+"_m"+mSort2+"_p1.html\">全部</a></li>";
        while (myreader1.Read())
        {
            string sStyle = "";
            // The selected top-level entry is shown unlinked with class sour, and every other
            // entry links to page 1 with its own id and the current a and m.
            if (myreader1["id"].ToString() == sSortTemp) sMSort += "<li class=\"sour\">" + myreader1["sortname"].ToString() + "</li>";
            else sMSort += "<li" + sStyle + "><a href=\"s" + myreader1["id"].ToString() + "_a" + aSort + "_m" + mSort2 + "_p1.html\">" + myreader1["sortname"].ToString() + "</a></li>";
        }
        myreader1.Close();
        // Children of the selected top-level sort form a second list, whose first link filters on
        // the parent id alone.
        if (sSortTemp != "")
        {
            sSSort = "<div class=\"item\"><label>详细：</label><ul class=\"sortul\">";
            if (sSortTemp1 == "") sSSort += "<li class=\"sour\">全部</li>";
            else sSSort += "<li><a href=\"s" + sSortTemp + "_a" + aSort + "_m" + mSort2 + "_p1.html\">全部</a></li>";
            myCommand1 = new SqlCommand("select * from zenravel_sort where sortid=" + sSortTemp + " order by sortorder desc", myconn);
            myreader1 = myCommand1.ExecuteReader();
            while (myreader1.Read())
            {
                string sStyle = "";
                if (myreader1["id"].ToString() == sSortTemp1) sSSort += "<li class=\"sour\">" + myreader1["sortname"].ToString() + "</li>";
                else sSSort += "<li" + sStyle + "><a href=\"s" + myreader1["id"].ToString() + "_a" + aSort + "_m" + mSort2 + "_p1.html\">" + myreader1["sortname"].ToString() + "</a></li>";
            }
            sSSort += "</ul><div class=\"clear\"></div></div>";
            myreader1.Close();
        }
        if (aSort == "0") sAddressSort += "<li class=\"sour\">全部</li>";
        else sAddressSort += "<li><a href=\"s" + sSort + "_a0_m" + mSort2 + "_p1.html\">全部</a></li>";
        
        myCommand1 = new SqlCommand("select * from zenravel_city where qth8topid=0 order by qth8order desc", myconn);
        myreader1 = myCommand1.ExecuteReader();
        while (myreader1.Read())
        {
            string sStyle = "";
            // City links keep the current s and m, and the matching city is shown unlinked.
            if (myreader1["id"].ToString() == aSort) sAddressSort += "<li class=\"sour\">" + myreader1["qth8Name"].ToString() + "</li>";
            else sAddressSort += "<li><a href=\"s" + sSort + "_a" + myreader1["id"].ToString() + "_m" + mSort2 + "_p1.html\">" + myreader1["qth8Name"].ToString() + "</a></li>";
        }
        myreader1.Close();
        myreader1.Dispose();
        string sqlWhere = "";
        // When s3 is "0" only rows with power 1 are listed, otherwise every row except power -1;
        // both also require overdate to be after today's date.
        if (sMsgRequired == "0") sqlWhere = "power=1 and overdate>'" + System.DateTime.Now.ToString("yyyy-MM-dd") + "'";
        else sqlWhere = "power<>-1 and overdate>'" + System.DateTime.Now.ToString("yyyy-MM-dd") + "'";

        if (sSort == "" || sSort == "0") sSort = "0";
        else
        {
            // A top-level choice filters the sort column, and a child choice filters the sort1
            // column.
            if (sSortTemp1 == "") sqlWhere += " and sort=" + sSort;
            else sqlWhere += " and sort1=" + sSort;
        }
        if (aSort == "" || aSort == "0") aSort = "0";
        else sqlWhere += " and address='" + aSort + "'";
        if (mSort2 == "" || mSort2 == "0") mSort2 = "0";
        else
        {
            // m has the form "low,high"; for example "100,500" adds price>100 and price<500, and
            // any other shape adds no price filter.
            string[] mStr = mSort2.Split(',');
            if (mStr.Length == 2)
            {
                m1 = mStr[0].ToString();
                m2 = mStr[1].ToString();
                decimal dTemp;
                if (decimal.TryParse(m1, out dTemp) && decimal.TryParse(m2, out dTemp))
                    sqlWhere += " and (price>" + m1 + " and price<" + m2 + ")";
            }
        }
        
        sReUrl = "/s" + sSort + "_a" + aSort + "_mMU_p1.html";
        // This is the prefix for page links: s=3, a=0, m=0 gives "s3_a0_m0_", so page 2 becomes
        // "s3_a0_m0_p2.html".
        string fileListName = "s" + sSort + "_a" + aSort + "_m" + mSort2 + "_";

        int page = 1, topPageCount = 0, topCount = 0, topOnLastPage = 0;

        // A missing, non-numeric or non-positive p gives page 1; larger pages are not capped.
        int.TryParse(tool.requestStr("p"), out page); if (page <= 0) page = 1;
        
        myCommand1 = new SqlCommand("select count(*) from zenravel_mess where topstate>=1 and " + sqlWhere, myconn);
        int.TryParse(myCommand1.ExecuteScalar().ToString(), out topCount);
        myCommand1 = new SqlCommand("select count(*) from zenravel_mess where topstate=0 and " + sqlWhere, myconn);
        // allCount covers both top and ordinary matches and sets the page count.
        int.TryParse(myCommand1.ExecuteScalar().ToString(), out allCount); allCount = allCount + topCount;

        // Top rows take whole pages first. topOnLastPage counts the top rows on their last page
        // and newOnLastPage the ordinary rows that fill the rest of it. With 25 top rows: 5,
        // topPageCount 2, newOnLastPage 15. With 40: topPageCount 2, topOnLastPage 20,
        // newOnLastPage 0. With none: topPageCount 0, newOnLastPage 0.
        topOnLastPage = topCount % PageSize;
        if (topOnLastPage > 0) topPageCount = topCount / PageSize + 1; else { topPageCount = topCount / PageSize; topOnLastPage = PageSize; }

        int newOnLastPage = PageSize - topOnLastPage;
        
        int newTake, newSkip, topTake, topSkip;
        // With 25 top rows, page 1 takes top rows 1 to 20, and page 2 takes top rows 21 to 25 plus
        // the first 15 ordinary rows. Page 3 skips those 15 and takes 20 ordinary rows, and page 4
        // skips 35.
        if (page == topPageCount)
        {
            newTake = newOnLastPage;
            newSkip = 0;
            topTake = topOnLastPage;
            topSkip = topCount - topOnLastPage;
        }
        else if (page > topPageCount)
        {
            newTake = PageSize;
            newSkip = newOnLastPage + (page - topPageCount - 1) * PageSize;
            topTake = 0;
            topSkip = topCount;
        }
        else
        {
            newTake = 0;
            newSkip = 0;
            topTake = PageSize;
            topSkip = (page - 1) * PageSize;
        }

        string allMess1 = "";
        string allMess2 = "";
        // Top rows are fetched in full, newest topstate and id first, and the reader skips topSkip
        // of them.
        if (topTake > 0) allMess2 = "select * from zenravel_mess where topstate>=1 and " + sqlWhere + " order by topstate desc,id desc";
        else allMess2 = "";
        if (newTake > 0)
        {
            if (newSkip == 0) allMess1 = "select top " + newTake + " * from zenravel_mess where topstate=0 and " + sqlWhere + " order by id desc";
            else
            {
                // Later ordinary pages use keyset paging: the smallest id among the first newSkip
                // rows, newest first, marks the cut, and the next newTake rows have smaller ids.
                myCommand1 = new SqlCommand("select min(id) from zenravel_mess where id in(select top " + newSkip + " id from zenravel_mess where topstate=0 and " + sqlWhere + " order by id desc)", myconn);
                string minID = myCommand1.ExecuteScalar().ToString();
                // With no earlier rows, min returns NULL, which reads as empty, so 0 is used.
                if (minID == "") minID = "0";
                allMess1 = "select top " + newTake + " * from zenravel_mess where id<" + minID + " and topstate=0 and " + sqlWhere + " order by id desc";
            }
        }
        else allMess1 = "";
        if (allMess2 != "")
        {
            myCommand1 = new SqlCommand(allMess2, myconn);
            SqlDataReader myreader = myCommand1.ExecuteReader();
            if (topSkip > 0)
            {
                for (int i = 0; i < topSkip; i++)
                    myreader.Read();
            }
            for (int i = 0; i < topTake; i++)
            {
                myreader.Read();
                string strPrice = "";
                // A price of "0" shows nothing and a price below 10000 shows as stored. From 10000
                // up, the price is divided by 10000 and followed by 万, so 25000 shows as 2.5万.
                if (myreader["price"].ToString() != "0")
                {
                    if (Convert.ToDouble(myreader["price"].ToString()) < 10000)
                        strPrice = "&nbsp;" + myreader["price"].ToString();
                    else
                        strPrice = "&nbsp;" + (Convert.ToDouble(myreader["price"].ToString()) / 10000.0) + "<span>万</span>";
                }
                string strTitle = "";
                // Titles longer than 16 characters are cut before HTML encoding, so no entity is
                // split.
                if (myreader["title"].ToString().Length > 16) strTitle = strTitle + HttpUtility.HtmlEncode(myreader["title"].ToString().Substring(0, 16));
                else strTitle = strTitle + HttpUtility.HtmlEncode(myreader["title"].ToString());

                string teltemp = "", sQQ = "", sPhone="";

                // Only one contact is shown: tel as a link if present, else phone, else QQ.
                if (myreader["tel"].ToString() != "")
                {
                    teltemp = "&nbsp;手机：<a href=\"http://e.classifieds.example/cha/" + HttpUtility.HtmlEncode(myreader["tel"].ToString()) + ".html\" target=\"_blank\">" + HttpUtility.HtmlEncode(myreader["tel"].ToString()) + "</a>";
                }
                if (teltemp == "")
                {
                    if (myreader["phone"].ToString() != "")
                        sPhone = "&nbsp;电话：" + HttpUtility.HtmlEncode(myreader["phone"].ToString());
                    else 
                    {
                        if (myreader["qq"].ToString() != "") sQQ = "&nbsp;QQ：" + HttpUtility.HtmlEncode(myreader["qq"].ToString());
                    }
                }
                // Top rows carry the [顶] marker; ordinary rows below use the same layout without
                // it.
                allMessStr += "<li><a href=\"/wap/" + myreader["id"].ToString() + ".html\" target=\"_blank\">" + strTitle + "</a><span>" + strPrice + "</span>&nbsp<span>[顶]</span><div class=\"c\">" + teltemp + sPhone + sQQ + "&nbsp;(" + myreader["sortname"].ToString() + "/" + myreader["sortname1"].ToString() + "/" + Convert.ToDateTime(myreader["date"].ToString()).ToString("MM-dd") + ")</div></li>\n";
            }
            myreader.Close();
        }
        
        if (newTake > 0)
        {
            myCommand1 = new SqlCommand(allMess1, myconn);
            SqlDataReader myreader = myCommand1.ExecuteReader();
            for (int i = topTake; myreader.Read(); i++)
            {
                string strPrice = "";
                if (myreader["price"].ToString() != "0")
                {
                    if (Convert.ToDouble(myreader["price"].ToString()) < 10000)
                        strPrice = "&nbsp;" + myreader["price"].ToString();
                    else
                        strPrice = "&nbsp;" + (Convert.ToDouble(myreader["price"].ToString()) / 10000.0) + "<span>万</span>";
                }
                string strTitle = "";
                if (myreader["title"].ToString().Length > 16) strTitle = strTitle + HttpUtility.HtmlEncode(myreader["title"].ToString().Substring(0, 16));
                else strTitle = strTitle + HttpUtility.HtmlEncode(myreader["title"].ToString());

                string teltemp = "", sQQ = "", sPhone="";

                if (myreader["tel"].ToString() != "")
                {
                    teltemp = "手机：<a href=\"http://e.classifieds.example/cha/" + HttpUtility.HtmlEncode(myreader["tel"].ToString()) + ".html\" target=\"_blank\">" + HttpUtility.HtmlEncode(myreader["tel"].ToString()) + "</a>";
                }
                if (teltemp == "")
                {
                    if (myreader["phone"].ToString() != "")
                        sPhone = "电话：" + HttpUtility.HtmlEncode(myreader["phone"].ToString()); 
                    else 
                    {
                        if (myreader["qq"].ToString() != "") sQQ = "QQ：" + HttpUtility.HtmlEncode(myreader["qq"].ToString());
                    }
                }
                allMessStr += "<li><a href=\"/wap/" + myreader["id"].ToString() + ".html\" target=\"_blank\">" + strTitle + "</a><span>" + strPrice + "</span><div class=\"c\">" + teltemp + sPhone + sQQ + "&nbsp;(" + myreader["sortname"].ToString() + "/" + myreader["sortname1"].ToString() + "/" + Convert.ToDateTime(myreader["date"].ToString()).ToString("MM-dd") + ")</div></li>\n";
            }
            myreader.Close();
        }

        myconn.Close();
        myconn.Dispose();    
        
        messlist.InnerHtml = allMessStr + "<div class=\"clear\"></div>";

        // Total pages round up: 41 rows give 3 pages, and 0 rows give 0.
        int itempageall = allCount / PageSize;
        float tempi = allCount % PageSize;
        if (tempi > 0) itempageall = itempageall + 1;

        messlist.InnerHtml = allMessStr + "<div class=\"clear\"></div>";

        int itemPage1 = 0;
        // The window holds at most seven numbers, starting at page-3 and capped at the last page:
        // page 10 of 50 shows 7 to 13, and page 2 shows 1 to 7. With no pages the loop does not
        // run.
        if ((page - 3) < 1) itemPage1 = 1;
        else itemPage1 = page - 3;

        int itemPage2 = 0;
        if (itemPage1 + 6 > itempageall) itemPage2 = itempageall;
        else itemPage2 = itemPage1 + 6;

        // The header shows current and total pages and then a first-page link; the last-page link
        // follows the numbers.
        string sPage = "<li>第" + page + "/" + itempageall + "页</li>" + "<li><a href=\"" + fileListName + "p1.html\">&lt;&lt;</a></li>";

        for (int i = itemPage1; i <= itemPage2; i++)
        {
            if (i == page)
                sPage += "<li class=\"t\"><a href=\"" + fileListName + "p" + i + ".html\">" + i + "</a></li>";
            else
                sPage += "<li><a href=\"" + fileListName + "p" + i + ".html\">" + i + "</a></li>";
        }
        sPage += "<li><a href=\"" + fileListName + "p" + itempageall + ".html\">&gt;&gt;</a></li>";
        pagelist.InnerHtml = sPage;
    }
}
