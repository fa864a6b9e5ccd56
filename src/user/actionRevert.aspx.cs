/*
 * Lets a logged-in business user reply to one review addressed to them. Page_Load runs on every
 * request, postbacks included: it checks the referrer and the login, reads the review id from the
 * query string and the user id from the qth8User cookie, and shows the review text only when
 * reviewBizId matches that user. reviewSubmit_Click then uses the id field that Page_Load has just
 * set, stores the reply in reviewRevert and redirects.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Data.SqlClient;
public partial class user_actionRevert : Page{
    private string id;
    private string uid;
    protected void Page_Load(object sender, EventArgs e){
        if(tools.valiRefer() && tools.valiUser()){
            id=tools.requestQueryString("id");
            uid=tools.valiString(Request.Cookies["qth8User"]["id"].ToString());
            
            SqlConnection conn=new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
            SqlCommand com=new SqlCommand("select top 1 * from zenravel_bizreview where id=@id",conn);
            com.Parameters.AddWithValue("@id",id);
            conn.Open();
            SqlDataReader rTmp=com.ExecuteReader();
            if(rTmp.Read()){
                // A review owned by another user gets the same message as a missing one.
                if(rTmp["reviewBizId"].ToString()==uid){
                    reviewContent.InnerHtml="<strong>内容：</strong>"+Server.HtmlEncode(rTmp["reviewContent"].ToString());
                    rTmp.Close();
                    conn.Close();
                    conn.Dispose();
                }else{
                    Response.Write("没有这条评论");
                    rTmp.Close();
                    conn.Close();
                    conn.Dispose();
                    // Response.End stops the page here, so the reply form and its click handler do
                    // not run.
                    Response.End();
                }
            }else{
                Response.Write("没有这条评论");
                rTmp.Close();
                conn.Close();
                conn.Dispose();
                Response.End();
            }
        }else{
            Response.Redirect("/login/");
        }
    }
    protected void reviewSubmit_Click(object sender, EventArgs e) {
        string reviewRevertStr=tools.valiString(reviewRevert.Text);
        SqlConnection conn=new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
        SqlCommand com=new SqlCommand("update zenravel_bizreview set reviewRevert=@reviewRevert where id=@id",conn);
        com.Parameters.AddWithValue("@reviewRevert",reviewRevertStr);
        com.Parameters.AddWithValue("@id",id);
        conn.Open();
        com.ExecuteNonQuery();
        conn.Close();
        conn.Dispose();
        // List pages such as messManage set this cookie so the user returns to the page they came
        // from.
        if(Request.Cookies["jump"]!=null){
            Response.Redirect(Request.Cookies["jump"].Value);
        }else{
            Response.Redirect("/user/review.aspx");
        }
    }
}
