/*
 * Builds a paged HTML list of the current VIP user's zenravel_commodity rows with messsort 1,
 * ordered by num descending. Page_Load checks login and VIP status and loads every matching row
 * into a DataSet. It then copies one page of pageSize rows into messStr and builds first,
 * previous, next and last links into pageStr; the markup reads both public strings. Each row links
 * to move, price-change, view, edit and delete actions. The current page is also saved in the jump
 * cookie so other pages can return here.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Data.SqlClient;
public partial class user_messManage : Page{
    public int pageCount=0;
    public int pageSize=12;
    public string messStr="";
    public string uid="";
	public string pageStr="";
	public string user_name="";
	public string sWebName="";
	public string sWebDomain="";
    protected void Page_Load(object sender, EventArgs e){
        string jumpUrl="/login/?jump="+Server.UrlEncode("/user/messManage.aspx");
        if(!tools.valiUser()){
            Response.Redirect(jumpUrl);
            Response.End();
        }else{
			webinfo webObj=new webinfo();
			sWebDomain=webObj.domain;
			sWebName=webObj.name;
			string companyIndexStyle=webObj.s7;
            //分页记录起始
            int pageNow=1;
            // TryParse leaves 0 when p is missing or not a number, and the check below turns 0 or
            // any negative value into 1.
            int.TryParse(tools.requestQueryString("p"),out pageNow);
            if(pageNow<1){
                pageNow=1;
            }

            uid=tools.valiString(Request.Cookies["qth8User"]["id"].ToString());
            if(!tools.valiVip(uid)){
                Response.Redirect("vip.aspx");
                Response.End();
            }
			
			// This is the base address of the user's own site, used for view links when
			// companyIndexStyle is not 0.
			string url_1="http://www."+Request.Cookies["qth8User"]["username"].ToString()+"."+sWebDomain;

			DataSet ds=new DataSet();
			SqlConnection conn=new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
			SqlDataAdapter da=new SqlDataAdapter();
			
			da.SelectCommand=new SqlCommand("select * from zenravel_commodity where uid=@uid and messsort=1 order by num desc",conn);
			da.SelectCommand.Parameters.AddWithValue("@uid",uid);
			da.Fill(ds,"mess");
			if(ds.Tables["mess"].Rows.Count>0){
				DataTable dt=ds.Tables["mess"];
				// Rounds up, so 25 rows with pageSize 12 gives 3 pages.
				pageCount = Convert.ToInt32(Math.Ceiling((double)dt.Rows.Count / (double)pageSize));
				// This is the offset of the page's first row; page 3 starts at row 24. For a page
				// past the end, the first bounds check fails and no rows are added.
				int tmp_count=(pageNow-1)*pageSize;
				for(int i=0;i<pageSize;i++){
					if((tmp_count+i)<dt.Rows.Count){
						string bgStr="";
						// Odd positions on the page get the messTd class, which stripes alternate
						// rows.
						if(i%2!=0){
							bgStr="class=\"messTd\"";
						}
						string tmp_id=dt.Rows[tmp_count+i]["id"].ToString();
						string redColor="";
						// A sort2 value of 1 shows the title in red.
						if(dt.Rows[tmp_count+i]["sort2"].ToString()=="1"){
							redColor=" style=\"color:#ff0000\"";
						}
						string tmp_url="";
                        if(companyIndexStyle=="0"){
                            tmp_url="/company/show_"+uid+"_"+dt.Rows[tmp_count+i]["id"].ToString()+".html";
                        }else{
                            tmp_url=url_1+"/show.aspx?mid="+tmp_id;
                        }
						messStr+="<tr "+bgStr+"><td>"+dt.Rows[tmp_count+i]["sort"].ToString()+"</td><td"+redColor+">"+dt.Rows[tmp_count+i]["title"].ToString()+"</td><td><a href=\"action.aspx?s=messUp&id="+tmp_id+"\" title=\"上移\"><img src=\"images/up.gif\" border=\"0\" /></a>&nbsp;<a href=\"action.aspx?s=messDown&id="+tmp_id+"\" title=\"下移\"><img src=\"images/down.gif\" border=\"0\" /></a></td><td><form action=\"action.aspx?s=changePrice\" name=\"changePrice"+tmp_id+"\" method=\"post\"><input type=\"hidden\" name=\"id\" value=\""+tmp_id+"\" /> <input type=\"text\" class=\"inputText\" value=\""+dt.Rows[tmp_count+i]["price"].ToString()+"\" size=\"8\" name=\"price\" /> <input type=\"submit\" value=\"修改\" /></form></td><td class=\"operation\"><a href=\""+tmp_url+"\" target=\"_blank\">[查看]</a>&nbsp;&nbsp;<a href=\"editMess.aspx?id="+tmp_id+"\">[修改]</a>&nbsp;&nbsp;<a href=\"action.aspx?s=delmess&id="+tmp_id+"\">[删除]</a></td></tr>\n";
					}else{
						break;
					}
				}
				
				//页码
				int tmpPrePage;
				int tmpNextPage;
				if(pageNow==1){
					tmpPrePage=1;
				}else{
					tmpPrePage=pageNow-1;
				}
				// On or past the last page, the next link points to pageCount; on page 1, the
				// previous link stays at 1.
				if(pageNow>=pageCount){
					tmpNextPage=pageCount;
				}else{
					tmpNextPage=pageNow+1;
				}
				pageStr+="共"+pageCount+"页/当前"+pageNow+"页&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"messManage.aspx?p=1\">首页</a>&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"messManage.aspx?p="+tmpPrePage+"\">上一页</a>&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"messManage.aspx?p="+tmpNextPage+"\">下一页</a>&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"messManage.aspx?p="+pageCount+"\">尾页</a>";
				
				//加入cookie记录此页，方便发布之后的跳转
				Response.Cookies["jump"].Value="/user/messManage.aspx?p="+pageNow;
				// The cookie is written only when rows exist, so an empty list leaves any earlier
				// jump value in place.
				Response.Cookies["jump"].Expires=DateTime.Now.AddDays(1);	
				
			}else{
				// The colspan of 5 spans the five columns that each data row has.
				messStr="<tr><td colspan=\"5\">没有信息</td></tr>";
			}
        }
    }
}
