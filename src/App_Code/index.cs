  /*
   * Builds the home page in one Page_Load pass. It reads site settings through webinfo, opens a
   * single SQL connection and runs five queries in turn. Each query appends HTML to public strings
   * or to server controls' InnerHtml: the latest reviews, the top-level business categories, the
   * featured merchants, the listing grid and the page buttons. The listing grid is filled in two
   * stages that share the cell counter iM: pinned rows go first, then ordinary rows fill the grid
   * up to the per-page size. Settings s3, s5 and s7 act as switches that are on when equal to "0".
   */
  using System;
  using System.Web;
  using System.Web.SessionState;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;
  using System.Data.SqlClient;
  using System.Configuration;
  /// <summary>
  /// ASP.NET creates a new page instance for each request, so the string fields start empty on
  /// every load and only Page_Load appends to them.
  /// </summary>
  public class index : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState{
    /// <summary>
    /// Character limit for the body excerpt of the current listing. It is reset to contentCount1
    /// for every row and lowered when the row has several contact methods.
    /// </summary>
    private int contentCount;
    /// <summary>
    /// Base excerpt length. Rows with two contact methods get 47 and rows with three get 35.
    /// </summary>
    private int contentCount1 = 60;
    /// <summary>
    /// Number of non-empty tel, qq and phone fields in the current row; the name field is not
    /// counted.
    /// </summary>
    private int contactCount = 0;
    private int sortid = 0;
    public string sBizSortLi="";
    public string sMSort="";
    public string sAddressSort="";
    public string sBizDiv="";
    /// <summary>
    /// Stays empty unless the query string parses as a positive id and tool.tpoint returns
    /// non-empty text, in which case it holds a JavaScript alert call.
    /// </summary>
    public string sJS = "";//弹窗
    public string sWebTitle="";//网站标题
    public string sWebName = "";//网站名称
    public string sWebKeywords = "";//网站关键字
    public string sWebDescription = "";//网站描述
    public string sWebSitesay = "";//网站公告
    public string sAd = "";//网站广告1
    public string sAd1 = "";//网站广告2 
    public string sWebCity = "";//网站城市
    public string sWebDomain = "";//网站域名
    public string sAd9 = "";
    public string sComment="";//2017-05-13
    protected inc_top top;
    /// <summary>
    /// Receives the listing grid: one box is appended per row, and a clearing div closes it.
    /// </summary>
    protected System.Web.UI.HtmlControls.HtmlGenericControl messlist;
    /// <summary>
    /// Receives the page-button strip, built as one string and assigned once.
    /// </summary>
    protected System.Web.UI.HtmlControls.HtmlTableCell pagelist;
    /// <summary>
    /// Filled with the configured link HTML exactly as stored.
    /// </summary>
    protected System.Web.UI.HtmlControls.HtmlGenericControl link;
    protected inc_foot foot;
    /// <summary>
    /// Each SqlDataReader is closed before the next command executes on the same connection,
    /// because a connection without multiple active result sets allows only one open reader.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e){
      //获取页面基本信息
      webinfo  thiswebinfo= new webinfo();
      sWebTitle = thiswebinfo.title;
      sWebKeywords = thiswebinfo.keywords;
      sWebDescription = thiswebinfo.description;
      sWebSitesay = thiswebinfo.sitesay;
      sAd = thiswebinfo.ad1;//网站广告1
      sAd9 = thiswebinfo.ad9;
      sAd1 = thiswebinfo.ad8;//网站广告2  
      sWebCity = thiswebinfo.city;//网站城市
      sWebDomain = thiswebinfo.domain;//网站域名
      sWebName = thiswebinfo.name;//网站名称
      string s1 = thiswebinfo.s1;//s1，每页显示数
      string s3 = thiswebinfo.s3;//s3，
      string s5 = thiswebinfo.s5;//s5，0表示开启开关
      string s7 = thiswebinfo.s7;//s7，0表示开启开关
      link.InnerHtml = thiswebinfo.link;
      int iMessId=0;
      if(Request.QueryString!=null){
        // The whole query string is parsed, so only a bare number such as index.aspx?25 yields an
        // id. A form like id=25 fails to parse, and TryParse leaves iMessId at 0.
        int.TryParse(Request.QueryString.ToString(), out iMessId);
        if(iMessId>0){
          string a=tool.tpoint(iMessId);
          if (a!=""){
            // The backslash-n pair written here becomes a line break once the text sits inside the
            // JavaScript string literal built on the next line.
            a+="\\n"+sWebName+"(www."+sWebDomain+")";
            sJS="alert(\""+a+"\")";
          }
        }
      }
      // This one connection serves all five queries and is closed and disposed at the end of
      // Page_Load.
      SqlConnection conn= new SqlConnection(ConfigurationManager.ConnectionStrings["connstr"].ToString());
      conn.Open();
      //评论信息最近发布评论6条
      string s9="";
      if (s5 == "0") {//判断信息仅审核后显示
        s9 = " where power=1";
      }
      //增加每条下重复评论者消除功能
      using (SqlCommand rdComm = new SqlCommand("select top 6 * from zenravel_review where id in (select top 6 max(id) from zenravel_review" + s9 + " group by mid order by max(id) desc) order by id desc", conn)) {
        SqlDataReader sdr = rdComm.ExecuteReader();
        while (sdr.Read()){
          string ccLink = "/"+sdr["mid"].ToString() + ".html";
          // The item text for the review's mid goes through tools.valiStrCount with limit 13, and
          // the review content with limit 30; both are HTML-encoded before insertion.
          string ccMess = tools.getMidMess(sdr["mid"].ToString());
          //首页评论列表
          sComment+="<div class=\"divbox\">"+
                  "<div class=\"dbt01\"><a href=\""+ccLink+"\" target=\"_blank\">"+HttpUtility.HtmlEncode(tools.valiStrCount(ccMess,13))+"</a></div>"+
                  "<span class=\"text\">评论："+HttpUtility.HtmlEncode(tools.valiStrCount(sdr["content"].ToString(),30))+"</span>"+
                  "</div>\n\r";
        }

        sdr.Close();
      }
      //业务分类(调用表结构不一致)

      using (SqlCommand rdComm1 = new SqlCommand("select * from zenravel_bizsort where sortid=0 order by sortorder desc,id desc", conn)) {
        SqlDataReader sdr1 = rdComm1.ExecuteReader();

        while (sdr1.Read()){
          //首页业务分类列表
          //2016-11-2 
          sBizSortLi+="<li class=\"ibizsort\"><a href=\"/biz/s"+sdr1["id"].ToString()+"_a0_p1.html\" target=\"_blank\">"+sdr1["sortname"].ToString()+"</a></li>";
        }
        sdr1.Close();
        // The 更多 link is added after the loop, so it appears even when no category rows exist.
        sBizSortLi+="<li class=\"ibizsort\"><a href=\"/biz/\" target=\"_blank\">更多&gt;&gt;</a></li>";
      }

      //首页推荐商家 
      //取会员信息列表,会员编号=用户编号，按访问累计择优排列
      using (SqlCommand rdComm2 = new SqlCommand("select top 12 * from zenravel_user_list where power=0 and zenravel_num>200 order by zenravel_num desc, zenravel_vip desc,id desc", conn)) {
        SqlDataReader sdr2 = rdComm2.ExecuteReader();
        while (sdr2.Read()){

          string s3_pic;
          // An empty picture column falls back to a placeholder image.
          if (sdr2["zenravel_pic"].ToString() == ""){
            s3_pic = "/images/nopic.gif";//2016-11-2
          }else{
            s3_pic = sdr2["zenravel_pic"].ToString();//2016-11-2 
          }

          string s3_Link = "/biz/show-" + sdr2["id"].ToString() + ".html";
          if (sdr2["zenravel_vip"].ToString() == "1") {
            if (s7 == "0") {
              s3_Link = "/company/company_" + sdr2["id"].ToString() + ".html";
            } else {
              s3_Link = "http://www." + sdr2["zenravel_user_name"].ToString() + "." + sWebDomain + "";
            }
          }

          if (System.Text.RegularExpressions.Regex.IsMatch(sdr2["zenravel_url"].ToString(), "^https?://", System.Text.RegularExpressions.RegexOptions.IgnoreCase)) {
            s3_Link = sdr2["zenravel_url"].ToString();
          }
          string s3_tel="";
          if (sdr2["zenravel_tel"].ToString() != "") {
            s3_tel = sdr2["zenravel_tel"].ToString();
          }
          // When both numbers are filled, phone replaces tel, so at most one number is shown.
          if (sdr2["zenravel_phone"].ToString() != "") {
            s3_tel = sdr2["zenravel_phone"].ToString();
          }
          // The name goes through valiStrCount with limit 11 for the visible text but is used
          // whole in the alt text; every inserted value is encoded.
          sBizDiv+="<td class=\"ibizbox\"><a href=\""+HttpUtility.HtmlAttributeEncode(s3_Link)+"\" target=\"_blank\"><img src=\""+HttpUtility.HtmlAttributeEncode(s3_pic)+"\" class=\"pic\" alt=\""+HttpUtility.HtmlAttributeEncode(sdr2["zenravel_name"].ToString())+"的图标\" /></a>"+
            "<div class=\"ibizname\"><a href=\""+HttpUtility.HtmlAttributeEncode(s3_Link)+"\" target=\"_blank\">"+HttpUtility.HtmlEncode(tools.valiStrCount(sdr2["zenravel_name"].ToString(),11))+"</a>"+
            "<div><div class=\"ibiztel\">"+HttpUtility.HtmlEncode(s3_tel)+"</div>" +
            "</td>";
        }
        sdr2.Close();
      }

      //1,2取信息数，安设定;
      int webconfig_num = 48;
      // TryParse writes 0 on failure, overwriting the default above, so the fallback to 48 is
      // repeated here for settings that are unparsable, zero or negative.
      if (!int.TryParse(s1,out webconfig_num) || webconfig_num <= 0) {//导入最终的数据量
        webconfig_num = 48;
      }

      //2、获取记录总数
      int mNum;
      // Counts rows using the s3 switch, the same one the listing queries use; the reviews use s5
      // instead.
      using (SqlCommand rdComm3 = new SqlCommand("select count(*) from zenravel_mess" + (s3 == "0" ? " where power=1" : ""), conn)) {
        mNum = Convert.ToInt32(rdComm3.ExecuteScalar());//获取全部信息数（信息仅审核后显示时只计已审核的）
      }
      //3、开始引入分页函数
      if (mNum%webconfig_num==0){
        mNum=mNum/webconfig_num;//获取最大中分页
      }else{
        mNum=mNum/webconfig_num+1;//获取最大中分页
      }
      //首页推荐部分检索条件
      s9="";
      if (s3 == "0") {//判断信息仅审核后显示
        s9 = " where power=1 and topstate>0";
      }else {//信息置顶
        s9 = " where topstate>0";
      }
      // iM counts grid cells used so far, not rows. It drives both the stop condition and the
      // alternating style.
      int iM = 0;
      int haveSDNum = 0;//实际显示的数量
      //6 推荐信息列表
      //取置顶信息
      using (SqlCommand rdComm4 = new SqlCommand("select top " + webconfig_num + " * from zenravel_mess"+s9+" order by topstate desc, id desc", conn)) {

        SqlDataReader sdr4 = rdComm4.ExecuteReader();
        // The iM test stops reading once wide boxes have used up the page, since one row can take
        // several cells.
        while (sdr4.Read() && iM < webconfig_num) {
          string contentPrice = "<span>面议</span>";
          // Only the exact string "0" shows as negotiable; any other price must convert to a
          // number. For example, 25000 becomes 2.5 followed by 万, while 9999 is shown as is.
          if (sdr4["price"].ToString() != "0") {
            if (Convert.ToDouble(sdr4["price"].ToString()) < 10000) {
              contentPrice = sdr4["price"].ToString();
            }else{
              contentPrice = Convert.ToDouble(sdr4["price"].ToString()) / 10000 + "<span>万</span>";
            }
          }
          string contentTitle = "[" + sdr4["sortname"].ToString() + "/" + sdr4["sortname1"].ToString() + "]<br />";
          string classType = "messbox";
          // Topstate 2 and 4 take the wide-box branch; every other pinned value uses the one-cell
          // layout.
          if (sdr4["topstate"].ToString() != "2" && sdr4["topstate"].ToString() != "4" ) {//如果置顶标志为区域置顶和栏目置顶的部分不在滚动列表该部分处理
            string contentPhone = "";
            string contentQQ = "";
            string contentTel = "";
            string contentContact = "<span>联系人：</span>匿名<br />";
            contactCount = 0;
            contentCount = contentCount1;
            //联系方式
            if (sdr4["name"].ToString() != "") {
              contentContact = "<span>联系人：</span>" + HttpUtility.HtmlEncode(sdr4["name"].ToString()) + "<br />";
            }
            if (sdr4["tel"].ToString() != "") {
              contactCount ++;
              contentTel = "<span>手&nbsp;&nbsp;机：</span><span class=\"num\" onmouseover=\"fTelInfo(this,1)\" onmouseout=\"fTelInfo(this,2)\">" + HttpUtility.HtmlEncode(sdr4["tel"].ToString()) + "</span><br />";
            }
            if (sdr4["qq"].ToString() != "") {
              contactCount++;
              contentQQ = "<span>&nbsp;&nbsp;Q&nbsp;Q：</span><a href=\"tencent://message/?uin=" + HttpUtility.UrlEncode(sdr4["qq"].ToString()) + "&Site=" + sWebName + "&Menu=yes\"><img border=\"0\" align=\"absmiddle\" alt=\"点击这里给我发消息\" src=\"http://wpa.qq.com/pa?p=2:" + HttpUtility.UrlEncode(sdr4["qq"].ToString()) + ":41\" /></a><br />";
            }
            if (sdr4["phone"].ToString() != "") {
              contactCount ++;
              contentPhone = "<span>电&nbsp;&nbsp;话：</span><span class=\"num\">" + HttpUtility.HtmlEncode(sdr4["phone"].ToString()) + "</span><br />";
            }
            // For example, tel and qq set give contactCount 2 and a limit of 60-13 = 47, while all
            // three set give 35.
            if (contactCount > 1) {
              contentCount = contentCount1-13;
            }
            if (contactCount > 2) {
              contentCount = contentCount1-25;
            }
            //内容侧
            string contentContent = tools.htmlToText(sdr4["content"].ToString());
            // The text is cut before encoding, so the limit counts plain characters rather than
            // entities, and .. marks the cut.
            if (contentContent.Length > contentCount) {
              contentContent = HttpUtility.HtmlEncode(contentContent.Substring(0, contentCount)) + "..";
            } else {
              contentContent = HttpUtility.HtmlEncode(contentContent);
            }
            // A stored picture path becomes a [图] link ahead of the text; otherwise two
            // non-breaking spaces are prefixed.
            if (sdr4["pic"].ToString() != "") {
              contentContent = "<a href=\"/" + HttpUtility.HtmlAttributeEncode(sdr4["pic"].ToString()) + "\" target=\"_blank\"><span class=\"tu\">[图]</span></a>" + contentContent;
            }else{
              contentContent="&nbsp;&nbsp;"+contentContent;
            }
            //标题侧
            if (sdr4["title"].ToString().Length > 10) {
              contentTitle += HttpUtility.HtmlEncode(sdr4["title"].ToString().Substring(0, 10)) ;
            }else{
              contentTitle += HttpUtility.HtmlEncode(sdr4["title"].ToString());
            }
            // iM/4%2 switches the style every four cells: iM 0–3 give messbox10, 4–7 give
            // messbox11, and 8–11 give messbox10 again. Topstate 1 rows get messboxv10 instead.
            if (sdr4["topstate"].ToString() != "1"){
              if (iM / 4 % 2 != 1) {
                classType = "messbox10";
              }else {
                classType = "messbox11";
              }
            }else{
              classType = "messboxv10";
            }
            messlist.InnerHtml += "<div class=\"" + classType + "\" ondblclick=\"fInfoFav('"+sdr4["id"].ToString()+"')\">"+
            "\n<div class=\"boxTitle\"><a href=\"/" + sdr4["id"].ToString() + ".html\" target=\"_blank\">" + contentTitle + "</a></div>"+
            "\n<div class=\"boxPrice\"><strong>￥</strong>" + contentPrice + "</div>"+
            "\n<div class=\"boxContent\">" + contentContent + "</div>"+
            "\n<div class=\"boxContact\">" + contentContact +  contentTel + contentPhone +  contentQQ + "</div>"+
            "\n<div class=\"boxDate\">" + Convert.ToDateTime(sdr4["date"].ToString()).ToString("MM月dd").ToString()+"/评论"+ sdr4["comment"].ToString() +"/<a href=\"/delinfo/index.aspx?id=" + sdr4["id"].ToString() + "\" target=\"_blank\">删除</a></div></div>\n";//信息浏览
            // A normal box takes one cell.
            iM++;//累加分页

          }else{
            // Wide boxes keep the full title.
            contentTitle += HttpUtility.HtmlEncode(sdr4["title"].ToString());
            //栏目置顶和区域置顶 4为栏目置顶
            if (sdr4["topstate"].ToString()== "4") {
              classType = "messboxv40";
              // Topstate 4 takes four cells, so iM can pass the page size: at 46 of 48 it reaches
              // 50, and no ordinary rows are added.
              iM=iM+4;//超宽类型占4列
              // Wide boxes show content as stored, with no excerpt limit and no contact block.
              messlist.InnerHtml += "<div class=\"" + classType+"\" ondblclick=\"fInfoFav('"+sdr4["id"].ToString()+"')\">"+
              "\n<div class=\"boxTitle\"><a href=\"/" + sdr4["id"].ToString() + ".html\" target=\"_blank\">" + contentTitle + "</a></div>"+
              "\n<div class=\"boxPrice\"><strong>￥</strong>" + contentPrice + "</div>"+
              "\n<div class=\"boxContent\">" + sdr4["content"].ToString() + "</div>"+
              "\n<div class=\"boxDate\">" + Convert.ToDateTime(sdr4["date"].ToString()).ToString("MM月dd").ToString()+"/评论"+ sdr4["comment"].ToString() +"/<a href=\"/delinfo/index.aspx?id=" + sdr4["id"].ToString() + "\" target=\"_blank\">删除</a></div></div>\n";//信息浏览
            }
            //2为区域置顶
            if (sdr4["topstate"].ToString()== "2") {
              classType = "messboxv20";
              // Topstate 2 takes two cells.
              iM=iM+2;//类型占2列
              messlist.InnerHtml += "<div class=\"" + classType+"\" ondblclick=\"fInfoFav('"+sdr4["id"].ToString()+"')\">"+
              "\n<div class=\"boxTitle\"><a href=\"/" + sdr4["id"].ToString() + ".html\" target=\"_blank\">" + contentTitle + "</a></div>"+
              "\n<div class=\"boxPrice\"><strong>￥</strong>" + contentPrice + "</div>"+
              "\n<div class=\"boxContent\">" + sdr4["content"].ToString() + "</div>"+
              "\n<div class=\"boxDate\">" + Convert.ToDateTime(sdr4["date"].ToString()).ToString("MM月dd").ToString()+"/评论"+ sdr4["comment"].ToString() +"/<a href=\"/delinfo/index.aspx?id=" + sdr4["id"].ToString() + "\" target=\"_blank\">删除</a></div></div>\n";//信息浏览
            }

          }

        }
        sdr4.Close();
      }

      // Ordinary rows only fill the cells left over. For example, 48 per page with 5 one-cell
      // pinned boxes leaves 43.
      if (webconfig_num-iM>0) {//判断是否要补全非置顶的信息列表
      //0表示开启审核开关,非0表示未审核也可以浏览
        if (s3 == "0") {//判断信息仅审核后显示
          s9 = " where power=1 and topstate=0";
        } else {
          s9 = " where topstate=0";
        }
      // iM carries over from the pinned stage, so the alternating style continues across both
      // lists.
      using (SqlCommand rdComm4 = new SqlCommand("select top " + (webconfig_num-iM) + " * from zenravel_mess"+s9+" order by topstate desc, id desc", conn)) {
      SqlDataReader sdr4 = rdComm4.ExecuteReader();

      while (sdr4.Read()){
        string contentPrice="<span>面议</span>";
        //如果设置了价格则显示价格信息
        if (sdr4["price"].ToString() != "0"){
          //判断单位万
          if(Convert.ToDouble(sdr4["price"].ToString())<10000){
            contentPrice =sdr4["price"].ToString();
          }else{
            contentPrice =Convert.ToDouble(sdr4["price"].ToString())/10000+"<span>万</span>";
          }
        }
        //首页列表标题，栏目
        string contentTitle="["+sdr4["sortname"].ToString()+"/"+sdr4["sortname1"].ToString()+"]<br />";
        //首页列表样式
        string classType="messbox";
        //index列表条目添加数据,首页列表内容，联系方式
        string contentPhone="";
        string contentQQ="";
        string contentTel="";
        string contentContact="<span>联系人：</span>匿名<br />";
        // The per-row counters are instance fields, so they are reset for every row, as in the
        // pinned loop.
        contactCount = 0;
        contentCount = contentCount1;
        //联系方式
        if(sdr4["name"].ToString()!=""){
          contentContact="<span>联系人：</span>"+HttpUtility.HtmlEncode(sdr4["name"].ToString())+"<br />";
        }
        if(sdr4["tel"].ToString()!=""){
          contactCount++;
          contentTel="<span>手&nbsp;&nbsp;机：</span><span class=\"num\" onmouseover=\"fTelInfo(this,1)\" onmouseout=\"fTelInfo(this,2)\">"+HttpUtility.HtmlEncode(sdr4["tel"].ToString())+"</span><br />";
        }
        if(sdr4["qq"].ToString()!=""){
          contactCount++;
          contentQQ="<span>&nbsp;&nbsp;Q&nbsp;Q：</span><a href=\"tencent://message/?uin="+HttpUtility.UrlEncode(sdr4["qq"].ToString())+"&Site="+sWebName+"&Menu=yes\"><img border=\"0\" align=\"absmiddle\" alt=\"点击这里给我发消息\" src=\"http://wpa.qq.com/pa?p=2:"+HttpUtility.UrlEncode(sdr4["qq"].ToString())+":41\" /></a><br />";
        }
        if(sdr4["phone"].ToString()!=""){
          contactCount++;
          contentPhone="<span>电&nbsp;&nbsp;话：</span><span class=\"num\">"+HttpUtility.HtmlEncode(sdr4["phone"].ToString())+"</span><br />";
        }
        if (contactCount > 1) {
          contentCount = contentCount1-13;
        }
        if (contactCount > 2) {
          contentCount = contentCount1-25;
        }
        //内容侧
        string contentContent = tools.htmlToText(sdr4["content"].ToString());
        if (contentContent.Length > contentCount) {
          contentContent = HttpUtility.HtmlEncode(contentContent.Substring(0, contentCount)) + "..";
        } else {
          contentContent = HttpUtility.HtmlEncode(contentContent);
        }
        if (sdr4["pic"].ToString() != "") {
          contentContent = "<a href=\"/" + HttpUtility.HtmlAttributeEncode(sdr4["pic"].ToString()) + "\" target=\"_blank\"><span class=\"tu\">[图]</span></a>" + contentContent;
        }else{
          contentContent="&nbsp;&nbsp;"+contentContent;
        }
        //标题侧
        if (sdr4["title"].ToString().Length>10) {
          contentTitle += HttpUtility.HtmlEncode(sdr4["title"].ToString().Substring(0, 10)) ;
        }else{
          contentTitle += HttpUtility.HtmlEncode(sdr4["title"].ToString());
        }
        // Ordinary rows always use the alternating one-cell styles.
        if (iM/4%2!=1) {
          classType = "messbox10";
        }else {
          classType = "messbox11";
        }
        messlist.InnerHtml+="<div class=\""+classType+"\" ondblclick=\"fInfoFav('"+sdr4["id"].ToString()+"')\">"+  
          "\n<div class=\"boxTitle\"><a href=\"/" + sdr4["id"].ToString() + ".html\" target=\"_blank\">" + contentTitle + "</a></div>"+
          "\n<div class=\"boxPrice\"><strong>￥</strong>" + contentPrice + "</div>"+
          "\n<div class=\"boxContent\">" +contentContent+"</div>"+
          "\n<div class=\"boxContact\">"+contentContact+contentTel + contentPhone+contentQQ + "</div>"+
          "\n<div class=\"boxDate\">" + Convert.ToDateTime(sdr4["date"].ToString()).ToString("MM月dd").ToString()+"/评论"+ sdr4["comment"].ToString() +"/<a href=\"/delinfo/index.aspx?id=" + sdr4["id"].ToString() + "\" target=\"_blank\">删除</a></div></div>\n";//信息浏览
        iM++;//累加分页
      }
      sdr4.Close();
      }
      }
      // The clearing div follows the boxes of both stages.
      messlist.InnerHtml += "<div class=\"clear\"></div>";
      //添加分页按钮
      int pageMax=12;//显示的分页按钮数量
      // Page links take the form /s0_a0_m0_p{n}.html.
      string lastStr= "s0_a0_m0_";
      int lastStrM=mNum;
      // Page 1 is always rendered as current. With 0 rows, lastStrM is 0, so the header reads 1/0
      // and the last-page link targets p0.html.
      string pageList="<div class=\"pageNum\">第1/" + lastStrM + "页</div><div class=\"pageNum\"><a href=\"/" + lastStr + "p1.html\">首页</a></div><div class=\"pageNum check\"><a href=\"/" + lastStr + "p1.html\">1</a></div>";
      // Buttons run from 2 up to the smaller of 12 and the page count. With 3 pages the strip is
      // 1, 2, 3, then 尾页 linking to p3.
      for(int i=2;i<=pageMax && i<=lastStrM;i++){//首页只显示12个分页按钮
        pageList=pageList+
          "<div class=\"pageNum\"><a href=\"/" + lastStr + "p"+i+".html\">"+i+"</a></div>";
      }
      pageList=pageList+"<div class=\"pageNum\"><a href=\"/" + lastStr + "p"+lastStrM+".html\">尾页</a></div>";
      pagelist.InnerHtml=pageList;
      conn.Close();
      conn.Dispose();

    }
  }
