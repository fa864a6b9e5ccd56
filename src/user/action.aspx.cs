/*
 * Carries out account-area actions for a logged-in user: the query parameter "s" names the action,
 * and Page_Load runs the one matching branch against SQL Server through the "connStr" connection
 * string. The user id comes from the qth8User cookie, and every statement except the num
 * renumbering after inserts filters or writes by it as @uid. Branches edit the user's profile row,
 * add, edit, delete or reorder rows in zenravel_commodity and zenravel_user_mess, or edit two
 * comma-separated lists stored on the user row. No branch renders data: each fills alertStr and
 * replaceStr with a message and a target path. When the login or referrer check fails, only the
 * login-expired message and the /login/ path are set.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public partial class user_action :System.Web.UI.Page,System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Message for the page to show after the action; it stays "" when no branch sets it, for
    /// example after the up/down reorder actions or when "s" matches no branch.
    /// </summary>
    public string alertStr = "";
    /// <summary>
    /// Path to go to after the action; it stays "" only when the user passes the checks but "s"
    /// matches no branch.
    /// </summary>
    public string replaceStr = "";

    /// <summary>
    /// Runs only when both tools.valiUser() and tools.valiRefer() return true. The branches are
    /// separate if statements compared against distinct literals, so at most one runs per request.
    /// Each branch opens and closes its own connection, so no database state carries from one
    /// branch to another.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        //如果已登录
        if (tools.valiUser() && tools.valiRefer())
        {
            //sr=数据请求方式
            string sr = tools.requestQueryString("s");
            //uid=当前登录用户id
            string uid = tools.valiString(Request.Cookies["qth8User"]["id"].ToString());
            // Locals are declared once and shared by all branches; each branch assigns the ones it
            // uses before reading them, which satisfies definite assignment.
            string pic, sort, sort2, address, city, name, qq, phone, faxes, tel, address_1, content;
            SqlConnection conn;
            string update;
            SqlCommand cmd;
            string businesshours;

            // Zero-based position in a comma-separated list, parsed from the "id" query value by
            // the link and index branches.
            int id_i;
            //save=保存企业资料
            if (sr == "usermess")
            {
                // Profile save: every column listed below is overwritten, so a form field that is
                // left out is stored as whatever tools.requestForm returns for a missing field.
                pic = tools.requestForm("pic");
                // Category names from the form are turned into ids by tools.sortNameToId, so the
                // sort columns store ids rather than the names the user picked.
                sort = tools.sortNameToId(tools.requestForm("sort"));
                sort2 = tools.sortNameToId(tools.requestForm("sort_1"));//注意字段偏移
                address = tools.requestForm("address");
                city = tools.requestForm("city");
                name = tools.requestForm("name");
                qq = tools.requestForm("qq");
                phone = tools.requestForm("phone");
                faxes = tools.requestForm("faxes");
                tel = tools.requestForm("tel");
                address_1 = tools.requestForm("address_1");
                businesshours = tools.requestForm("businesshours");
                // Full-width commas are turned into ASCII commas so the keyword list has one
                // separator, e.g. "a，b,c" becomes "a,b,c" before it is stored and passed to
                // tools.updateKeysword.
                string keysword = tools.requestForm("keysword").Replace("，", ",");
                // The about text goes through tools.textToHtml before storage, so the column holds
                // the converted text rather than the raw form input.
                content = tools.textToHtml(tools.requestForm("about", 1));
                conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                // The where clause is id=@uid, so only the logged-in user's own profile row can
                // change.
                update = "update zenravel_user_list set zenravel_pic=@pic,zenravel_sort=@sort,zenravel_sort_1=@sort_1,zenravel_address=@address,zenravel_city=@city,zenravel_name=@name,zenravel_qq=@qq,zenravel_phone=@phone,zenravel_tel=@tel,zenravel_faxes=@faxes,zenravel_keysword=@keysword,zenravel_address_1=@address_1,zenravel_about=@about,zenravel_businesshours=@businesshours where id=@uid";
                cmd = new SqlCommand(update, conn);
                cmd.Parameters.AddWithValue("@pic", pic);
                cmd.Parameters.AddWithValue("@sort", sort);
                cmd.Parameters.AddWithValue("@sort_1", sort2);
                cmd.Parameters.AddWithValue("@address", address);
                cmd.Parameters.AddWithValue("@city", city);
                cmd.Parameters.AddWithValue("@name", name);
                cmd.Parameters.AddWithValue("@qq", qq);
                cmd.Parameters.AddWithValue("@phone", phone);
                cmd.Parameters.AddWithValue("@tel", tel);
                cmd.Parameters.AddWithValue("@faxes", faxes);
                cmd.Parameters.AddWithValue("@keysword", keysword);
                cmd.Parameters.AddWithValue("@address_1", address_1);
                cmd.Parameters.AddWithValue("@about", content);
                cmd.Parameters.AddWithValue("@businesshours", businesshours);
                cmd.Parameters.AddWithValue("@uid", uid);
                // The connection is opened just before the command runs and closed and disposed
                // right after it.
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
                conn.Dispose();
                // The keyword updates run only after the profile update has returned: keysword is
                // recorded under sort2, and the company name under "0".
                tools.updateKeysword(keysword, sort2);
                tools.updateKeysword(name, "0");
                tools.updateBizTemp(uid, 2);
                // Profile saves report success and go to the account index page.
                alertStr = "修改成功";
                replaceStr = "/user/index.aspx";
            }
            //save=保存站点资料
            if (sr == "website")
            {
                // Site settings save: header image, background image, two category lists, page
                // style and about text.
                string top_pic = tools.requestForm("top_pic");
                string bg_pic = tools.requestForm("bg_pic");
                // As with keysword, full-width commas in both category lists are turned into ASCII
                // commas, e.g. "x，y" becomes "x,y".
                string sort_2 = tools.requestForm("sort_2").Replace("，", ",");
                string sort_3 = tools.requestForm("sort_3").Replace("，", ",");
                string style = tools.requestForm("style");
                // An empty style falls back to "0", so the style column never receives "" from
                // this branch.
                if (style == "")
                {
                    style = "0";
                }
                content = tools.textToHtml(tools.requestForm("about", 1));
                conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                // zenravel_about is also written by the usermess branch, so the text from
                // whichever of the two saved last is the one kept.
                update = "update zenravel_user_list set zenravel_page_style=@style, zenravel_top_pic=@top_pic,zenravel_bg_pic=@bg_pic,zenravel_sort_2=@sort_2,zenravel_sort_3=@sort_3,zenravel_about=@about where id=@uid";
                cmd = new SqlCommand(update, conn);
                cmd.Parameters.AddWithValue("@style", style);
                cmd.Parameters.AddWithValue("@top_pic", top_pic);
                cmd.Parameters.AddWithValue("@bg_pic", bg_pic);
                cmd.Parameters.AddWithValue("@sort_2", sort_2);
                cmd.Parameters.AddWithValue("@sort_3", sort_3);
                cmd.Parameters.AddWithValue("@about", content);
                cmd.Parameters.AddWithValue("@uid", uid);
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
                conn.Dispose();
                tools.updateBizTemp(uid, 2);
                alertStr = "修改成功";
                // Site saves return to the site settings page instead of the account index.
                replaceStr = "/user/myWebsite.aspx";
            }
            //id=当前操作求购信息id
            string id;
            //delmess=删除求购产品信息
            if (sr == "delmess")
            {
                // The row id comes from the query string here, while the edit branches read it
                // from the posted form.
                id = tools.requestQueryString("id");
                conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                // The uid condition limits the delete to the user's own rows. The affected-row
                // count is not checked, so the success message is set even when no row matched.
                update = "delete zenravel_commodity where id=@id and uid=@uid";
                cmd = new SqlCommand(update, conn);
                cmd.Parameters.AddWithValue("@id", id);
                cmd.Parameters.AddWithValue("@uid", uid);
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
                conn.Dispose();
                alertStr = "删除成功";
                // A "jump" cookie, when present, decides where to return; otherwise the branch
                // falls back to the message list page. The same pattern repeats in the later edit,
                // delete and reorder branches.
                if (Request.Cookies["jump"] != null)
                {
                    replaceStr = Request.Cookies["jump"].Value.ToString();
                }
                else
                {
                    replaceStr = "/user/messManage.aspx";
                }
            }
            //发布求购信息
            string title, sort2s, sort_t, pic_p0, pic_p1, pic_p2, pic_p3, ip;
            // Parsed price shared by the fabu, edit, changePrice and edit1 branches.
            float price;
            //fabu=发布产品
            if (sr == "fabu")
            {
                title = tools.requestForm("title");
                // An empty second category is stored as "0", e.g. posting sort2="" inserts sort2
                // "0".
                sort2s = tools.requestForm("sort2");
                if (sort2s == "") { sort2s = "0"; }
                sort_t = tools.requestForm("sort");
                pic_p0 = tools.requestForm("pic_path");
                pic_p1 = tools.requestForm("pic_path1");
                pic_p2 = tools.requestForm("pic_path2");
                pic_p3 = tools.requestForm("pic_path3");
                // The client address recorded with the new row is taken from REMOTE_ADDR.
                ip = Request.ServerVariables["REMOTE_ADDR"].ToString();
                // An unparsable or empty price becomes 0, e.g. "12.5" gives 12.5, while "" or
                // "abc" gives 0.
                if (!float.TryParse(tools.requestForm("price"), out price)) { price = 0; }
                content = tools.textToHtml(tools.requestForm("content"));
                conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                // messsort is 1 for rows added here and 2 for rows added by fabu1; the up/down
                // branches filter on it, so each kind is reordered separately.
                update = "insert into zenravel_commodity(uid,title,sort,sort2,pic_path,pic_path1,pic_path2,pic_path3,content,ip,price,messsort) values(@uid,@title,@sort,@sort2,@pic_path,@pic_path1,@pic_path2,@pic_path3,@content,@ip,@price,1)";
                cmd = new SqlCommand(update, conn);
                cmd.Parameters.AddWithValue("@uid", uid);
                cmd.Parameters.AddWithValue("@title", title);
                cmd.Parameters.AddWithValue("@sort", sort_t);
                cmd.Parameters.AddWithValue("@sort2", sort2s);
                cmd.Parameters.AddWithValue("@pic_path", pic_p0);
                cmd.Parameters.AddWithValue("@pic_path1", pic_p1);
                cmd.Parameters.AddWithValue("@pic_path2", pic_p2);
                cmd.Parameters.AddWithValue("@pic_path3", pic_p3);
                cmd.Parameters.AddWithValue("@content", content);
                cmd.Parameters.AddWithValue("@ip", ip);
                cmd.Parameters.AddWithValue("@price", price);
                conn.Open();
                cmd.ExecuteNonQuery();
                //更新商品信息编号
                cmd = new SqlCommand("update zenravel_commodity set num=id where num=0", conn);
                // The insert leaves num unset. This statement copies id into num for every row
                // whose num is 0, and it is not limited by uid. With a column default of 0, a new
                // row with id 57 gets num 57, which the up/down branches later swap.
                cmd.ExecuteNonQuery();
                conn.Close();
                conn.Dispose();
                // Only the title is sent as a keyword, under "0".
                tools.updateKeysword(title, "0");
                alertStr = "发布成功";
                replaceStr = "/user/messManage.aspx";
            }
            // Edits an existing row; the where clause matches both id and uid, so an id belonging
            // to another user updates nothing.
            if (sr == "edit")
            {
                // Here id comes from the posted form, not the query string.
                id = tools.requestForm("id");
                title = tools.requestForm("title");
                sort2s = tools.requestForm("sort2");
                if (sort2s == "") { sort2s = "0"; }
                sort_t = tools.requestForm("sort");
                pic_p0 = tools.requestForm("pic_path");
                pic_p1 = tools.requestForm("pic_path1");
                pic_p2 = tools.requestForm("pic_path2");
                pic_p3 = tools.requestForm("pic_path3");
                if (!float.TryParse(tools.requestForm("price"), out price)) { price = 0; }
                content = tools.textToHtml(tools.requestForm("content"));
                conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());

                // Every edit also sets sort1 to 1, whatever its earlier value, alongside the
                // submitted fields.
                update = "update zenravel_commodity set sort1=1,title=@title,sort=@sort,sort2=@sort2,pic_path=@pic_path,pic_path1=@pic_path1,pic_path2=@pic_path2,pic_path3=@pic_path3,content=@content,price=@price where id=@id and uid=@uid";

                cmd = new SqlCommand(update, conn);
                cmd.Parameters.AddWithValue("@title", title);
                cmd.Parameters.AddWithValue("@sort", sort_t);
                cmd.Parameters.AddWithValue("@sort2", sort2s);
                cmd.Parameters.AddWithValue("@pic_path", pic_p0);
                cmd.Parameters.AddWithValue("@pic_path1", pic_p1);
                cmd.Parameters.AddWithValue("@pic_path2", pic_p2);
                cmd.Parameters.AddWithValue("@pic_path3", pic_p3);
                cmd.Parameters.AddWithValue("@content", content);
                cmd.Parameters.AddWithValue("@price", price);
                cmd.Parameters.AddWithValue("@id", id);
                cmd.Parameters.AddWithValue("@uid", uid);
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
                conn.Dispose();
                tools.updateKeysword(title, "0");
                alertStr = "修改成功";
                if (Request.Cookies["jump"] != null)
                {
                    replaceStr = Request.Cookies["jump"].Value.ToString();
                }
                else
                {
                    replaceStr = "/user/messManage.aspx";
                }
            }
            // Changes only the price of one of the user's rows; an unparsable price stores 0.
            if (sr == "changePrice")
            {
                id = tools.requestForm("id");
                if (!float.TryParse(tools.requestForm("price"), out price)) { price = 0; }
                content = tools.textToHtml(tools.requestForm("content"));
                conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                update = "update zenravel_commodity set price=@price where id=@id and uid=@uid";
                cmd = new SqlCommand(update, conn);
                cmd.Parameters.AddWithValue("@price", price);
                cmd.Parameters.AddWithValue("@id", id);
                cmd.Parameters.AddWithValue("@uid", uid);
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
                conn.Dispose();
                alertStr = "修改成功";
                if (Request.Cookies["jump"] != null)
                {
                    replaceStr = Request.Cookies["jump"].Value.ToString();
                }
                else
                {
                    replaceStr = "/user/messManage.aspx";
                }
            }
            // Moves one messsort=1 row toward the larger num by swapping num values with its
            // nearest neighbour. No alert text is set here.
            if (sr == "messUp")
            {
                id = tools.requestQueryString("id");
                content = tools.textToHtml(tools.requestForm("content"));
                //判断是不是顶置文章
                conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                // The first query confirms the row exists, belongs to this user and has messsort
                // 1, and fetches its current num.
                update = "select top 1 id,num from zenravel_commodity where messsort=1 and id=@id and uid=@uid";
                cmd = new SqlCommand(update, conn);
                cmd.Parameters.AddWithValue("@id", id);
                cmd.Parameters.AddWithValue("@uid", uid);
                conn.Open();
                SqlDataReader read_hot = cmd.ExecuteReader();
                // When nothing matches, nothing is changed; the reader is still closed before the
                // connection is released.
                if (read_hot.Read())
                {
                    string id_num = read_hot["num"].ToString();
                    // The reader must be closed before the next command runs on the same
                    // connection, because a SqlConnection without multiple active result sets
                    // allows only one open reader.
                    read_hot.Close();

                    // Ascending order with top 1 picks the nearest larger num among the user's
                    // messsort=1 rows, e.g. nums 10, 14 and 20 with the row at 14 selects the row
                    // at 20.
                    cmd = new SqlCommand("select top 1 id,num from zenravel_commodity where messsort=1 and num>@num and uid=@uid order by num", conn);
                    cmd.Parameters.AddWithValue("@num", id_num);
                    cmd.Parameters.AddWithValue("@uid", uid);
                    read_hot = cmd.ExecuteReader();
                    if (read_hot.Read())
                    {
                        // If no larger num exists, the row is already at that end and the else
                        // branch changes nothing.
                        string id_p = read_hot["id"].ToString();
                        string num_p = read_hot["num"].ToString();
                        read_hot.Close();
                        // The two updates swap the nums: in the example the moved row gets 20 and
                        // the neighbour gets 14. They are separate statements on one connection.
                        cmd = new SqlCommand("update zenravel_commodity set num=@num where id=@id and uid=@uid", conn);
                        cmd.Parameters.AddWithValue("@num", num_p);
                        cmd.Parameters.AddWithValue("@id", id);
                        cmd.Parameters.AddWithValue("@uid", uid);
                        cmd.ExecuteNonQuery();
                        cmd = new SqlCommand("update zenravel_commodity set num=@num where id=@id and uid=@uid", conn);
                        cmd.Parameters.AddWithValue("@num", id_num);
                        cmd.Parameters.AddWithValue("@id", id_p);
                        cmd.Parameters.AddWithValue("@uid", uid);
                        cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        read_hot.Close();
                    }
                }
                else
                {
                    read_hot.Close();
                }
                // Only the last command object is disposed here; the connection is then closed and
                // disposed.
                cmd.Dispose();
                conn.Close();
                conn.Dispose();

                if (Request.Cookies["jump"] != null)
                {
                    replaceStr = Request.Cookies["jump"].Value.ToString();
                }
                else
                {
                    replaceStr = "/user/messManage.aspx";
                }
            }
            // Mirror of messUp, moving the row toward the smaller num.
            if (sr == "messDown")
            {
                id = tools.requestQueryString("id");
                content = tools.textToHtml(tools.requestForm("content"));
                //判断是不是顶置文章
                conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                update = "select top 1 id,num from zenravel_commodity where messsort=1 and id=@id and uid=@uid";
                cmd = new SqlCommand(update, conn);
                cmd.Parameters.AddWithValue("@id", id);
                cmd.Parameters.AddWithValue("@uid", uid);
                conn.Open();
                SqlDataReader read_hot = cmd.ExecuteReader();
                if (read_hot.Read())
                {
                    string id_num = read_hot["num"].ToString();
                    read_hot.Close();

                    // Descending order with top 1 picks the nearest smaller num, e.g. nums 10, 14
                    // and 20 with the row at 14 selects 10, and the two rows end up swapped to 10
                    // and 14.
                    cmd = new SqlCommand("select top 1 id,num from zenravel_commodity where messsort=1 and num<@num and uid=@uid order by num desc", conn);
                    cmd.Parameters.AddWithValue("@num", id_num);
                    cmd.Parameters.AddWithValue("@uid", uid);
                    read_hot = cmd.ExecuteReader();
                    if (read_hot.Read())
                    {
                        string id_p = read_hot["id"].ToString();
                        string num_p = read_hot["num"].ToString();
                        read_hot.Close();
                        cmd = new SqlCommand("update zenravel_commodity set num=@num where id=@id and uid=@uid", conn);
                        cmd.Parameters.AddWithValue("@num", num_p);
                        cmd.Parameters.AddWithValue("@id", id);
                        cmd.Parameters.AddWithValue("@uid", uid);
                        cmd.ExecuteNonQuery();
                        cmd = new SqlCommand("update zenravel_commodity set num=@num where id=@id and uid=@uid", conn);
                        cmd.Parameters.AddWithValue("@num", id_num);
                        cmd.Parameters.AddWithValue("@id", id_p);
                        cmd.Parameters.AddWithValue("@uid", uid);
                        cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        read_hot.Close();
                    }
                }
                else
                {
                    read_hot.Close();
                }
                cmd.Dispose();
                conn.Close();
                conn.Dispose();
                if (Request.Cookies["jump"] != null)
                {
                    replaceStr = Request.Cookies["jump"].Value.ToString();
                }
                else
                {
                    replaceStr = "/user/messManage.aspx";
                }
            }
            // Same as fabu, except no price is stored, messsort is 2 and the redirect goes to the
            // news list.
            if (sr == "fabu1")
            {
                //发布新闻
                title = tools.requestForm("title");
                sort2s = tools.requestForm("sort2");
                if (sort2s == "") { sort2s = "0"; }
                sort_t = tools.requestForm("sort");
                pic_p0 = tools.requestForm("pic_path");
                pic_p1 = tools.requestForm("pic_path1");
                pic_p2 = tools.requestForm("pic_path2");
                pic_p3 = tools.requestForm("pic_path3");
                ip = Request.ServerVariables["REMOTE_ADDR"].ToString();
                content = tools.textToHtml(tools.requestForm("content"));
                conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                // Rows with messsort 2 are the ones newsUp and newsDown reorder.
                update = "insert into zenravel_commodity(uid,title,sort,sort2,pic_path,pic_path1,pic_path2,pic_path3,content,ip,messsort) values(@uid,@title,@sort,@sort2,@pic_path,@pic_path1,@pic_path2,@pic_path3,@content,@ip,2)";
                cmd = new SqlCommand(update, conn);
                cmd.Parameters.AddWithValue("@uid", uid);
                cmd.Parameters.AddWithValue("@title", title);
                cmd.Parameters.AddWithValue("@sort", sort_t);
                cmd.Parameters.AddWithValue("@sort2", sort2s);
                cmd.Parameters.AddWithValue("@pic_path", pic_p0);
                cmd.Parameters.AddWithValue("@pic_path1", pic_p1);
                cmd.Parameters.AddWithValue("@pic_path2", pic_p2);
                cmd.Parameters.AddWithValue("@pic_path3", pic_p3);
                cmd.Parameters.AddWithValue("@content", content);
                cmd.Parameters.AddWithValue("@ip", ip);
                conn.Open();
                cmd.ExecuteNonQuery();
                //更新商品信息编号
                cmd = new SqlCommand("update zenravel_commodity set num=id where num=0", conn);
                // The same num=id renumbering as after the fabu insert, again covering every row
                // with num 0.
                cmd.ExecuteNonQuery();
                conn.Close();
                conn.Dispose();
                tools.updateKeysword(title, "0");
                alertStr = "发布成功";
                replaceStr = "/user/newsManage.aspx";
            }
            // Edits a messsort-agnostic row by id and uid; unlike edit, the update does not
            // include price.
            if (sr == "edit1")
            {

                id = tools.requestForm("id");
                title = tools.requestForm("title");
                sort2s = tools.requestForm("sort2");
                if (sort2s == "") { sort2s = "0"; }
                sort_t = tools.requestForm("sort");
                pic_p0 = tools.requestForm("pic_path");
                pic_p1 = tools.requestForm("pic_path1");
                pic_p2 = tools.requestForm("pic_path2");
                pic_p3 = tools.requestForm("pic_path3");
                if (!float.TryParse(tools.requestForm("price"), out price)) { price = 0; }
                content = tools.textToHtml(tools.requestForm("content"));
                conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());

                // As in edit, sort1 is set to 1 on each save.
                update = "update zenravel_commodity set sort1=1,title=@title,sort=@sort,sort2=@sort2,pic_path=@pic_path,pic_path1=@pic_path1,pic_path2=@pic_path2,pic_path3=@pic_path3,content=@content where id=@id and uid=@uid";

                cmd = new SqlCommand(update, conn);
                cmd.Parameters.AddWithValue("@title", title);
                cmd.Parameters.AddWithValue("@sort", sort_t);
                cmd.Parameters.AddWithValue("@sort2", sort2s);
                cmd.Parameters.AddWithValue("@pic_path", pic_p0);
                cmd.Parameters.AddWithValue("@pic_path1", pic_p1);
                cmd.Parameters.AddWithValue("@pic_path2", pic_p2);
                cmd.Parameters.AddWithValue("@pic_path3", pic_p3);
                cmd.Parameters.AddWithValue("@content", content);
                cmd.Parameters.AddWithValue("@id", id);
                cmd.Parameters.AddWithValue("@uid", uid);
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
                conn.Dispose();
                tools.updateKeysword(title, "0");
                alertStr = "修改成功";
                if (Request.Cookies["jump"] != null)
                {
                    replaceStr = Request.Cookies["jump"].Value.ToString();
                }
                else
                {
                    replaceStr = "/user/newsManage.aspx";
                }
            }
            // Same swap as messUp, restricted to messsort=2 rows, returning to the news list.
            if (sr == "newsUp")
            {
                id = tools.requestQueryString("id");
                content = tools.textToHtml(tools.requestForm("content"));
                //判断是不是顶置文章
                conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                update = "select top 1 id,num from zenravel_commodity where messsort=2 and id=@id and uid=@uid";
                cmd = new SqlCommand(update, conn);
                cmd.Parameters.AddWithValue("@id", id);
                cmd.Parameters.AddWithValue("@uid", uid);
                conn.Open();
                SqlDataReader read_hot = cmd.ExecuteReader();
                if (read_hot.Read())
                {
                    string id_num = read_hot["num"].ToString();
                    read_hot.Close();

                    // Nearest larger num among this user's messsort=2 rows.
                    cmd = new SqlCommand("select top 1 id,num from zenravel_commodity where messsort=2 and num>@num and uid=@uid order by num", conn);
                    cmd.Parameters.AddWithValue("@num", id_num);
                    cmd.Parameters.AddWithValue("@uid", uid);
                    read_hot = cmd.ExecuteReader();
                    if (read_hot.Read())
                    {
                        string id_p = read_hot["id"].ToString();
                        string num_p = read_hot["num"].ToString();
                        read_hot.Close();
                        cmd = new SqlCommand("update zenravel_commodity set num=@num where id=@id and uid=@uid", conn);
                        cmd.Parameters.AddWithValue("@num", num_p);
                        cmd.Parameters.AddWithValue("@id", id);
                        cmd.Parameters.AddWithValue("@uid", uid);
                        cmd.ExecuteNonQuery();
                        cmd = new SqlCommand("update zenravel_commodity set num=@num where id=@id and uid=@uid", conn);
                        cmd.Parameters.AddWithValue("@num", id_num);
                        cmd.Parameters.AddWithValue("@id", id_p);
                        cmd.Parameters.AddWithValue("@uid", uid);
                        cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        read_hot.Close();
                    }
                }
                else
                {
                    read_hot.Close();
                }
                cmd.Dispose();
                conn.Close();
                conn.Dispose();

                if (Request.Cookies["jump"] != null)
                {
                    replaceStr = Request.Cookies["jump"].Value.ToString();
                }
                else
                {
                    replaceStr = "/user/newsManage.aspx";
                }
            }
            // Same swap as messDown, restricted to messsort=2 rows.
            if (sr == "newsDown")
            {
                id = tools.requestQueryString("id");
                content = tools.textToHtml(tools.requestForm("content"));
                //判断是不是顶置文章
                conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                update = "select top 1 id,num from zenravel_commodity where messsort=2 and id=@id and uid=@uid";
                cmd = new SqlCommand(update, conn);
                cmd.Parameters.AddWithValue("@id", id);
                cmd.Parameters.AddWithValue("@uid", uid);
                conn.Open();
                SqlDataReader read_hot = cmd.ExecuteReader();
                if (read_hot.Read())
                {
                    string id_num = read_hot["num"].ToString();
                    read_hot.Close();

                    // Nearest smaller num among this user's messsort=2 rows.
                    cmd = new SqlCommand("select top 1 id,num from zenravel_commodity where messsort=2 and num<@num and uid=@uid order by num desc", conn);
                    cmd.Parameters.AddWithValue("@num", id_num);
                    cmd.Parameters.AddWithValue("@uid", uid);
                    read_hot = cmd.ExecuteReader();
                    if (read_hot.Read())
                    {
                        string id_p = read_hot["id"].ToString();
                        string num_p = read_hot["num"].ToString();
                        read_hot.Close();
                        cmd = new SqlCommand("update zenravel_commodity set num=@num where id=@id and uid=@uid", conn);
                        cmd.Parameters.AddWithValue("@num", num_p);
                        cmd.Parameters.AddWithValue("@id", id);
                        cmd.Parameters.AddWithValue("@uid", uid);
                        cmd.ExecuteNonQuery();
                        cmd = new SqlCommand("update zenravel_commodity set num=@num where id=@id and uid=@uid", conn);
                        cmd.Parameters.AddWithValue("@num", id_num);
                        cmd.Parameters.AddWithValue("@id", id_p);
                        cmd.Parameters.AddWithValue("@uid", uid);
                        cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        read_hot.Close();
                    }
                }
                else
                {
                    read_hot.Close();
                }
                cmd.Dispose();
                conn.Close();
                conn.Dispose();
                if (Request.Cookies["jump"] != null)
                {
                    replaceStr = Request.Cookies["jump"].Value.ToString();
                }
                else
                {
                    replaceStr = "/user/newsManage.aspx";
                }
            }
            // Deletes one of the user's rows in zenravel_user_mess; the uid condition keeps other
            // users' rows out of reach.
            if (sr == "delly")
            {
                //删除留言信息
                id = tools.requestQueryString("id");
                conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                // As with delmess, success is reported whether or not a row was deleted.
                update = "delete zenravel_user_mess where id=@id and uid=@uid";
                cmd = new SqlCommand(update, conn);
                cmd.Parameters.AddWithValue("@id", id);
                cmd.Parameters.AddWithValue("@uid", uid);
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
                conn.Dispose();
                alertStr = "删除成功";
                if (Request.Cookies["jump"] != null)
                {
                    replaceStr = Request.Cookies["jump"].Value.ToString();
                }
                else
                {
                    replaceStr = "/user/messManage.aspx";
                }
            }
            //友情链接的添加//sr=="addLink"
            string linkName;
            // linkUrl and linkTemp are shared by the link branches and the index branches, which
            // store the same format in different columns.
            string linkUrl;
            string linkTemp;
            // Adds an entry to the comma-separated list in the zenravel_Link column of the user's
            // row.
            if (sr == "addLink")
            {
                // Commas in the name become full-width commas and commas in the URL become "%2C",
                // so "," only appears as the entry separator and the list can be split on it.
                linkName = tools.requestForm("linkName").Replace(",", "，");
                linkUrl = tools.requestForm("linkUrl").Replace(",", "%2C");
                // If either field is empty, nothing is stored, but the success message and
                // redirect are still set.
                if (linkName != "" && linkUrl != "")
                {
                    linkTemp = linkName + "|" + linkUrl + ",";
                    conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    conn.Open();
                    cmd = new SqlCommand("select top 1 zenravel_Link from zenravel_user_list where id=@uid", conn);
                    cmd.Parameters.AddWithValue("@uid", uid);
                    // The new entry is put before the stored list, so it becomes the first item,
                    // e.g. "c|z," + "a|x,b|y," gives "c|z,a|x,b|y,". Concatenating a null or
                    // DBNull result adds nothing.
                    linkTemp = linkTemp + cmd.ExecuteScalar();
                    cmd = new SqlCommand("update zenravel_user_list set zenravel_Link=@link where id=@uid", conn);
                    cmd.Parameters.AddWithValue("@link", linkTemp);
                    cmd.Parameters.AddWithValue("@uid", uid);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    conn.Close();
                    conn.Dispose();
                }
                alertStr = "添加成功！";
                replaceStr = "/user/link.aspx";
            }
            // Pieces of a stored list after splitting on ","; because every entry ends with a
            // comma, the last piece is always "".
            string[] linkArray;//友情链接的值
            //sr=="linkUp"
            if (sr == "linkUp")
            {
                // Moves the entry at position id one place toward the front of the link list.
                id = tools.requestQueryString("id");
                id_i = 0;
                // A non-numeric id skips the database work entirely; the redirect is still set.
                if (int.TryParse(id, out id_i))
                {
                    conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    conn.Open();
                    //查找出该ID的值并重新写入顺序值
                    cmd = new SqlCommand("select top 1 zenravel_Link from zenravel_user_list where id=@uid", conn);
                    cmd.Parameters.AddWithValue("@uid", uid);
                    linkTemp = cmd.ExecuteScalar().ToString();
                    // Example: "a|x,b|y,c|z," splits into "a|x", "b|y", "c|z" and "", so Length is
                    // 4.
                    linkArray = linkTemp.Split(',');
                    if (linkArray.Length >= 2)
                    {
                        // id_i must have an entry before it: with the example, id_i 2 gives
                        // "a|x,c|z,b|y,", while id_i 0 or id_i 4 and up leave the text unchanged.
                        if (id_i > 0 && id_i < linkArray.Length)
                        {
                            // String.Replace swaps every occurrence of the two-entry text, not
                            // just the one at position id_i. With the trailing piece, id_i 3 looks
                            // for "c|z,," which is absent, so nothing moves.
                            linkTemp = linkTemp.Replace(linkArray[id_i - 1].ToString() + "," + linkArray[id_i].ToString() + ",", linkArray[id_i].ToString() + "," + linkArray[id_i - 1].ToString() + ",");
                        }
                    }
                    // The list is written back even when no swap happened.
                    cmd = new SqlCommand("update zenravel_user_list set zenravel_Link=@link where id=@uid", conn);
                    cmd.Parameters.AddWithValue("@link", linkTemp);
                    cmd.Parameters.AddWithValue("@uid", uid);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    conn.Close();
                    conn.Dispose();
                }
                alertStr = "";
                replaceStr = "/user/link.aspx";
            }
            //sr == "linkDown"
            if (sr == "linkDown")
            {
                // Moves the entry at position id one place toward the end of the link list.
                id = tools.requestQueryString("id");
                id_i = 0;
                if (int.TryParse(id, out id_i))
                {
                    conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    conn.Open();
                    //查找出该ID的值并重新写入顺序值
                    cmd = new SqlCommand("select top 1 zenravel_Link from zenravel_user_list where id=@uid", conn);
                    cmd.Parameters.AddWithValue("@uid", uid);
                    linkTemp = cmd.ExecuteScalar().ToString();
                    linkArray = linkTemp.Split(',');
                    if (linkArray.Length >= 2)
                    {
                        // With "a|x,b|y,c|z," (Length 4), id_i 0 gives "b|y,a|x,c|z,". For id_i 2,
                        // the last real entry, the search text is "c|z,," and nothing changes.
                        if (id_i < linkArray.Length - 1)
                        {
                            linkTemp = linkTemp.Replace(linkArray[id_i].ToString() + "," + linkArray[id_i + 1].ToString() + ",", linkArray[id_i + 1].ToString() + "," + linkArray[id_i].ToString() + ",");
                        }
                    }
                    cmd = new SqlCommand("update zenravel_user_list set zenravel_Link=@link where id=@uid", conn);
                    cmd.Parameters.AddWithValue("@link", linkTemp);
                    cmd.Parameters.AddWithValue("@uid", uid);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    conn.Close();
                    conn.Dispose();
                }
                alertStr = "";
                replaceStr = "/user/link.aspx";
            }
            //sr == "delLink"
            if (sr == "delLink")
            {
                id = tools.requestQueryString("id");
                id_i = 0;
                // Removes the entry at position id from the link list.
                if (int.TryParse(id, out id_i))
                {
                    conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    conn.Open();
                    //查找出该ID的值并重新写入顺序值
                    cmd = new SqlCommand("select top 1 zenravel_Link from zenravel_user_list where id=@uid", conn);
                    cmd.Parameters.AddWithValue("@uid", uid);
                    linkTemp = cmd.ExecuteScalar().ToString();
                    linkArray = linkTemp.Split(',');
                    // Keeps every piece whose index differs from id_i, plus any empty piece, so
                    // the trailing comma survives. For example, id_i 1 on "a|x,b|y,c|z," gives
                    // "a|x,c|z,". An out-of-range id_i changes nothing.
                    linkTemp = string.Join(",", System.Linq.Enumerable.Where(linkArray, (l, n) => n != id_i || l == ""));
                    cmd = new SqlCommand("update zenravel_user_list set zenravel_Link=@link where id=@uid", conn);
                    cmd.Parameters.AddWithValue("@link", linkTemp);
                    cmd.Parameters.AddWithValue("@uid", uid);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    conn.Close();
                    conn.Dispose();
                }
                // The success message is set even when id is not a number and nothing was removed.
                alertStr = "删除成功！";
                replaceStr = "/user/link.aspx";
            }

            //网站特色的处理//sr == "addIndex"
            if (sr == "addIndex")
            {
                // Same add scheme as addLink, but the list lives in the zenravel_web_index column
                // and the redirect goes to webIndex.aspx.
                linkName = tools.requestForm("linkName").Replace(",", "，");
                linkUrl = tools.requestForm("linkUrl").Replace(",", "%2C");
                if (linkName != "" && linkUrl != "")
                {
                    linkTemp = linkName + "|" + linkUrl + ",";
                    conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    conn.Open();
                    cmd = new SqlCommand("select top 1 zenravel_web_index from zenravel_user_list where id=@uid", conn);
                    cmd.Parameters.AddWithValue("@uid", uid);
                    // As in addLink, the new entry is put first and a null stored value adds
                    // nothing.
                    linkTemp = linkTemp + cmd.ExecuteScalar();
                    cmd = new SqlCommand("update zenravel_user_list set zenravel_web_index=@index where id=@uid", conn);
                    cmd.Parameters.AddWithValue("@index", linkTemp);
                    cmd.Parameters.AddWithValue("@uid", uid);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    conn.Close();
                    conn.Dispose();
                }
                alertStr = "添加成功！";
                replaceStr = "/user/webIndex.aspx";
            }
            //sr=="indexUp"
            if (sr == "indexUp")
            {
                // Same move-toward-front logic as linkUp, applied to zenravel_web_index.
                id = tools.requestQueryString("id");
                id_i = 0;
                if (int.TryParse(id, out id_i))
                {
                    conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    conn.Open();
                    //查找出该ID的值并重新写入顺序值
                    cmd = new SqlCommand("select top 1 zenravel_web_index from zenravel_user_list where id=@uid", conn);
                    cmd.Parameters.AddWithValue("@uid", uid);
                    linkTemp = cmd.ExecuteScalar().ToString();
                    linkArray = linkTemp.Split(',');
                    if (linkArray.Length >= 2)
                    {
                        if (id_i > 0 && id_i < linkArray.Length)
                        {
                            // Every occurrence of the adjacent pair is swapped, e.g. id_i 1 on
                            // "a|x,b|y," gives "b|y,a|x,".
                            linkTemp = linkTemp.Replace(linkArray[id_i - 1].ToString() + "," + linkArray[id_i].ToString() + ",", linkArray[id_i].ToString() + "," + linkArray[id_i - 1].ToString() + ",");
                        }
                    }
                    cmd = new SqlCommand("update zenravel_user_list set zenravel_web_index=@index where id=@uid", conn);
                    cmd.Parameters.AddWithValue("@index", linkTemp);
                    cmd.Parameters.AddWithValue("@uid", uid);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    conn.Close();
                    conn.Dispose();
                }
                alertStr = "";
                replaceStr = "/user/webIndex.aspx";
            }
            //sr=="indexDown"
            if (sr == "indexDown")
            {
                // Same move-toward-end logic as linkDown, applied to zenravel_web_index.
                id = tools.requestQueryString("id");
                id_i = 0;
                if (int.TryParse(id, out id_i))
                {
                    conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    conn.Open();
                    //查找出该ID的值并重新写入顺序值
                    cmd = new SqlCommand("select top 1 zenravel_web_index from zenravel_user_list where id=@uid", conn);
                    cmd.Parameters.AddWithValue("@uid", uid);
                    linkTemp = cmd.ExecuteScalar().ToString();
                    linkArray = linkTemp.Split(',');
                    if (linkArray.Length >= 2)
                    {
                        if (id_i < linkArray.Length - 1)
                        {
                            // For example, id_i 0 on "a|x,b|y,c|z," gives "b|y,a|x,c|z,".
                            linkTemp = linkTemp.Replace(linkArray[id_i].ToString() + "," + linkArray[id_i + 1].ToString() + ",", linkArray[id_i + 1].ToString() + "," + linkArray[id_i].ToString() + ",");
                        }
                    }
                    cmd = new SqlCommand("update zenravel_user_list set zenravel_web_index=@index where id=@uid", conn);
                    cmd.Parameters.AddWithValue("@index", linkTemp);
                    cmd.Parameters.AddWithValue("@uid", uid);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    conn.Close();
                    conn.Dispose();
                }
                alertStr = "";
                replaceStr = "/user/webIndex.aspx";
            }
            //sr == "delIndex"
            if (sr == "delIndex")
            {
                // Same removal logic as delLink, applied to zenravel_web_index.
                id = tools.requestQueryString("id");
                id_i = 0;
                if (int.TryParse(id, out id_i))
                {
                    conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    conn.Open();
                    //查找出该ID的值并重新写入顺序值
                    cmd = new SqlCommand("select top 1 zenravel_web_index from zenravel_user_list where id=@uid", conn);
                    cmd.Parameters.AddWithValue("@uid", uid);
                    linkTemp = cmd.ExecuteScalar().ToString();
                    linkArray = linkTemp.Split(',');
                    // Empty pieces are always kept, so the stored list keeps its trailing comma
                    // after a removal.
                    linkTemp = string.Join(",", System.Linq.Enumerable.Where(linkArray, (l, n) => n != id_i || l == ""));
                    cmd = new SqlCommand("update zenravel_user_list set zenravel_web_index=@index where id=@uid", conn);
                    cmd.Parameters.AddWithValue("@index", linkTemp);
                    cmd.Parameters.AddWithValue("@uid", uid);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    conn.Close();
                    conn.Dispose();
                }
                alertStr = "删除成功！";
                replaceStr = "/user/webIndex.aspx";
            }
            // Log-out is only reachable after the login and referrer checks pass.
            if (sr == "quit")
            {
                // The cookie value is emptied and its expiry set one day in the past, so the
                // browser discards qth8User and later requests no longer carry the user id.
                Response.Cookies["qth8User"].Value = "";
                Response.Cookies["qth8User"].Expires = DateTime.Now.AddDays(-1);
                alertStr = "退出成功！";
                replaceStr = "/";
            }
        }
        else
        {
            //如果未登录
            alertStr = "登录以过期！";
            // Reached when either the login check or the referrer check fails; no action runs, and
            // the user is sent to the login page with the expired-login message.
            replaceStr = "/login/";
        }
    }
}
