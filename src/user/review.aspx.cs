/*
 * Lists the reviews and reports left about the signed-in business, newest first, ten per page.
 * Each entry shows its reply, or a placeholder, and a link to actionRevert.aspx. Paging works as
 * on the messages page: p is parsed and clamped to at least 1, all matching zenravel_bizreview
 * rows are loaded into a DataSet, and only the current slice is rendered. Unlike that page, there
 * is no VIP check. The current page is saved in the jump cookie for one day.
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

public partial class user_review : System.Web.UI.Page
{
  public int pageCount = 0;
  public int pageSize = 10;
  public string reviewStr = "";
  public string uid = "";
  public string pageStr = "";
  public string sWebName = "";
  protected void Page_Load(object sender, EventArgs e)
  {
    string loginUrl = "/login/?jump=" + Server.UrlEncode("/user/review.aspx");
    /*判断是不是登陆用户*/
    if (!tools.valiUser())
    {
      Response.Redirect(loginUrl);
      Response.End();
    }
    webinfo w = new webinfo();
    sWebName = w.name;
    int pageN = 1;
    int.TryParse(tools.requestQueryString("p"), out pageN);
    if (pageN < 1)
    {
      pageN = 1;
    }
    uid = tools.valiString(Request.Cookies["qth8User"]["id"].ToString());
    SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connStr"].ToString());
    DataSet ds = new DataSet();
    SqlDataAdapter da = new SqlDataAdapter();
    da.SelectCommand = new SqlCommand("select * from zenravel_bizreview where reviewBizId=@uid order by id desc", conn);
    da.SelectCommand.Parameters.AddWithValue("@uid", uid);
    da.Fill(ds, "review");
    if (ds.Tables["review"].Rows.Count > 0)
    {
      DataTable sqlDataView = ds.Tables["review"];
      pageCount = Convert.ToInt32(Math.Ceiling((double)sqlDataView.Rows.Count / (double)this.pageSize));
      int startIndex = (pageN - 1) * pageSize;
      for (int i = 0; i < pageSize; i++)
      {
        if ((startIndex + i) < sqlDataView.Rows.Count)
        {
          string reviewContent = Server.HtmlEncode(sqlDataView.Rows[startIndex + i]["reviewContent"].ToString());
          string reviewSort = "";
          // A reviewSort of 1 is labelled 评论 (review); any other value is labelled 举报 (report).
          if (Convert.ToInt32(sqlDataView.Rows[startIndex + i]["reviewSort"]) == 1)
          {
            reviewSort = "评论";
          }
          else
          {
            reviewSort = "举报";
          }
          string reviewReplay = "";
          // An empty reviewRevert, including a NULL column since DBNull converts to an empty
          // string, shows a not-yet-replied note naming the kind chosen above.
          if (sqlDataView.Rows[startIndex + i]["reviewRevert"].ToString()=="")
          {
            reviewReplay = "您还没有回复这条" + reviewSort;
          }
          else
          {
            reviewReplay = sqlDataView.Rows[startIndex + i]["reviewRevert"].ToString();
          }
          reviewStr += "<div class=\"reviewBox\">\n"
                     + "<div class=\"mess\"><strong>" + reviewSort + "：</strong>" + reviewContent + "&nbsp;&nbsp;<span class=\"date\">(" + sqlDataView.Rows[startIndex + i]["reviewDate"] + ")</span></div>\n"
                     + "<div class=\"revert\"><strong>回复：</strong>" + reviewReplay + "&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"actionRevert.aspx?id=" + sqlDataView.Rows[startIndex + i]["id"] + "\">[回复]</a></div>"
                     + "</div>";
        }
        else
        {
          break;
        }
      }
      // With 5 rows, pageCount is 1, so on page 1 both the previous and next links point to page
      // 1.
      int pre = pageN == 1 ? 1 : pageN - 1;
      int next = (pageN < pageCount) ? (pageN + 1) : pageCount;
      pageStr = "共" + pageCount + "页/当前" + pageN + "页&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"review.aspx?p=1\">首页</a>&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"review.aspx?p=" + pre + "\">上一页</a>&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"review.aspx?p=" + next + "\">下一页</a>&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"review.aspx?p=" + pageCount + "\">尾页</a>";
      Response.Cookies["jump"].Value = "/user/review.aspx?p=" + pageN;
      Response.Cookies["jump"].Expires = DateTime.Now.AddDays(1);
    }
    else
    {
      // Reached only when the business has no rows; pageStr then stays empty and no jump cookie is
      // written.
      reviewStr = "<div style=\" line-height:40px; border:1px solid #eeeeee; padding:5px;\">没有信息</div>";
    }

  }
}
