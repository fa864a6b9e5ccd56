/*
 * Renders a single product's detail page. show.html is built for the company found from the host,
 * then the product row is read from zenravel_commodity, matched on the mid query value as its id
 * and on that company's uid. Optional blocks for up to four pictures and the price sit inside HTML
 * comments and are uncommented only when the row has a value. Title, content, sort and date
 * placeholders are filled in place.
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
using System.Text.RegularExpressions;

public partial class show : System.Web.UI.Page
{
    /// <summary>
    /// Writes nothing when the company id is empty; otherwise it writes the template, filled only
    /// when the product row is found.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        string uid;
        string pageStyle;
        string vip;
        string ms;
        // mid is passed as the @id parameter rather than joined into the SQL text.
        ms = tools.requestQueryString("mid");
        uid = tools.domainToUid(out pageStyle, out vip);
        if (uid != "")
        {
            // Both "-1" and a vip of "0" send the visitor to tishi.htm on the same host
            // instead of rendering the page.
            if (uid == "-1")
            { 
                System.Web.HttpContext.Current.Response.Redirect("http://" + HttpContext.Current.Request.ServerVariables["server_name"].ToString()+"/tishi.htm"); 
                System.Web.HttpContext.Current.Response.End();
                return;
            }
            if (vip == "0")
            {
                System.Web.HttpContext.Current.Response.Redirect("http://" + HttpContext.Current.Request.ServerVariables["server_name"].ToString()+"/tishi.htm"); 
                System.Web.HttpContext.Current.Response.End();
                return;
            }
            string Html = template.action(uid,pageStyle, "show.html");
            SqlConnection myConn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
            myConn.Open();
            // Both id and uid must match, so a product id from another company finds no row.
            SqlCommand myCmd = new SqlCommand(@"select top 1 * from zenravel_commodity where id=@id and uid=" + uid, myConn);
            myCmd.Parameters.AddWithValue("@id", ms);
            SqlDataReader myRead = myCmd.ExecuteReader();
            // When no row matches, the template is written with its placeholders untouched.
            if (myRead.Read())
            {

                string ReturnTmpStr;
                string ReplaceBackStr;
                // Each picture column fills one block: pic_path to ${pPic1}, pic_path1 to
                // ${pPic2}, pic_path2 to ${pPic3}, pic_path3 to ${pPic4}. An empty column leaves
                // its block commented out, so the browser hides it.
                if (myRead["pic_path"].ToString() != "")
                {


                    // The match takes the first comment that contains ${pPic1} and no '!'; a
                    // template without one is left unchanged.
                    ReturnTmpStr = Regex.Match(Html, "<!--[^!]*?\\${pPic1}[^!]*?-->").ToString();
                    if (ReturnTmpStr != "")
                    {


                        // Removing the comment markers makes the block visible; the path gets a
                        // leading slash so it is rooted at the site.
                        ReplaceBackStr = ReturnTmpStr.Replace("${pPic1}", "/" + myRead["pic_path"].ToString()).Replace("<!--", "").Replace("-->", "");
                        Html = Html.Replace(ReturnTmpStr, ReplaceBackStr);
                    }


                }


                if (myRead["pic_path1"].ToString() != "")
                {


                    ReturnTmpStr = Regex.Match(Html, "<!--[^!]*?\\${pPic2}[^!]*?-->").ToString();
                    if (ReturnTmpStr != "")
                    {


                        ReplaceBackStr = ReturnTmpStr.Replace("${pPic2}", "/" + myRead["pic_path1"].ToString()).Replace("<!--", "").Replace("-->", "");
                        Html = Html.Replace(ReturnTmpStr, ReplaceBackStr);
                    }


                }


                if (myRead["pic_path2"].ToString() != "")
                {


                    ReturnTmpStr = Regex.Match(Html, "<!--[^!]*?\\${pPic3}[^!]*?-->").ToString();
                    if (ReturnTmpStr != "")
                    {


                        ReplaceBackStr = ReturnTmpStr.Replace("${pPic3}", "/" + myRead["pic_path2"].ToString()).Replace("<!--", "").Replace("-->", "");
                        Html = Html.Replace(ReturnTmpStr, ReplaceBackStr);
                    }


                }



                if (myRead["pic_path3"].ToString() != "")
                {


                    ReturnTmpStr = Regex.Match(Html, "<!--[^!]*?\\${pPic4}[^!]*?-->").ToString();
                    if (ReturnTmpStr != "")
                    {


                        ReplaceBackStr = ReturnTmpStr.Replace("${pPic4}", "/" + myRead["pic_path3"].ToString()).Replace("<!--", "").Replace("-->", "");
                        Html = Html.Replace(ReturnTmpStr, ReplaceBackStr);
                    }


                }

                // A price of "0" keeps the price block commented out.
                if (myRead["price"].ToString() != "0")
                {


                    ReturnTmpStr = Regex.Match(Html, "<!--[^!]*?\\${pPrice}[^!]*?-->").ToString();
                    if (ReturnTmpStr != "")
                    {


                        ReplaceBackStr = ReturnTmpStr.Replace("${pPrice}", myRead["price"].ToString()).Replace("<!--", "").Replace("-->", "");
                        Html = Html.Replace(ReturnTmpStr, ReplaceBackStr);
                    }


                }


                // ${pTitle,N} caps the title at N characters of its text (<br> and &nbsp;
                // converted); N of 0 inserts the raw title unchanged.
                ReturnTmpStr = Regex.Match(Html, "\\$\\{pTitle,[\\d]+\\}").ToString();
                if (ReturnTmpStr != "")
                {
                    int titleLen;
                    titleLen = 0;

                    // A TryParse failure leaves titleLen at 0, which inserts the raw title.
                    int.TryParse(Regex.Match(ReturnTmpStr, "\\d+").ToString(), out titleLen);

                    ReplaceBackStr = myRead["title"].ToString();
                    if (titleLen != 0)
                    {
                        ReplaceBackStr = tools.htmlToText(ReplaceBackStr);
                        if (ReplaceBackStr.Length > titleLen)
                        {
                            ReplaceBackStr = ReplaceBackStr.Substring(0, titleLen);
                        }
                    }
                    Html = Html.Replace(ReturnTmpStr, ReplaceBackStr);
                }


                // ${pContent,N} follows the same length rule as the title, using the content
                // column.
                ReturnTmpStr = Regex.Match(Html, "\\$\\{pContent,[\\d]+\\}").ToString();
                if (ReturnTmpStr != "")
                {
                    int contentLen;
                    contentLen = 0;

                    int.TryParse(Regex.Match(ReturnTmpStr, "\\d+").ToString(), out contentLen);


                    ReplaceBackStr = myRead["content"].ToString();
                    if (contentLen != 0)
                    {
                        ReplaceBackStr = tools.htmlToText(ReplaceBackStr);
                        if (ReplaceBackStr.Length > contentLen)
                        {

                            ReplaceBackStr = ReplaceBackStr.Substring(0, contentLen);
                        }
                    }
                    Html = Html.Replace(ReturnTmpStr, ReplaceBackStr);
                }

                // ${pSort} and ${pDate} are replaced wherever they appear; the date is shown as
                // yyyy-MM-dd.
                Html = Html.Replace("${pSort}", myRead["sort"].ToString());

                Html = Html.Replace("${pDate}", Convert.ToDateTime(myRead["ms_date"].ToString()).ToString("yyyy-MM-dd"));
            }


            // The reader is closed before the connection, and the page is written after both.
            myRead.Close();
            myConn.Close();
            myConn.Dispose();
            Response.Write(Html);
            Response.End();
        }
    }
}
