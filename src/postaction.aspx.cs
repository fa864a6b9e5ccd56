/*
 * Reads the posted fields, runs the checks in turn, and then either keeps the typed values for the
 * form to refill or inserts one row into zenravel_mess and looks up the new row's id. The outcome
 * is left in two fields: alertStr holds the message and replaceStr holds a path. That path stays
 * /postsort.aspx when the request is refused outright, becomes the referring page once a check can
 * fail, and becomes /{id}.html after a save. Settings come from webinfo: vali and s15 switch the
 * question on, s9 gives the default number of days a post lasts, and s5 chooses the power value.
 */
using System;
using System.Configuration;
using System.Web;
using System.Data.SqlClient;

// The publish handler behind post.aspx's form. Refuses a post whose hidden honeypot fields are
// filled, whose answer to the question post.cs asked (Session["VallatroVali"]) is wrong, or that
// has no title, keeping the typed values in cookie zenravel for post.cs; else stores the info.
public partial class postaction : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    public string alertStr = "";
    public string replaceStr = "/postsort.aspx";
    // The fields of post.aspx's form: any other field is a honeypot and must stay empty.
    static readonly string[] fields = { "s", "title", "content", "name", "price", "phone", "tel", "qq", "address", "address1", "pic", "overdate", "adminpassword", "vali" };

    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Expires = -1;
        // An empty form stops here without calling tool.valiRefer, because || short-circuits;
        // replaceStr then still holds /postsort.aspx.
        if (Request.Form.Count == 0 || !tool.valiRefer())
        {
            alertStr = "请从发布页面提交信息！";
            return;
        }
        // From here on, a refused post sends the user back to the page that submitted it.
        replaceStr = Request.ServerVariables["HTTP_REFERER"].ToString();
        webinfo w = new webinfo();
        string sSort = tool.requestStr("s");
        string title = tool.requestStr("title");
        string content = tool.requestStr("content");
        string name = tool.requestStr("name");
        string price = tool.requestStr("price");
        string tel = tool.requestStr("tel");
        string phone = tool.requestStr("phone");
        string qq = tool.requestStr("qq");
        string address = tool.requestStr("address");
        string address1 = tool.requestStr("address1");
        string pic = tool.requestStr("pic");
        string overdate = tool.requestStr("overdate");
        string adminpassword = tool.requestStr("adminpassword");

        bool honeypot = false;
        foreach (string key in Request.Form.AllKeys)
        {
            // Every key is checked rather than stopping at the first hit. An unknown field that
            // comes in empty is allowed, and a null key from an unnamed form item is skipped.
            if (key != null && Array.IndexOf(fields, key) < 0 && Request.Form[key] != "")
            {
                honeypot = true;
            }
        }
        bool answered = true;
        // When no question is set up, or s15 is anything but "0", answered stays true and no
        // answer is needed.
        if (w.vali != "" && w.s15 == "0")
        {
            string right = "";
            if (Session["VallatroVali"] != null)
            {
                // Each line of w.vali is split on ':'. The first part is matched against the
                // session key, and the last part, trimmed, is the answer; for example, "3:1+1=?:2"
                // with session "3" gives "2". Trim also drops a '\r' left by "\r\n" line ends.
                // When several lines share a key, the last one wins.
                foreach (string line in w.vali.Split('\n'))
                {
                    string[] parts = line.Split(':');
                    if (parts[0] == Session["VallatroVali"].ToString())
                    {
                        right = parts[parts.Length - 1].Trim();
                    }
                }
            }
            // If the session value is gone, right stays "" and any answer fails.
            answered = right != "" && (Request.Form["vali"] ?? "").Trim() == right;
        }
        if (honeypot || !answered || title == "")
        {
            Response.Cookies["zenravel"]["title"] = Server.UrlEncode(title);
            Response.Cookies["zenravel"]["content"] = Server.UrlEncode(content);
            Response.Cookies["zenravel"]["name"] = Server.UrlEncode(name);
            Response.Cookies["zenravel"]["price"] = Server.UrlEncode(price);
            Response.Cookies["zenravel"]["sort"] = Server.UrlEncode(sSort);
            Response.Cookies["zenravel"]["adminpassword"] = Server.UrlEncode(adminpassword);
            Response.Cookies["zenravel"]["qq"] = Server.UrlEncode(qq);
            Response.Cookies["zenravel"]["tel"] = Server.UrlEncode(tel);
            Response.Cookies["zenravel"]["phone"] = Server.UrlEncode(phone);
            Response.Cookies["zenravel"]["address"] = Server.UrlEncode(address);
            Response.Cookies["zenravel"]["address1"] = Server.UrlEncode(address1);
            Response.Cookies["zenravel"]["pic"] = Server.UrlEncode(pic);
            Response.Cookies["zenravel"]["overdate"] = Server.UrlEncode(overdate);
            // Only one message is given, in this order of priority: honeypot, then the question,
            // then the missing title.
            if (honeypot)
            {
                alertStr = "信息提交错误！";
            }
            else if (!answered)
            {
                alertStr = "验证问题回答错误！";
            }
            else
            {
                alertStr = "请填写信息标题！";
            }
            return;
        }

        int sort = 0, sort1 = 0, days = 0, sortid;
        // s carries up to two category ids, such as "12,34", which gives sort 12 and sort1 34.
        // "12" leaves sort1 at 0, and text that is not a number gives 0.
        string[] sorts = sSort.Split(',');
        int.TryParse(sorts[0], out sort);
        if (sorts.Length > 1)
        {
            int.TryParse(sorts[1], out sort1);
        }
        double dPrice = 0;
        double.TryParse(price, out dPrice);
        // A missing, non-numeric or non-positive overdate falls back to w.s9. If that is not a
        // number either, days stays 0 and the post expires at the moment it is saved.
        if (!int.TryParse(overdate, out days) || days <= 0)
        {
            int.TryParse(w.s9, out days);
        }
        content = tools.textToHtml(content);
        // searchText is built after textToHtml, so it holds the converted content, and it is cut
        // to its first 400 characters.
        string searchText = title + content + tel + phone + qq + address;
        if (searchText.Length > 400)
        {
            searchText = searchText.Substring(0, 400);
        }
        string pass = tool.md5(adminpassword, 16);
        SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
        SqlCommand cmd = new SqlCommand("insert into zenravel_mess(title,content,name,price,pic,tel,phone,qq,address,sort,sort1,sortname,sortname1,power,topstate,topoverdate,date,overdate,searchText,adminpassword) values(@title,@content,@name,@price,@pic,@tel,@phone,@qq,@address,@sort,@sort1,@sortname,@sortname1,@power,0,@date,@date,@overdate,@searchText,@adminpassword)", conn);
        cmd.Parameters.AddWithValue("@title", title);
        cmd.Parameters.AddWithValue("@content", content);
        cmd.Parameters.AddWithValue("@name", name);
        cmd.Parameters.AddWithValue("@price", dPrice);
        cmd.Parameters.AddWithValue("@pic", pic);
        cmd.Parameters.AddWithValue("@tel", tel);
        cmd.Parameters.AddWithValue("@phone", phone);
        cmd.Parameters.AddWithValue("@qq", qq);
        cmd.Parameters.AddWithValue("@address", address);
        cmd.Parameters.AddWithValue("@sort", sort);
        cmd.Parameters.AddWithValue("@sort1", sort1);
        cmd.Parameters.AddWithValue("@sortname", tool.idToName(sort.ToString(), out sortid));
        cmd.Parameters.AddWithValue("@sortname1", tool.idToName(sort1.ToString(), out sortid));
        cmd.Parameters.AddWithValue("@power", w.s5 == "0" ? 0 : 1);
        cmd.Parameters.AddWithValue("@date", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        cmd.Parameters.AddWithValue("@overdate", DateTime.Now.AddDays(days).ToString("yyyy-MM-dd HH:mm:ss"));
        cmd.Parameters.AddWithValue("@searchText", searchText);
        cmd.Parameters.AddWithValue("@adminpassword", pass);
        conn.Open();
        cmd.ExecuteNonQuery();
        // The new id is found again as the highest id with this title and hashed password, so pass
        // must be the same value that was just inserted.
        cmd = new SqlCommand("select max(id) from zenravel_mess where title=@title and adminpassword=@adminpassword", conn);
        cmd.Parameters.AddWithValue("@title", title);
        cmd.Parameters.AddWithValue("@adminpassword", pass);
        string id = cmd.ExecuteScalar().ToString();
        conn.Close();
        conn.Dispose();
        // Expiring the cookie on success clears any values saved by an earlier refused attempt.
        Response.Cookies["zenravel"].Expires = DateTime.Now.AddDays(-1);
        alertStr = "信息发布成功！";
        replaceStr = "/" + id + ".html";
    }
}
