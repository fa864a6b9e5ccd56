/*
 * Lists messages left for a VIP member, newest first, ten per page. After the login and VIP
 * redirects, it loads every zenravel_user_mess row for the cookie id into a DataSet. It then
 * renders only the rows for page p as HTML blocks, each with a delete link to action.aspx,
 * followed by first, previous, next and last links. The current page is stored in a jump cookie
 * for one day, and a no-information box is shown when there are no rows.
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

public partial class user_liuyan : System.Web.UI.Page
{
  public int pageCount = 0;
  public int pageSize = 10;
  public string reviewStr = "";
  public string uid = "";
  public string pageStr = "";
  public string sWebName = "";
  protected void Page_Load(object sender, EventArgs e)
  {
    string loginUrl = "/login/?jump=" + Server.UrlEncode("/user/liuyan.aspx");
    /*判断是不是登陆用户*/
    if (!tools.valiUser())
    {
      Response.Redirect(loginUrl);
      Response.End();
    }
    webinfo w = new webinfo();
    sWebName = w.name;
    int pageN = 1;
    // A missing or non-numeric p makes TryParse leave 0, which the clamp below turns into page 1.
    // There is no upper clamp, so a page past the end renders no messages but still shows the
    // links.
    int.TryParse(tools.requestQueryString("p"), out pageN);
    if (pageN < 1)
    {
      pageN = 1;
    }
    uid = tools.valiString(Request.Cookies["qth8User"]["id"].ToString());
    //判断是否是VIP
    if (!tools.valiVip(uid))
    {
      Response.Redirect("vip.aspx");
      Response.End();
    }
    SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connStr"].ToString());
    DataSet ds = new DataSet();
    SqlDataAdapter da = new SqlDataAdapter();
    da.SelectCommand = new SqlCommand("select * from zenravel_user_mess where uid=@uid order by id desc", conn);
    da.SelectCommand.Parameters.AddWithValue("@uid", uid);
    da.Fill(ds, "review");
    if (ds.Tables["review"].Rows.Count > 0)
    {
      DataTable sqlDataView = ds.Tables["review"];
      // With 23 rows and pageSize 10, pageCount is ceil(2.3) = 3, and page 3 starts at index 20,
      // showing rows 20 to 22 before the loop breaks.
      pageCount = Convert.ToInt32(Math.Ceiling((double)sqlDataView.Rows.Count / (double)this.pageSize));
      int startIndex = (pageN - 1) * pageSize;
      for (int i = 0; i < pageSize; i++)
      {
        if ((startIndex + i) < sqlDataView.Rows.Count)
        {
          string reviewId = sqlDataView.Rows[startIndex + i]["id"].ToString();
          // Message text is HTML-encoded before it is embedded; the date and id are inserted as
          // they are.
          string reviewContent = Server.HtmlEncode(sqlDataView.Rows[startIndex + i]["mess"].ToString());
          reviewStr += "<div class=\"liuyanBox\">\n"
                     + "<div class=\"mess\">" + reviewContent + "&nbsp;&nbsp;<span class=\"date\">(" + sqlDataView.Rows[startIndex + i]["msdate"] + ")</span>&nbsp;&nbsp;<a href=\"action.aspx?s=delly&id=" + reviewId + "\">[删除]</a></div>\n"
                     + "</div>";
        }
        else
        {
          break;
        }
      }
      int pre = pageN == 1 ? 1 : pageN - 1;
      // On page 1 the previous link stays at 1, and on the last page the next link stays at
      // pageCount.
      int next = (pageN < pageCount) ? (pageN + 1) : pageCount;
      pageStr = "共" + pageCount + "页/当前" + pageN + "页&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"liuyan.aspx?p=1\">首页</a>&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"liuyan.aspx?p=" + pre + "\">上一页</a>&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"liuyan.aspx?p=" + next + "\">下一页</a>&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"liuyan.aspx?p=" + pageCount + "\">尾页</a>";
      Response.Cookies["jump"].Value = "/user/liuyan.aspx?p=" + pageN;
      Response.Cookies["jump"].Expires = DateTime.Now.AddDays(1);
    }
    else
    {
      reviewStr = "<div style=\" line-height:40px; border:1px solid #eeeeee; padding:5px;\">没有信息</div>";
    }
  }
}
