/*
 * Admin-side helpers backed by the connStr database. Both valiAdmin overloads read userName and
 * code from the xtAdmin cookie, pass them through tools.valiString, load the matching
 * zenravel_admin row, and accept only when code equals tools.md5 of the stored password at length
 * 32; one returns a bool, the other redirects to reUrl on failure. delReview removes one review,
 * then recounts that business's remaining reviews of the same sort and stores the count on the
 * user row. showMessBox builds an alert script for a page to emit.
 */
using System;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
public class admin
{
    //check
    public static bool valiAdmin()
    {
        if (System.Web.HttpContext.Current.Request.Cookies["xtAdmin"] != null)
        {
            string userName = tools.valiString(System.Web.HttpContext.Current.Request.Cookies["xtAdmin"]["userName"].ToString());
            string code = tools.valiString(System.Web.HttpContext.Current.Request.Cookies["xtAdmin"]["code"].ToString());
            //S取得数据，验证可用性
            SqlConnection sqlconn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
            SqlCommand sqlcomm = new SqlCommand("select top 1 * from zenravel_admin where username=@userName", sqlconn);
            sqlcomm.Parameters.AddWithValue("@userName", userName);
            sqlconn.Open();
            SqlDataReader sqldr = sqlcomm.ExecuteReader();
            // When no row matches the user name, Read returns false and the password comparison is
            // skipped, so an unknown user yields false.
            if (sqldr.Read() && code == tools.md5(sqldr["password"].ToString(), 32))
            {
                // The reader is closed before its connection on both branches, so nothing stays
                // open after the method returns.
                sqldr.Close();
                sqldr.Dispose();
                sqlconn.Close();
                sqlconn.Dispose();
                return true;
            }
            else
            {
                //验证失败
                sqldr.Close();
                sqldr.Dispose();
                sqlconn.Close();
                sqlconn.Dispose();
                return false;

            }

        }
        else
        {
            //验证失败
            return false;

        }
    }
    //跳转
    public static void valiAdmin(string reUrl)
    {
        if (System.Web.HttpContext.Current.Request.Cookies["xtAdmin"] != null)
        {
            string userName = tools.valiString(System.Web.HttpContext.Current.Request.Cookies["xtAdmin"]["userName"].ToString());
            string code = tools.valiString(System.Web.HttpContext.Current.Request.Cookies["xtAdmin"]["code"].ToString());
            //S取得数据，验证可用性
            SqlConnection sqlconn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
            SqlCommand sqlcomm = new SqlCommand("select top 1 * from zenravel_admin where username=@userName", sqlconn);
            sqlcomm.Parameters.AddWithValue("@userName", userName);
            sqlconn.Open();
            SqlDataReader sqldr = sqlcomm.ExecuteReader();
            // On success nothing is written to the response, so the calling page simply continues.
            if (sqldr.Read() && code == tools.md5(sqldr["password"].ToString(), 32))
            {
                sqldr.Close();
                sqldr.Dispose();
                sqlconn.Close();
                sqlconn.Dispose();
            }
            else
            {
                //验证失败
                sqldr.Close();
                sqldr.Dispose();
                sqlconn.Close();
                sqlconn.Dispose();
                // Response.Redirect(string) ends the current response, so code after this call in
                // the page does not run.
                System.Web.HttpContext.Current.Response.Redirect(reUrl);

            }

        }
        else
        {
            //验证失败
            System.Web.HttpContext.Current.Response.Redirect(reUrl);

        }
    }

    public static string showMessBox(string mess)
    {
        // The message is placed inside a double-quoted alert call, and the returned markup is
        // meant to be written into the page by the caller.
        return "<script language=\"javascript\" type=\"text/javascript\">\r\nalert(\"" + mess + "\")\r\n</script>";
    }

    //删除评论
    public static void delReview(string id,string uid,string reviewSort)
    {
        SqlConnection sqlconn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
        SqlCommand sqlcomm = new SqlCommand("delete from zenravel_bizreview where id=@id", sqlconn);
        sqlcomm.Parameters.AddWithValue("@id", id);
        sqlconn.Open();
        sqlcomm.ExecuteNonQuery();
        // Counting after the delete means the stored figure already excludes the removed review;
        // the same open connection is reused.
        sqlcomm = new SqlCommand("select count(id) from zenravel_bizreview where reviewBizId=@uid and reviewSort=@reviewSort", sqlconn);
        sqlcomm.Parameters.AddWithValue("@uid", uid);
        sqlcomm.Parameters.AddWithValue("@reviewSort", reviewSort);
        // Convert.ToInt16 throws OverflowException if the count exceeds 32767.
        int num = Convert.ToInt16(sqlcomm.ExecuteScalar());
        // A reviewSort of "1" updates zenravel_reviewcount and any other value updates
        // zenravel_kill; for example, deleting one of five sort-1 reviews writes 4 to
        // zenravel_reviewcount.
        if (reviewSort == "1")
        {
            sqlcomm = new SqlCommand("update zenravel_user_list set zenravel_reviewcount=" + num + " where id=@uid", sqlconn);
        }
        else
        {
            sqlcomm = new SqlCommand("update zenravel_user_list set zenravel_kill=" + num + " where id=@uid", sqlconn);
        }
        // Each new SqlCommand starts with no parameters, so @uid must be added again for the
        // update.
        sqlcomm.Parameters.AddWithValue("@uid", uid);
        sqlcomm.ExecuteNonQuery();
        sqlconn.Close();
        sqlconn.Dispose();
    }
}
