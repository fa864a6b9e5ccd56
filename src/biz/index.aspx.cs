/*
 * Builds the business directory listing page. It reads a category and an area from the query
 * string and turns them into SQL filter text. It then renders the category and area menus with the
 * current choice marked, and fills one page of 21 businesses plus a page-number bar. All queries
 * share one open connection, and each reader is closed before the next command runs, because a
 * connection carries one open reader at a time unless multiple active result sets are enabled. VIP
 * rows come ahead of the rest, so a page number maps to a slice of VIP rows, non-VIP rows, or
 * both.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Data.SqlClient;
using System.Configuration;
using System.Text.RegularExpressions;
public partial class biz_index : Page{
    /// <summary>
    /// The page, category and area values are read when the page object is constructed, before
    /// Page_Load runs, and Page_Load rewrites them to their parsed integer form.
    /// </summary>
    private string pn = tools.requestQueryString("p");   // 页码
    public string s1 = tools.requestQueryString("s");   // 分类变量
    public string ct = tools.requestQueryString("a");   // 区域变量
    public string sWebCity = "";                   // 城市
    public string sWebName = "";                   // 网站名称
    public string sWebDomain = "";                 // 域名
    public string bizTitle = "商家分类";   // 当前所在分类
    public string bizsortHtml = "";                // 二级分类输出
    public string sMainSort = "";                  // 一级分类输出
    public string sSSort = "";                     // 二级分类输出
    public string sAddressSort = "";               // 地区分类输出
    public string sAd = "";
    public string sAd2 = "";

    //发布的用户信息
    public string bizListStr = "";
    //页码
    public string pageStr = "";

    protected void Page_Load(object sender, EventArgs e){
        int pageIndex=0;
        int sIntType=0;
        int cIntType=0;
        // TryParse leaves 0 in the target on a missing or non-numeric value. For example, s=abc
        // becomes category 0, meaning no category filter, and a=7x becomes area 0.
        int.TryParse(pn,out pageIndex);
        int.TryParse(ct,out cIntType);
        int.TryParse(s1,out sIntType);

        // From here on, s1 and ct hold only the decimal text of an int, and that text is what gets
        // joined into the SQL and link strings below.
        ct=cIntType.ToString();
        s1=sIntType.ToString();

        // Page 0, whether it came from p=0 or from an unparseable p, is treated as page 1; any
        // other value is kept as parsed.
        if(pageIndex==0){
            pn="1";
            pageIndex=1;
        }else{
            pn=pageIndex.ToString();
        }

        webinfo webObj=new webinfo();
        sWebCity=webObj.city;
        sWebName=webObj.name;
        sWebDomain=webObj.domain;
        sAd=webObj.ad4;
        sAd2=webObj.ad5;
        string webIsCopy=webObj.s7;
        //查询的条件，供询问数据库使用
        SqlConnection conn=new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
        conn.Open();
        // Later queries append " and ..." conditions to this shared filter, so it has to start as
        // a complete condition that those pieces can follow.
        string tempWhereStr="power=0";
        string tempSortId="0";  //  父分类的值，0代表没有。
        string tempSSortId="0";  //子分类的值
        SqlCommand com;
        SqlDataReader rTmp;
        // A row whose sortid is 0 is a top-level category and filters on zenravel_sort. Any other
        // row is a subcategory whose parent is sortid, and the filter moves to zenravel_sort_1. If
        // no row matches, no category filter is added, but the title is still set from the id.
        if(s1 !="0"){
            //检查这个分类
            com = new SqlCommand("select top 1 * from zenravel_bizsort where id=" + s1, conn);
            rTmp = com.ExecuteReader();
            if(rTmp.Read()){
                //下级分类有分类
                if(rTmp["sortid"].ToString()=="0"){
                    tempSortId=s1;
                    // 添加查询条件
                    tempWhereStr+=" and zenravel_sort="+s1;
                }else{
                    // tempSSortId holds the selected subcategory and tempSortId its parent, so
                    // both menus below can mark the right entry.
                    tempSSortId=rTmp["id"].ToString();
                    tempSortId=rTmp["sortid"].ToString();
                    // 添加查询条件
                    tempWhereStr+=" and zenravel_sort_1='"+s1+"'";
                }
            }
            rTmp.Close();
            bizTitle=tool.bizIdToName(s1);
        }
        //    输出分类信息
        if(tempSortId=="0"){
            sMainSort+="<li class=\"sour\"><a href=\"/biz/s0_a"+ct+"_p1.html\">全部</a></li>";
        }else{
            //主分类
            sMainSort+="<li><a href=\"/biz/s0_a"+ct+"_p1.html\">全部</a></li>";
            //子分类
            sSSort+= "<div class=\"item\"><label>详细：</label><ul class=\"sortul\">";
            if(tempSSortId=="0"){
                sSSort+="<li class=\"sour\"><a href=\"/biz/s"+tempSortId+"_a"+ct+"_p1.html\">全部</a></li>";
            }else{
                sSSort+="<li><a href=\"/biz/s"+tempSortId+"_a"+ct+"_p1.html\">全部</a></li>";
            }
            // Subcategories are listed by sortorder, highest first, and the one whose id equals
            // tempSSortId gets the sour class.
            using(com = new SqlCommand("select * from zenravel_bizsort where sortid=" + tempSortId + " order by sortorder desc", conn)){
                rTmp = com.ExecuteReader();
                while(rTmp.Read()){
                    string tempStr="";
                    if(tempSSortId==rTmp["id"].ToString()){
                        tempStr=" class=\"sour\"";
                    }
                    sSSort+="<li"+tempStr+"><a href=\"/biz/s"+rTmp["id"].ToString()+"_a"+ct+"_p1.html\">"+rTmp["sortname"].ToString()+"</a></li>";
                }
                rTmp.Close();
            }
            sSSort+="</ul><div class=\"clear\"></div></div>";
        }
        // The top-level menu is built on every request, and the entry whose id equals tempSortId
        // is marked as current.
        using(com = new SqlCommand("select * from zenravel_bizsort where sortid=0 order by sortorder desc", conn)){
            rTmp = com.ExecuteReader();
            while(rTmp.Read()){
                string tempStr="";
                if(tempSortId==rTmp["id"].ToString()){
                    tempStr=" class=\"sour\"";
                }
                sMainSort+="<li"+tempStr+"><a href=\"/biz/s"+rTmp["id"].ToString()+"_a"+ct+"_p1.html\">"+rTmp["sortname"].ToString()+"</a></li>";
            }
            rTmp.Close();
        }

        //    输出分类信息
        if(ct=="0"){
            sAddressSort+="<li class=\"sour\"><a href=\"/biz/s"+s1+"_a0_p1.html\">全部</a></li>";
        }else{
            sAddressSort+="<li><a href=\"/biz/s"+s1+"_a0_p1.html\">全部</a></li>";
            // 添加查询条件
            tempWhereStr+=" and zenravel_address='"+ct+"'";
            ct=Server.UrlEncode(ct);
        }
        // Only top-level cities (qth8TopId=0) form the area menu, ordered by qth8Order descending,
        // and the one equal to ct is marked.
        com = new SqlCommand("select * from zenravel_city where qth8TopId=0 order by qth8Order desc", conn);
        rTmp = com.ExecuteReader();
        while(rTmp.Read()){
            if(ct==rTmp["id"].ToString()){
                sAddressSort+="<li class=\"sour\"><a href=\"/biz/s"+s1+"_a"+rTmp["id"].ToString()+"_p1.html\">"+rTmp["qth8Name"].ToString()+"</a></li>";
            }else{
                sAddressSort+="<li><a href=\"/biz/s"+s1+"_a"+rTmp["id"].ToString()+"_p1.html\">"+rTmp["qth8Name"].ToString()+"</a></li>";
            }
        }
        rTmp.Close();
        //  检查分页是否已经建 zenravel_biztemp以及成功建立
        tools.valiHash();
        
        //每页显示的记录数
        int pageSize=21;
        //信息数
        int tempVipCount=0;
        //分页数
        int tempPageCount=0;
        //VIP记录在最后一页的条数
        int tempNum2=0;
        //本页VIP条数和之前跳过的VIP条数
        int tempVipNum;
        int tempLastCount1;
        //本页非VIP条数和之前跳过的非VIP条数
        int tempNum;
        int tempLastCount2;
     	
        //查询VIP
        com = new SqlCommand("select count(*) from zenravel_biztemp where zenravel_vip=1 and "+tempWhereStr+"", conn);
        int.TryParse(com.ExecuteScalar().ToString(),out tempVipCount);
        //查询所有记录
        com=new SqlCommand("select count(*) from zenravel_biztemp where power=0 and "+tempWhereStr, conn);
        int tempAllCount;
        int.TryParse(com.ExecuteScalar().ToString(),out tempAllCount);
        
        // tempPageCount is the number of pages holding any VIP row, and tempNum2 is the number of
        // VIP rows on the last of them. Example: 50 VIP rows give 50%21=8, so 3 pages with 8 VIP
        // rows on page 3. 42 VIP rows leave remainder 0, giving 2 full pages, with tempNum2 set to
        // 21.
        tempNum2=tempVipCount%pageSize;
        if(tempNum2>0){
            tempPageCount=tempVipCount/pageSize+1;
        }else{
            tempPageCount=tempVipCount/pageSize;
            tempNum2=pageSize;
        }
        
        //不是vip数
        int tempNum3= pageSize-tempNum2;
        
	    // Before the last VIP page, a page holds 21 VIP rows after skipping (pageIndex-1)*21, so
	    // page 2 skips 21. On the last VIP page, the final 8 VIP rows come after skipping 50-8=42,
	    // followed by the first 13 non-VIP rows.
	    if(pageIndex<tempPageCount){
	        //该页全部是VIP
    	    tempNum=0;
    	    tempLastCount2=0;
    	    tempVipNum=pageSize;
    	    tempLastCount1=(pageIndex-1)*pageSize;
	    }else if(pageIndex>tempPageCount){
		   //该页全部不是VIP
    	    tempNum=pageSize;
    	    // Past the VIP pages, the non-VIP skip is the 13 rows already shown plus 21 for each
    	    // later page, so page 5 in the 50-row example skips 13+1*21=34. With no VIP rows,
    	    // tempPageCount is 0, every page lands here, and page 1 skips 0.
    	    tempLastCount2=tempNum3+(pageIndex-tempPageCount-1)*pageSize;
    	    tempVipNum=0;
    	    tempLastCount1=tempVipCount;
	    }else{
		   //该页前半部分是VIP，后半部分不是VIP
    	    tempNum=tempNum3;
    	    tempLastCount2=0;
    	    tempVipNum=tempNum2;
    	    tempLastCount1=tempVipCount-tempNum2;
	    }
	    
        //调用sql，输出结果开始
	    string tempSql="";
	    string strId="";
	    // Skipping works by id, not row number. The query finds the smallest id among the newest
	    // tempLastCount1 VIP rows, then takes the next tempVipNum rows below that id, newest
	    // first.
	    if(tempVipNum>0){
            //输出该页前半部分
    		if(tempLastCount1==0){
    			tempSql="select top "+tempVipNum+" * from zenravel_biztemp where "+tempWhereStr+" and zenravel_vip=1 order by id desc";
    		}else{
    			tempSql="select min(id) from zenravel_biztemp where id in(select top "+tempLastCount1+" id from zenravel_biztemp where "+tempWhereStr+" and zenravel_vip=1 order by id desc)";
    			com=new SqlCommand(tempSql, conn);
    			strId=com.ExecuteScalar().ToString();
    			// When the skipped set is empty, min returns NULL, ExecuteScalar yields DBNull
    			// whose text is empty, and the bound becomes id<0.
    			if(strId==""){ strId="0";}
    			tempSql="select top "+tempVipNum+" * from zenravel_biztemp where id<"+strId+" and "+tempWhereStr+" and zenravel_vip=1 order by id desc";
    		}
    		com = new SqlCommand(tempSql, conn);
    		rTmp = com.ExecuteReader();
    		while(rTmp.Read()){
				//图片
				string tmpImgPath="";
    			if(rTmp["zenravel_pic"].ToString()!=""){
    				tmpImgPath="<img src=\"/"+rTmp["zenravel_pic"].ToString()+"\" alt=\""+rTmp["zenravel_name"].ToString()+"的图标\" />";
    			}else{
    				tmpImgPath="<img src=\"/images/nopic.gif\" alt=\"没有上传图片\" />";
    			}
				//查看详细的url				
				string tmpUrl="/biz/show-"+rTmp["zenravel_mid"].ToString()+".html";
                string tmpnUrl="/biz/show-"+rTmp["zenravel_mid"].ToString()+".html";
                // VIP entries link to the member's own page. s7 of 0 gives the company page on the
                // main site; any other value gives a subdomain built from the user name and the
                // site domain. tmpnUrl keeps the show page for the review link.
                if(webIsCopy=="0"){
                    // 默认地址
                    tmpUrl="/company/company_"+rTmp["zenravel_mid"].ToString()+".html";
                }else{
                    // 会员自有域名
                    tmpUrl="http://www."+rTmp["zenravel_user_name"].ToString()+"."+sWebDomain;
                }
                if(Regex.IsMatch(rTmp["zenravel_url"].ToString(),"^https?://",RegexOptions.IgnoreCase)){
                    tmpUrl=rTmp["zenravel_url"].ToString();
                }
				//简介最大长度
				string tmpAbout=tools.valiStrCount(tools.htmlToText(rTmp["zenravel_about"].ToString()),36);
				if(tmpAbout==""){ tmpAbout="商家没有填写简介";}
				//地址
                string tmpAddress="<div class=\"address\">地址："+tools.valiStrCount(rTmp["zenravel_address_1"].ToString(),14)+"</div>";
				//拼接VIP发布信息
				bizListStr+="<div class=\"vbizList_box\"><div class=\"pic\"><a href=\""+tmpUrl+"\" target=\"_blank\">"+tmpImgPath+"</a></div>\n"
				+"<div class=\"bizList_box_mess\"><div class=\"title\"><a href=\""+tmpUrl+"\" target=\"_blank\">"+rTmp["zenravel_name"]+"</a></div><div class=\"mess\">"+tmpAbout+"</div>"+tmpAddress+"</div>\n"
				+"<div class=\"bizurl\">&gt;&gt;<a href=\""+tmpnUrl+"\" target=\"_blank\">查看/提交评论</a><div class=\"review\"><span class=\"color01\">评论["+rTmp["zenravel_reviewcount"].ToString()+"]</span> <span class=\"color02\">举报["+rTmp["zenravel_kill"].ToString()+"]</span></div></div><img src=\"/biz/images/vip.gif\" alt=\"vip\" class=\"vip\" /></div>\n";
    		}
    		rTmp.Close();
		}
		
		//输出该页后半部分
		if(tempNum>0){
			// Non-VIP rows use the same id-bound skipping, with zenravel_vip<>1 in place of
			// zenravel_vip=1.
			if(tempLastCount2==0){
				tempSql="select top "+tempNum+" * from zenravel_biztemp where "+tempWhereStr+" and zenravel_vip<>1 order by id desc";
			}else{
				tempSql="select min(id) from zenravel_biztemp where id in(select top "+tempLastCount2+" id from zenravel_biztemp where "+tempWhereStr+" and zenravel_vip<>1 order by id desc)";
				com = new SqlCommand(tempSql, conn);
				strId=com.ExecuteScalar().ToString();
				if(strId==""){strId="0";}
				tempSql="select top "+tempNum+" * from zenravel_biztemp where id<"+strId+" and "+tempWhereStr+" and zenravel_vip<>1 order by id desc";
			}
			com = new SqlCommand(tempSql, conn);
			rTmp = com.ExecuteReader();
			while(rTmp.Read()){
				//图片
				string tmpImgPath="";
				if(rTmp["zenravel_pic"].ToString()!=""){
					tmpImgPath="<img src=\"/"+rTmp["zenravel_pic"].ToString()+"\" alt=\""+rTmp["zenravel_name"].ToString()+"的图标\" />";
				}else{
					tmpImgPath="<img src=\"/images/nopic.gif\" alt=\"没有上传图片\" />";
				}
				//查看详细的url				
				string tmpUrl="/biz/show-"+rTmp["zenravel_mid"].ToString()+".html";
                if(Regex.IsMatch(rTmp["zenravel_url"].ToString(),"^https?://",RegexOptions.IgnoreCase)){
                    tmpUrl=rTmp["zenravel_url"].ToString();
                }
				//简介最大长度
				string tmpAbout=tools.valiStrCount(tools.htmlToText(rTmp["zenravel_about"].ToString()),26);
				if(tmpAbout==""){ tmpAbout="商家没有填写简介";}
				//地址
                string tmpAddress="<div class=\"address\">地址："+tools.valiStrCount(rTmp["zenravel_address_1"].ToString(),10)+"</div>";
				//拼接不是VIP发布信息
				bizListStr+="<div class=\"bizList_box\"><div class=\"pic\"><a href=\""+tmpUrl+"\" target=\"_blank\">"+tmpImgPath+"</a></div>\n"
				+"<div class=\"bizList_box_mess\"><div class=\"title\"><a href=\""+tmpUrl+"\" target=\"_blank\">"+rTmp["zenravel_name"]+"</a></div><div class=\"mess\">"+tmpAbout+"</div>"+tmpAddress+"</div>\n"
				+"<div class=\"bizurl\">&gt;&gt;<a href=\""+tmpUrl+"\" target=\"_blank\">查看详细信息</a><div class=\"review\"><span class=\"color01\">评论["+rTmp["zenravel_reviewcount"].ToString()+"]</span> <span class=\"color02\">举报["+rTmp["zenravel_kill"].ToString()+"]</span></div></div></div>\n";
			}
			rTmp.Close();
		}

        //页码计算
        int totalPage = Convert.ToInt32(Math.Ceiling((double)tempAllCount / (double)pageSize)) ;
        int stpage;
        // At most 12 numbers are shown, starting 6 before the current page and clipped to
        // 1..totalPage. Page 10 of 30 shows 4 through 15, and page 2 shows 1 through 12.
        if(pageIndex-6<1){
            stpage=1;
        }else{
            stpage=pageIndex-6;
        }
        int endpage;
        if(stpage+11>totalPage){
            endpage=totalPage;
        }else{
            endpage=stpage+11;
        }
        pageStr="<div class=\"pageNum\"><a href=\"/biz/s"+s1+"_a"+ct+"_p1.html\">首页</a></div>";
        for(int i=stpage;i<=endpage;i++){
            if(i==pageIndex){
                pageStr+="<div class=\"pageNum pageNumCheck\"><a href=\"/biz/s"+s1+"_a"+ct+"_p"+i+".html\">"+i+"</a></div>";
            }else{
                pageStr+="<div class=\"pageNum\"><a href=\"/biz/s"+s1+"_a"+ct+"_p"+i+".html\">"+i+"</a></div>";
            }
        }
        pageStr+="<div class=\"pageNum\"><a href=\"/biz/s"+s1+"_a"+ct+"_p"+totalPage+".html\">尾页</a></div>";
        
        //回收资源
        rTmp.Dispose();
        conn.Close();
        conn.Dispose();
    }
}
