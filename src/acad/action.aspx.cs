/*
 * Runs one admin action per request. After admin.valiAdmin() passes, the query-string value s
 * picks a branch. The branch edits the database or rewrites a template file, then sends the
 * browser on by redirect or by a small script. The actions cover expired pins, batch edits of
 * keywords, messages and comments, the tree-shaped city, sort and bizsort tables with their order
 * swaps, two link lists each stored as one HTML string in webconfig, generated HTML fragments, and
 * logout. Branches that write inside a read loop open an extra connection for those writes, and
 * batch branches check their id list with isIdList before putting it into SQL.
 */
using System;
using System.Configuration;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text;
public partial class acad_action : System.Web.UI.Page {
    /// <summary>
    /// Runs on every request. The branches are separate if statements, not else-if, so every
    /// comparison is made, but Action holds one value and at most one branch matches. When
    /// admin.valiAdmin() returns false, no branch runs and the page adds no output of its own.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e) {
        //权限检查
        if (admin.valiAdmin()) {
            // The value comes straight from the query string. If s is absent, the indexer gives
            // null and ToString throws before any branch runs. A value that matches no branch
            // produces an empty response.
            string Action = Request.QueryString["s"].ToString();  //提交的操作类型

            // Unpins messages whose pin has run out: rows with a nonzero TopState and a
            // topoverdate that compares below today's date, written in the yyyy-MM-dd form.
            if (Action == "delTopMess") {//清除过期置顶信息
                SqlConnection Conn;
                // n holds the count as text, ready to be joined into the message passed to
                // tools.jsAdminReplace.
                string n; //输出运行结果
                SqlCommand cmd = null;
                SqlDataReader rs = null;
                // keys receives the tag-stripped content of each row before that row is written
                // back.
                string keys;

                //创建数据库链接对象
                Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                //打开数据连接
                Conn.Open();

                // The count is taken before any update, so it reports how many rows matched at the
                // start. The select below uses the same WHERE text, so the loop visits those rows
                // unless the table changes in between.
                n = new SqlCommand("select count(*) from zenravel_mess where TopState<>0 and topoverdate<'" + DateTime.Now.ToString("yyyy-MM-dd") + "'", Conn).ExecuteScalar().ToString();
                cmd = new SqlCommand("select * from zenravel_mess where TopState<>0 and topoverdate<'" + DateTime.Now.ToString("yyyy-MM-dd") + "'", Conn);
                // While rs is open, Conn is busy with this reader, which is why the loop writes
                // through other connections.
                rs = cmd.ExecuteReader();
                while (rs.Read()) {
                    // Removes every HTML tag with a lazy match from a < to the nearest >. For
                    // example, <b>Hi</b> there becomes Hi there. The plain text then replaces the
                    // stored content in the update below.
                    keys = System.Text.RegularExpressions.Regex.Replace(rs["content"].ToString(), @"<[\s\S]*?>", "").ToString();
                    // A new connection is opened for each row because Conn is still held by the
                    // open reader rs. A SqlConnection without multiple active result sets cannot
                    // run another command while its reader is open.
                    SqlConnection c = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    c.Open();
                    // The id comes from the row just read, and the new content goes in as a
                    // parameter. Setting topstate to 0 takes the row out of the pinned set, so a
                    // later run no longer counts it.
                    cmd = new SqlCommand("update zenravel_mess set topstate=0,content=@content where id=" + rs["id"].ToString(), c);
                    cmd.Parameters.AddWithValue("@content", keys);
                    cmd.ExecuteNonQuery();
                    c.Close();
                    c.Dispose();
                }
                //关闭链接
                Conn.Close();
                // Conn is closed only after the loop has finished, so the per-row connections
                // never overlap with a closed reader.
                Conn.Dispose();

                //提示信息
                tools.jsAdminReplace("共有" + n + "条过期的置顶信息已取消置顶！", @"xxgl.aspx");
            }

            // Deletes or enables keyword rows chosen by id. The values a and id are read from the
            // posted form first and fall back to the query string, so the branch serves both a
            // form post and a plain link.
            if (Action == "keywords") {//关键词操作
                string Action_n;
                string Action_id;
                Action_n = tools.requestForm("a");
                Action_id = tools.requestForm("id");
                // The query string is used only when the form value comes back as an empty string.
                if (Action_n == "")
                {
                    Action_n = tools.requestQueryString("a");
                }
                // The same fallback applies to the id list, each value on its own, so a form can
                // supply one value while the link supplies the other.
                if (Action_id == "")
                {
                    Action_id = tools.requestQueryString("id");
                }
                // Action_id is put into the SQL text as it stands, so it must pass isIdList first.
                // An empty list, or anything other than digits, commas and spaces, takes the
                // message path instead.
                if (Action_id == "" || !isIdList(Action_id)) {
                    tools.jsAdminReplace("请选择要操作的关键词！", Request.ServerVariables["HTTP_REFERER"].ToString());
                } else {
                    string Sql_W;
                    Sql_W = "";
                    // When a is 1, the rows are deleted. Every other value of a, including an
                    // empty one, sets zenravel_u=1 on them. For example, ids 4,9 give where id in
                    // (4,9).
                    if (Action_n == "1") {//删除
                        Sql_W = "delete zenravel_keysword where id in (" + Action_id + ")";
                    } else {//解禁
                        Sql_W = "update zenravel_keysword set zenravel_u=1 where id in (" + Action_id + ")";
                    }
                    //创建数据库链接对象
                    SqlConnection Conn;
                    SqlCommand cmd;
                    //存储SQL语句
                    Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    // The command is built before the connection opens; a SqlCommand needs an open
                    // connection only when it runs.
                    cmd = new SqlCommand(Sql_W, Conn);
                    //打开数据连接
                    Conn.Open();
                    cmd.ExecuteNonQuery();
                    //关闭链接
                    Conn.Close();
                    Conn.Dispose();

                    //转向
                    Response.Redirect(Request.ServerVariables["HTTP_REFERER"] ?? "index.aspx");
                }
            }

            // Batch actions on messages chosen by id, with a picking the action: 0 deletes, 1 sets
            // power=1, 2 pins for a number of days and 3 unpins. Any other a runs no command, but
            // the connection is still opened and the browser is still redirected.
            if (Action == "mess") {//信息批量操作
                string Action_id;
                Action_id = tools.requestForm("id");
                // The id list is checked the same way as in the keywords branch, because it too is
                // joined straight into the IN lists below.
                if (Action_id == "" || !isIdList(Action_id)) {
                    tools.jsAdminReplace("请选择要操作的信息！", Request.ServerVariables["HTTP_REFERER"].ToString());
                } else {
                    string Action_n;
                    Action_n = tools.requestForm("a");
                    string keys;
                    // One connection serves all four actions and is closed once after whichever of
                    // them ran.
                    SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    Conn.Open();
                    if (Action_n == "0") {//删除供求信息
                        // Reviews whose mid is in the same list are deleted right after the
                        // messages. The two deletes run one after the other, with no transaction.
                        new SqlCommand("delete zenravel_mess where id in (" + Action_id + ")", Conn).ExecuteNonQuery();
                        new SqlCommand("delete zenravel_review where mid in (" + Action_id + ")", Conn).ExecuteNonQuery();
                    }
                    if (Action_n == "1") {//供求信息审核
                        // Setting power=1 is the approval step. It uses the same id list and
                        // leaves every other column as it was.
                        new SqlCommand("update zenravel_mess set power=1 where id in (" + Action_id + ")", Conn).ExecuteNonQuery();
                    }
                    if (Action_n == "2") {//供求信息置顶
                        // int.TryParse writes 0 into day when it fails, so the default of 7 is set
                        // again. Any parsed value, zero or negative included, is used as given.
                        // For example, day=3 pins until three days from now.
                        int day = 7;
                        if (!int.TryParse(tools.requestForm("day"), out day)) {
                            day = 7;
                        }
                        // The end time is DateTime.Now plus day, turned into text by the server's
                        // current culture and quoted into the SQL, so the database must read that
                        // text as a date. Rows pinned here are later picked up by delTopMess once
                        // topoverdate falls below the current date.
                        new SqlCommand("update zenravel_mess set topstate=1,topoverdate='" + DateTime.Now.AddDays(day) + "' where id in (" + Action_id + ")", Conn).ExecuteNonQuery();
                    }
                    if (Action_n == "3") {//供求信息取消置顶
                        // Works like delTopMess, but on the chosen ids whatever their topoverdate.
                        // Each row gets topstate=0 and tag-stripped content through its own
                        // connection, since Conn is held by the reader.
                        SqlCommand cmd = new SqlCommand("select * from zenravel_mess where id in (" + Action_id + ")", Conn);
                        SqlDataReader rs = cmd.ExecuteReader();
                        while (rs.Read()) {
                            keys = System.Text.RegularExpressions.Regex.Replace(rs["content"].ToString(), @"<[\s\S]*?>", "").ToString();
                            SqlConnection c = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                            c.Open();
                            // The id is taken from the row being read and the stripped text is
                            // bound as @content. Only the chosen rows are touched, because the
                            // reader returned nothing else.
                            cmd = new SqlCommand("update zenravel_mess set topstate=0,content=@content where id=" + rs["id"].ToString(), c);
                            cmd.Parameters.AddWithValue("@content", keys);
                            cmd.ExecuteNonQuery();
                            c.Close();
                            c.Dispose();
                        }
                        // The reader is closed before Conn, and both happen only in the unpin
                        // path, where the reader was opened.
                        rs.Close();
                        rs.Dispose();
                    }
                    Conn.Close();
                    Conn.Dispose();

                    //转向
                    Response.Redirect(Request.ServerVariables["HTTP_REFERER"].ToString());
                }
            }

            // For the listed reviews, a=0 sets power=1 and a=1 deletes them. Other values of a
            // change nothing but still redirect. A connection is opened only inside the action
            // that was chosen.
            if (Action == "delComments") {//评论批量操作
                string Action_id;
                Action_id = tools.requestForm("id");
                // Review ids go through the same isIdList check before being joined into the IN
                // list.
                if (Action_id == "" || !isIdList(Action_id)) {
                    tools.jsAdminReplace("请选择要操作的评论信息！", Request.ServerVariables["HTTP_REFERER"].ToString());
                } else {
                    SqlConnection Conn;
                    SqlCommand cmd;
                    string Action_n;
                    Action_n = tools.requestForm("a");
                    if (Action_n == "0") {//审核评论
                        Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                        cmd = new SqlCommand("update zenravel_review set power=1 where id in (" + Action_id + ")", Conn);
                        Conn.Open();
                        cmd.ExecuteNonQuery();
                        Conn.Close();
                        Conn.Dispose();
                    }
                    if (Action_n == "1") {//删除评论
                        Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                        cmd = new SqlCommand("delete zenravel_review where id in (" + Action_id + ")", Conn);
                        Conn.Open();
                        cmd.ExecuteNonQuery();
                        Conn.Close();
                        Conn.Dispose();
                    }

                    //转向
                    Response.Redirect(Request.ServerVariables["HTTP_REFERER"].ToString());
                }
            }

            // Renames one city row. The id and name are bound as parameters, so the name is stored
            // as tools.requestForm returned it.
            if (Action == "cityedit") {//地区修改
                string Id_n;
                string strName_n;

                Id_n = tools.requestForm("id");
                strName_n = tools.requestForm("name");

                //创建数据库链接对象
                SqlConnection Conn;
                SqlCommand cmd;
                //存储SQL语句
                Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                string Sql_W;
                Sql_W = "update zenravel_city set qth8name=@name where id =@id";
                cmd = new SqlCommand(Sql_W, Conn);
                cmd.Parameters.AddWithValue("@name", strName_n);
                // AddWithValue sends both values as strings, so @id is a string parameter that SQL
                // Server converts when comparing it with id.
                cmd.Parameters.AddWithValue("@id", Id_n);
                //打开数据连接
                Conn.Open();
                cmd.ExecuteNonQuery();
                //关闭链接
                Conn.Close();
                Conn.Dispose();
                // The referer goes through JavaScriptStringEncode, so quotes or backslashes in it
                // cannot end the script string. The script shows an alert and then replaces the
                // current history entry with the referring page.
                Response.Write("<script language=\"javascript\" type=\"text/javascript\">\nalert(\"修改成功！\")\nwindow.location.replace(\"" + HttpUtility.JavaScriptStringEncode(Request.ServerVariables["HTTP_REFERER"].ToString()) + "\")</script>");
            }

            // Deletes one city row and then every row whose qth8topid equals that id, which are
            // its direct children. Rows one level further down are matched by neither statement.
            // The id comes from the query string.
            if (Action == "citydel") {//地区删除
                string Id_n;
                Id_n = tools.requestQueryString("id");

                //创建数据库链接对象
                SqlConnection Conn;
                SqlCommand cmd;
                //存储SQL语句
                Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                string Sql_W;
                Sql_W = "delete zenravel_city where id =@id";
                cmd = new SqlCommand(Sql_W, Conn);
                cmd.Parameters.AddWithValue("@id", Id_n);
                //打开数据连接
                Conn.Open();
                // The row itself is deleted first and its children second. Both statements bind
                // the same id value to a fresh command.
                cmd.ExecuteNonQuery();
                //存储SQL语句
                Sql_W = "delete zenravel_city where qth8topid =@id";
                cmd = new SqlCommand(Sql_W, Conn);
                cmd.Parameters.AddWithValue("@id", Id_n);
                cmd.ExecuteNonQuery();
                //关闭链接
                Conn.Close();
                Conn.Dispose();
                // Unlike the edit branch, this one always returns to city.aspx, not to the
                // referer.
                Response.Write("<script language=\"javascript\" type=\"text/javascript\">\nalert(\"删除成功！\")\nwindow.location.replace(\"city.aspx\")</script>");
            }

            // Moves a city one step up by swapping qth8order with a sibling. First it reads the
            // row's id, order and parent. Then, among rows with the same qth8TopId, it finds the
            // one with the smallest qth8order that is still greater than its own.
            if (Action == "cityup") {//地区向上排序
                string Id_n;
                Id_n = tools.requestQueryString("id");

                //变量：地区排序
                string Cid, Cor, Cid2, Cor2, Ctop;
                Cid = "";
                Cor = "";
                Cid2 = "";
                Cor2 = "";
                Ctop = "";

                //创建数据库链接对象
                SqlConnection Conn;
                SqlCommand cmd;
                SqlDataReader rs;

                //存储SQL语句
                Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                // Selecting the top 1 row by id gives at most one row. If none matches, Cid, Cor
                // and Ctop stay empty.
                cmd = new SqlCommand("select top 1 * from zenravel_city where id=@id", Conn);
                cmd.Parameters.AddWithValue("@id", Id_n);
                //打开数据连接
                Conn.Open();
                rs = cmd.ExecuteReader();
                if (rs.Read()) {
                    Cid = rs["id"].ToString();
                    // The order and the parent id are kept as text, because they are joined into
                    // the next query and into the updates. ToString on a DBNull column gives an
                    // empty string.
                    Cor = rs["qth8Order"].ToString();
                    Ctop = rs["qth8TopId"].ToString();
                }
                rs.Close();
                // Cor and Ctop go into the SQL as text. For example, a row at order 5 with
                // siblings at 3, 7 and 9 picks the sibling at 7, the nearest larger value.
                cmd = new SqlCommand("select top 1 * from zenravel_city where qth8order>" + Cor + " and qth8Topid=" + Ctop + " order by qth8order", Conn);//查找上一条同级地区
                rs = cmd.ExecuteReader();
                if (rs.Read()) {
                    Cid2 = rs["id"].ToString();
                    Cor2 = rs["qth8Order"].ToString();
                }
                rs.Close();
                // The swap runs only if both rows were read. When the row already has the largest
                // order among its siblings, the second query returns nothing, Cid2 stays empty and
                // nothing changes. Otherwise the orders are exchanged, so in the example the row
                // gets 7 and the sibling gets 5.
                if (Cid != "" && Cor != "" && Cid2 != "" && Cor2 != "" & Ctop != "") {
                    // The two updates are separate statements on one connection with no
                    // transaction between them.
                    cmd = new SqlCommand("update zenravel_city set qth8order=" + Cor2 + " where id=" + Cid, Conn);
                    cmd.ExecuteNonQuery();
                    cmd = new SqlCommand("update zenravel_city set qth8order=" + Cor + " where id=" + Cid2, Conn);
                    cmd.ExecuteNonQuery();
                }
                //关闭链接
                Conn.Close();
                Conn.Dispose();
                //转向
                Response.Write("<script language=\"javascript\" type=\"text/javascript\">\nwindow.location.replace(\"" + HttpUtility.JavaScriptStringEncode(Request.ServerVariables["HTTP_REFERER"].ToString()) + "\")</script>");
            }

            // Mirrors cityup: it takes the sibling with the largest qth8order still below the
            // row's own and swaps the two values. For example, a row at 5 among siblings at 3, 7
            // and 9 trades with the one at 3. At the lowest order nothing changes.
            if (Action == "citydown") {//地区向下排序
                string Id_n;
                Id_n = tools.requestQueryString("id");

                //变量：地区排序
                string Cid, Cor, Cid2, Cor2, Ctop;
                Cid = "";
                Cor = "";
                Cid2 = "";
                Cor2 = "";
                Ctop = "";

                //创建数据库链接对象
                SqlConnection Conn;
                SqlCommand cmd;
                SqlDataReader rs;

                //存储SQL语句
                Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                cmd = new SqlCommand("select top 1 * from zenravel_city where id=@id", Conn);
                cmd.Parameters.AddWithValue("@id", Id_n);
                //打开数据连接
                Conn.Open();
                rs = cmd.ExecuteReader();
                if (rs.Read()) {
                    Cid = rs["id"].ToString();
                    Cor = rs["qth8Order"].ToString();
                    Ctop = rs["qth8TopId"].ToString();
                }
                rs.Close();
                // Sorting by order descending and taking the top 1 row gives the nearest smaller
                // order under the same parent.
                cmd = new SqlCommand("select top 1 * from zenravel_city where qth8order<" + Cor + " and qth8Topid=" + Ctop + " order by qth8order desc", Conn);//查找下一条同级地区
                rs = cmd.ExecuteReader();
                if (rs.Read()) {
                    Cid2 = rs["id"].ToString();
                    Cor2 = rs["qth8Order"].ToString();
                }
                rs.Close();
                // Uses the same guard and two-step swap as cityup: nothing is written unless both
                // the row and its neighbour were found.
                if (Cid != "" && Cor != "" && Cid2 != "" && Cor2 != "" & Ctop != "") {
                    cmd = new SqlCommand("update zenravel_city set qth8order=" + Cor2 + " where id=" + Cid, Conn);
                    cmd.ExecuteNonQuery();
                    cmd = new SqlCommand("update zenravel_city set qth8order=" + Cor + " where id=" + Cid2, Conn);
                    cmd.ExecuteNonQuery();
                }
                //关闭链接
                Conn.Close();
                Conn.Dispose();
                //转向
                Response.Write("<script language=\"javascript\" type=\"text/javascript\">\nwindow.location.replace(\"" + HttpUtility.JavaScriptStringEncode(Request.ServerVariables["HTTP_REFERER"].ToString()) + "\")</script>");
            }


            // Adds a city row under the parent given as topid, then gives any row without an order
            // a starting value.
            if (Action == "cityadd") {//增加地区
                string TopId_n;
                string strName_n;

                TopId_n = tools.requestForm("topid");
                strName_n = tools.requestForm("name");

                //创建数据库链接对象
                SqlConnection Conn;
                SqlCommand cmd;
                //存储SQL语句
                Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                string Sql_W;
                Sql_W = "insert zenravel_city(qth8topid,qth8Name) values(@topid,@name)";
                cmd = new SqlCommand(Sql_W, Conn);
                cmd.Parameters.AddWithValue("@topid", TopId_n);
                cmd.Parameters.AddWithValue("@name", strName_n);
                //打开数据连接
                Conn.Open();
                cmd.ExecuteNonQuery();
                //维护地区排序numdefalt
                Sql_W = "update zenravel_city set qth8order=id where qth8Order is null or qth8Order=0";
                // Every row whose qth8Order is null or 0, normally just the row inserted above,
                // takes its own id as its order. For example, a new row with id 42 gets qth8order
                // 42, so distinct ids give distinct starting orders for the up and down swaps.
                cmd = new SqlCommand(Sql_W, Conn);
                cmd.ExecuteNonQuery();
                //关闭链接
                Conn.Close();
                Conn.Dispose();
                // After adding, the script always returns to city.aspx.
                Response.Write("<script language=\"javascript\" type=\"text/javascript\">\nalert(\"添加成功！\")\nwindow.location.replace(\"city.aspx\")</script>");

            }

            // Renames one row of the sort table, binding the name and the id as parameters in the
            // same way as cityedit.
            if (Action == "sortedit") {//分类修改
                string Id_n;
                string strName_n;

                Id_n = tools.requestForm("id");
                strName_n = tools.requestForm("name");

                //创建数据库链接对象
                SqlConnection Conn;
                SqlCommand cmd;
                //存储SQL语句
                Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                string Sql_W;
                Sql_W = "update zenravel_sort set sortname=@name where id =@id";
                cmd = new SqlCommand(Sql_W, Conn);
                cmd.Parameters.AddWithValue("@name", strName_n);
                cmd.Parameters.AddWithValue("@id", Id_n);
                //打开数据连接
                Conn.Open();
                cmd.ExecuteNonQuery();
                //关闭链接
                Conn.Close();
                Conn.Dispose();
                Response.Write("<script language=\"javascript\" type=\"text/javascript\">\nalert(\"修改成功！\")\nwindow.location.replace(\"" + HttpUtility.JavaScriptStringEncode(Request.ServerVariables["HTTP_REFERER"].ToString()) + "\")</script>");
            }

            // Deletes one sort row, then the rows whose sortid equals its id, which are its direct
            // children only.
            if (Action == "sortdel") {//分类删除
                string Id_n;
                Id_n = tools.requestQueryString("id");

                //创建数据库链接对象
                SqlConnection Conn;
                SqlCommand cmd;
                //存储SQL语句
                Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                string Sql_W;
                Sql_W = "delete zenravel_sort where id =@id";
                cmd = new SqlCommand(Sql_W, Conn);
                cmd.Parameters.AddWithValue("@id", Id_n);
                //打开数据连接
                Conn.Open();
                // The parent goes first, then its children through a second command that uses the
                // same id value.
                cmd.ExecuteNonQuery();
                //存储SQL语句
                Sql_W = "delete zenravel_sort where sortid =@id";
                cmd = new SqlCommand(Sql_W, Conn);
                cmd.Parameters.AddWithValue("@id", Id_n);
                cmd.ExecuteNonQuery();
                //关闭链接
                Conn.Close();
                Conn.Dispose();
                Response.Write("<script language=\"javascript\" type=\"text/javascript\">\nalert(\"删除成功！\")\nwindow.location.replace(\"sort.aspx\")</script>");
            }

            // Performs the same swap as cityup on the sort table, with sortId as the parent column
            // and sortOrder as the order. updateSort lists rows by sortorder descending, so taking
            // the next larger order moves the row one place earlier in that list.
            if (Action == "sortup") {//分类向上排序
                string Id_n;
                Id_n = tools.requestQueryString("id");

                //变量：栏目排序
                string Cid, Cor, Cid2, Cor2, Ctop;
                Cid = "";
                Cor = "";
                Cid2 = "";
                Cor2 = "";
                Ctop = "";

                //创建数据库链接对象
                SqlConnection Conn;
                SqlCommand cmd;
                SqlDataReader rs;

                //存储SQL语句
                Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                // If the id matches no row, Cid, Cor and Ctop stay empty.
                cmd = new SqlCommand("select top 1 * from zenravel_sort where id=@id", Conn);
                cmd.Parameters.AddWithValue("@id", Id_n);
                //打开数据连接
                Conn.Open();
                rs = cmd.ExecuteReader();
                if (rs.Read()) {
                    Cid = rs["id"].ToString();
                    Cor = rs["sortOrder"].ToString();
                    Ctop = rs["sortId"].ToString();
                }
                rs.Close();
                // Picks the sibling with the smallest sortorder greater than the row's own. For
                // example, a row at 10 among siblings at 8, 12 and 15 picks the one at 12.
                cmd = new SqlCommand("select top 1 * from zenravel_sort where sortorder>" + Cor + " and sortid=" + Ctop + " order by sortorder", Conn);//查找上一条同级栏目
                rs = cmd.ExecuteReader();
                if (rs.Read()) {
                    Cid2 = rs["id"].ToString();
                    Cor2 = rs["sortOrder"].ToString();
                }
                rs.Close();
                // The swap needs both rows. In the example the row takes 12 and the sibling takes
                // 10, and the two updates run without a transaction.
                if (Cid != "" && Cor != "" && Cid2 != "" && Cor2 != "" & Ctop != "") {
                    cmd = new SqlCommand("update zenravel_sort set sortorder=" + Cor2 + " where id=" + Cid, Conn);
                    cmd.ExecuteNonQuery();
                    cmd = new SqlCommand("update zenravel_sort set sortorder=" + Cor + " where id=" + Cid2, Conn);
                    cmd.ExecuteNonQuery();
                }
                //关闭链接
                Conn.Close();
                Conn.Dispose();
                //转向
                Response.Write("<script language=\"javascript\" type=\"text/javascript\">\nwindow.location.replace(\"" + HttpUtility.JavaScriptStringEncode(Request.ServerVariables["HTTP_REFERER"].ToString()) + "\")</script>");
            }

            // Mirrors sortup: it swaps with the sibling that has the largest smaller sortorder,
            // which moves the row one place later in updateSort's descending list.
            if (Action == "sortdown") {//分类向下排序
                string Id_n;
                Id_n = tools.requestQueryString("id");

                //变量：栏目排序
                string Cid, Cor, Cid2, Cor2, Ctop;
                Cid = "";
                Cor = "";
                Cid2 = "";
                Cor2 = "";
                Ctop = "";

                //创建数据库链接对象
                SqlConnection Conn;
                SqlCommand cmd;
                SqlDataReader rs;

                //存储SQL语句
                Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                cmd = new SqlCommand("select top 1 * from zenravel_sort where id=@id", Conn);
                cmd.Parameters.AddWithValue("@id", Id_n);
                //打开数据连接
                Conn.Open();
                rs = cmd.ExecuteReader();
                if (rs.Read()) {
                    Cid = rs["id"].ToString();
                    Cor = rs["sortOrder"].ToString();
                    Ctop = rs["sortId"].ToString();
                }
                rs.Close();
                // The top 1 row in descending order is the nearest smaller sortorder under the
                // same sortid.
                cmd = new SqlCommand("select top 1 * from zenravel_sort where sortorder<" + Cor + " and sortid=" + Ctop + " order by sortorder desc", Conn);//查找下一条同级栏目
                rs = cmd.ExecuteReader();
                if (rs.Read()) {
                    Cid2 = rs["id"].ToString();
                    Cor2 = rs["sortOrder"].ToString();
                }
                rs.Close();
                // When the row already has the smallest order among its siblings, no neighbour is
                // found and nothing is updated.
                if (Cid != "" && Cor != "" && Cid2 != "" && Cor2 != "" & Ctop != "") {
                    cmd = new SqlCommand("update zenravel_sort set sortorder=" + Cor2 + " where id=" + Cid, Conn);
                    cmd.ExecuteNonQuery();
                    cmd = new SqlCommand("update zenravel_sort set sortorder=" + Cor + " where id=" + Cid2, Conn);
                    cmd.ExecuteNonQuery();
                }
                //关闭链接
                Conn.Close();
                Conn.Dispose();
                //转向
                Response.Write("<script language=\"javascript\" type=\"text/javascript\">\nwindow.location.replace(\"" + HttpUtility.JavaScriptStringEncode(Request.ServerVariables["HTTP_REFERER"].ToString()) + "\")</script>");
            }


            // Adds a sort row under the parent given as topid, bound as a parameter together with
            // the name.
            if (Action == "sortadd") {//增加分类
                string TopId_n;
                string strName_n;

                TopId_n = tools.requestForm("topid");
                strName_n = tools.requestForm("name");

                //创建数据库链接对象
                SqlConnection Conn;
                SqlCommand cmd;
                //存储SQL语句
                Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                string Sql_W;
                Sql_W = "insert zenravel_sort(sortid,sortName) values(@topid,@name)";
                cmd = new SqlCommand(Sql_W, Conn);
                cmd.Parameters.AddWithValue("@topid", TopId_n);
                cmd.Parameters.AddWithValue("@name", strName_n);
                //打开数据连接
                Conn.Open();
                cmd.ExecuteNonQuery();
                //维护栏目排序numdefalt
                Sql_W = "update zenravel_sort set sortorder=id where sortOrder is null or sortOrder=0";
                // Rows with a null or zero sortOrder take their id as order, matching cityadd, so
                // a new row starts with a value the up and down swaps can compare.
                cmd = new SqlCommand(Sql_W, Conn);
                cmd.ExecuteNonQuery();
                //关闭链接
                Conn.Close();
                Conn.Dispose();
                Response.Write("<script language=\"javascript\" type=\"text/javascript\">\nalert(\"添加成功！\")\nwindow.location.replace(\"sort.aspx\")</script>");
            }


            // Renames one bizsort row, binding the name and the id as parameters.
            if (Action == "bizsortedit") {//商铺分类修改
                string Id_n;
                string strName_n;

                Id_n = tools.requestForm("id");
                strName_n = tools.requestForm("name");

                //创建数据库链接对象
                SqlConnection Conn;
                SqlCommand cmd;
                //存储SQL语句
                Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                string Sql_W;
                Sql_W = "update zenravel_bizsort set sortname=@name where id =@id";
                cmd = new SqlCommand(Sql_W, Conn);
                cmd.Parameters.AddWithValue("@name", strName_n);
                cmd.Parameters.AddWithValue("@id", Id_n);
                //打开数据连接
                Conn.Open();
                cmd.ExecuteNonQuery();
                //关闭链接
                Conn.Close();
                Conn.Dispose();
                Response.Write("<script language=\"javascript\" type=\"text/javascript\">\nalert(\"修改成功！\")\nwindow.location.replace(\"" + HttpUtility.JavaScriptStringEncode(Request.ServerVariables["HTTP_REFERER"].ToString()) + "\")</script>");
            }

            // Deletes one bizsort row and then its direct children, the rows whose sortid equals
            // its id.
            if (Action == "bizsortdel") {//分类删除
                string Id_n;
                Id_n = tools.requestQueryString("id");

                //创建数据库链接对象
                SqlConnection Conn;
                SqlCommand cmd;
                //存储SQL语句
                Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                string Sql_W;
                Sql_W = "delete zenravel_bizsort where id =@id";
                cmd = new SqlCommand(Sql_W, Conn);
                cmd.Parameters.AddWithValue("@id", Id_n);
                //打开数据连接
                Conn.Open();
                cmd.ExecuteNonQuery();
                //存储SQL语句
                Sql_W = "delete zenravel_bizsort where sortid =@id";
                cmd = new SqlCommand(Sql_W, Conn);
                cmd.Parameters.AddWithValue("@id", Id_n);
                cmd.ExecuteNonQuery();
                //关闭链接
                Conn.Close();
                Conn.Dispose();
                Response.Write("<script language=\"javascript\" type=\"text/javascript\">\nalert(\"删除成功！\")\nwindow.location.replace(\"bizsort.aspx\")</script>");
            }

            // Performs the sortup swap on the bizsort table: it finds the sibling with the nearest
            // larger sortorder under the same sortid and exchanges the two values.
            if (Action == "bizsortup") {//商铺分类向上排序
                string Id_n;
                Id_n = tools.requestQueryString("id");

                //变量：栏目排序
                string Cid, Cor, Cid2, Cor2, Ctop;
                Cid = "";
                Cor = "";
                Cid2 = "";
                Cor2 = "";
                Ctop = "";

                //创建数据库链接对象
                SqlConnection Conn;
                SqlCommand cmd;
                SqlDataReader rs;

                //存储SQL语句
                Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                cmd = new SqlCommand("select top 1 * from zenravel_bizsort where id=@id", Conn);
                cmd.Parameters.AddWithValue("@id", Id_n);
                //打开数据连接
                Conn.Open();
                rs = cmd.ExecuteReader();
                if (rs.Read()) {
                    Cid = rs["id"].ToString();
                    Cor = rs["sortOrder"].ToString();
                    Ctop = rs["sortId"].ToString();
                }
                rs.Close();
                // Cor and Ctop, read from the row above, are joined into the query text.
                cmd = new SqlCommand("select top 1 * from zenravel_bizsort where sortorder>" + Cor + " and sortid=" + Ctop + " order by sortorder", Conn);//查找上一条同级栏目
                rs = cmd.ExecuteReader();
                if (rs.Read()) {
                    Cid2 = rs["id"].ToString();
                    Cor2 = rs["sortOrder"].ToString();
                }
                rs.Close();
                // Nothing changes unless both rows were read; when the row is already at the
                // largest order, Cid2 stays empty.
                if (Cid != "" && Cor != "" && Cid2 != "" && Cor2 != "" & Ctop != "") {
                    cmd = new SqlCommand("update zenravel_bizsort set sortorder=" + Cor2 + " where id=" + Cid, Conn);
                    cmd.ExecuteNonQuery();
                    cmd = new SqlCommand("update zenravel_bizsort set sortorder=" + Cor + " where id=" + Cid2, Conn);
                    cmd.ExecuteNonQuery();
                }
                //关闭链接
                Conn.Close();
                Conn.Dispose();
                //转向
                Response.Write("<script language=\"javascript\" type=\"text/javascript\">\nwindow.location.replace(\"" + HttpUtility.JavaScriptStringEncode(Request.ServerVariables["HTTP_REFERER"].ToString()) + "\")</script>");
            }

            // Performs the sortdown swap on the bizsort table, using the nearest smaller sortorder
            // under the same parent.
            if (Action == "bizsortdown") {//分类向下排序
                string Id_n;
                Id_n = tools.requestQueryString("id");

                //变量：栏目排序
                string Cid, Cor, Cid2, Cor2, Ctop;
                Cid = "";
                Cor = "";
                Cid2 = "";
                Cor2 = "";
                Ctop = "";

                //创建数据库链接对象
                SqlConnection Conn;
                SqlCommand cmd;
                SqlDataReader rs;

                //存储SQL语句
                Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                cmd = new SqlCommand("select top 1 * from zenravel_bizsort where id=@id", Conn);
                cmd.Parameters.AddWithValue("@id", Id_n);
                //打开数据连接
                Conn.Open();
                rs = cmd.ExecuteReader();
                if (rs.Read()) {
                    Cid = rs["id"].ToString();
                    Cor = rs["sortOrder"].ToString();
                    Ctop = rs["sortId"].ToString();
                }
                rs.Close();
                cmd = new SqlCommand("select top 1 * from zenravel_bizsort where sortorder<" + Cor + " and sortid=" + Ctop + " order by sortorder desc", Conn);//查找下一条同级栏目
                rs = cmd.ExecuteReader();
                if (rs.Read()) {
                    Cid2 = rs["id"].ToString();
                    Cor2 = rs["sortOrder"].ToString();
                }
                rs.Close();
                // Uses the same guard and two updates as the other swaps, with no transaction
                // between them.
                if (Cid != "" && Cor != "" && Cid2 != "" && Cor2 != "" & Ctop != "") {
                    cmd = new SqlCommand("update zenravel_bizsort set sortorder=" + Cor2 + " where id=" + Cid, Conn);
                    cmd.ExecuteNonQuery();
                    cmd = new SqlCommand("update zenravel_bizsort set sortorder=" + Cor + " where id=" + Cid2, Conn);
                    cmd.ExecuteNonQuery();
                }
                //关闭链接
                Conn.Close();
                Conn.Dispose();
                //转向
                Response.Write("<script language=\"javascript\" type=\"text/javascript\">\nwindow.location.replace(\"" + HttpUtility.JavaScriptStringEncode(Request.ServerVariables["HTTP_REFERER"].ToString()) + "\")</script>");
            }


            // Adds a bizsort row under topid and then gives it a starting order.
            if (Action == "bizsortadd") {//增加分类
                string TopId_n;
                string strName_n;

                TopId_n = tools.requestForm("topid");
                strName_n = tools.requestForm("name");

                //创建数据库链接对象
                SqlConnection Conn;
                SqlCommand cmd;
                //存储SQL语句
                Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                string Sql_W;
                Sql_W = "insert zenravel_bizsort(sortid,sortName) values(@topid,@name)";
                cmd = new SqlCommand(Sql_W, Conn);
                cmd.Parameters.AddWithValue("@topid", TopId_n);
                cmd.Parameters.AddWithValue("@name", strName_n);
                //打开数据连接
                Conn.Open();
                cmd.ExecuteNonQuery();
                //维护栏目排序numdefalt
                Sql_W = "update zenravel_bizsort set sortorder=id where sortOrder is null or sortOrder=0";
                // Any bizsort row with a null or zero order takes its own id, so the new row gets
                // a distinct starting order.
                cmd = new SqlCommand(Sql_W, Conn);
                cmd.ExecuteNonQuery();
                //关闭链接
                Conn.Close();
                Conn.Dispose();
                Response.Write("<script language=\"javascript\" type=\"text/javascript\">\nalert(\"添加成功！\")\nwindow.location.replace(\"bizsort.aspx\")</script>");
            }


            // Appends one list item to the link-list HTML kept in the qth8Link column. Both fields
            // must be non-empty; otherwise nothing is written and the browser is still sent to
            // link.aspx.
            if (Action == "addLink") {//添加连接
                string linkName;
                string linkUrl;
                linkName = tools.requestForm("linkName", 0);
                linkUrl = tools.requestForm("linkUrl", 0);
                if (linkName != "" && linkUrl != "") {
                    string strHtml;
                    // Each item has the fixed shape <li><a href="URL"
                    // target="_blank">NAME</a></li>. linkUp, linkDown and delLink parse items back
                    // by this exact shape, so changing it here means changing their parsing as
                    // well.
                    strHtml = "<li><a href=\"" + linkUrl + "\" target=\"_blank\">" + linkName + "</a></li>";
                    SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    Conn.Open();
                    // Selecting the top 1 row reads the list from the first webconfig row only.
                    SqlCommand cmd = new SqlCommand("select top 1 qth8Link from zenravel_webconfig", Conn);
                    // ExecuteScalar returns an object. Joining it to a string uses its text, and a
                    // null or DBNull value adds nothing, so the first link starts a new list. The
                    // new item goes at the end.
                    strHtml = cmd.ExecuteScalar() + strHtml;
                    // The update has no WHERE clause, so the list is written to every webconfig
                    // row.
                    cmd = new SqlCommand("update zenravel_webconfig set qth8Link=@link", Conn);
                    cmd.Parameters.AddWithValue("@link", strHtml);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    Conn.Close();
                    Conn.Dispose();
                }
                Response.Redirect("link.aspx");
            }

            // Moves the link at the zero-based position id one place earlier. The stored HTML is
            // split into items, parsed into URL and name lists, two neighbours are swapped, and
            // the string is written back. An id that is not an integer leaves the stored list
            // untouched.
            if (Action == "linkUp") {//上移
                System.Collections.ArrayList linkUrl = new System.Collections.ArrayList();
                System.Collections.ArrayList linkName = new System.Collections.ArrayList();

                string Action_id;
                Action_id = tools.requestQueryString("id");
                int i = 0;
                if (int.TryParse(Action_id, out i)) {
                    SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    Conn.Open();
                    SqlCommand cmd = new SqlCommand("select top 1 qth8Link from zenravel_webconfig", Conn);
                    string strHtml;
                    strHtml = cmd.ExecuteScalar().ToString();
                    // Splitting on </li> leaves the text after the last </li> as a final piece,
                    // which the loop skips by stopping at Length-1. For example, two stored items
                    // give three pieces, the last one empty, and only pieces 0 and 1 are parsed.
                    string[] linkHtml = strHtml.Split(new string[] { "</li>" }, StringSplitOptions.None);
                    for (int j = 0; j < linkHtml.Length - 1; j++) {
                        string aUrl;
                        string aName;
                        // For a piece such as <li><a href="U" target="_blank">N, the lazy match
                        // takes the whole opening a tag. Removing its fixed prefix and suffix then
                        // leaves U.
                        aUrl = System.Text.RegularExpressions.Regex.Match(linkHtml[j].ToString(), @"<a href=[\s\S]*?>").ToString().Replace("<a href=\"", "").Replace(" target=\"_blank\"", "").Replace("\">", "");
                        // Removing the a tag, <li> and </a> from the same piece leaves N.
                        aName = System.Text.RegularExpressions.Regex.Replace(linkHtml[j].ToString(), @"<a href=[\s\S]*?>", "").ToString().Replace("<li>", "").Replace("</a>", "");
                        linkUrl.Add(aUrl);
                        linkName.Add(aName);
                    }
                    // A swap needs at least two items, and i must point to an item with one before
                    // it, so 0 < i < Count. For example, with three items and id=2, items 1 and 2
                    // trade places.
                    if (linkUrl.Count >= 2) {
                        if (i > 0 && i < linkUrl.Count) {
                            string st;
                            st = "";
                            st = linkUrl[i].ToString();
                            linkUrl[i] = linkUrl[i - 1].ToString();
                            linkUrl[i - 1] = st;

                            st = linkName[i].ToString();
                            linkName[i] = linkName[i - 1].ToString();
                            linkName[i - 1] = st;
                        }
                    }

                    // The list is rebuilt from the two arrays even when no swap happened, so each
                    // call rewrites the stored string in the item shape used by addLink.
                    strHtml = "";
                    for (int j = 0; j < linkUrl.Count; j++) {
                        strHtml = strHtml + "<li><a href=\"" + linkUrl[j] + "\" target=\"_blank\">" + linkName[j] + "</a></li>";
                    }
                    cmd = new SqlCommand("update zenravel_webconfig set qth8Link=@link", Conn);
                    cmd.Parameters.AddWithValue("@link", strHtml);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    Conn.Close();
                    Conn.Dispose();
                }
                Response.Redirect("link.aspx");
            }

            // Works like linkUp, except that the item at position id swaps with the one after it.
            if (Action == "linkDown") {//下移
                System.Collections.ArrayList linkUrl = new System.Collections.ArrayList();
                System.Collections.ArrayList linkName = new System.Collections.ArrayList();

                string Action_id;
                Action_id = tools.requestQueryString("id");
                int i = 0;
                if (int.TryParse(Action_id, out i)) {
                    SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    Conn.Open();
                    SqlCommand cmd = new SqlCommand("select top 1 qth8Link from zenravel_webconfig", Conn);
                    string strHtml;
                    strHtml = cmd.ExecuteScalar().ToString();
                    string[] linkHtml = strHtml.Split(new string[] { "</li>" }, StringSplitOptions.None);
                    for (int j = 0; j < linkHtml.Length - 1; j++) {
                        string aUrl;
                        string aName;
                        aUrl = System.Text.RegularExpressions.Regex.Match(linkHtml[j].ToString(), @"<a href=[\s\S]*?>").ToString().Replace("<a href=\"", "").Replace(" target=\"_blank\"", "").Replace("\">", "");
                        aName = System.Text.RegularExpressions.Regex.Replace(linkHtml[j].ToString(), @"<a href=[\s\S]*?>", "").ToString().Replace("<li>", "").Replace("</a>", "");
                        linkUrl.Add(aUrl);
                        linkName.Add(aName);
                    }
                    if (linkUrl.Count >= 2) {
                        // Only the upper bound is checked: i must be below Count-1 so that item
                        // i+1 exists. For example, with three items and id=0, items 0 and 1 swap.
                        if (i < linkUrl.Count - 1) {
                            string st;
                            st = "";
                            st = linkUrl[i].ToString();
                            linkUrl[i] = linkUrl[i + 1].ToString();
                            linkUrl[i + 1] = st;

                            st = linkName[i].ToString();
                            linkName[i] = linkName[i + 1].ToString();
                            linkName[i + 1] = st;
                        }
                    }

                    // The string is rebuilt in the same item shape whether or not a swap happened.
                    strHtml = "";
                    for (int j = 0; j < linkUrl.Count; j++) {
                        strHtml = strHtml + "<li><a href=\"" + linkUrl[j] + "\" target=\"_blank\">" + linkName[j] + "</a></li>";
                    }
                    cmd = new SqlCommand("update zenravel_webconfig set qth8Link=@link", Conn);
                    cmd.Parameters.AddWithValue("@link", strHtml);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    Conn.Close();
                    Conn.Dispose();
                }
                Response.Redirect("link.aspx");
            }

            // Rebuilds the list without the item at the zero-based position id. An id that matches
            // no item drops nothing, but the string is still rewritten.
            if (Action == "delLink") {//删除连接
                System.Collections.ArrayList linkUrl = new System.Collections.ArrayList();
                System.Collections.ArrayList linkName = new System.Collections.ArrayList();

                string Action_id;
                Action_id = tools.requestQueryString("id");
                int i = 0;
                if (int.TryParse(Action_id, out i)) {
                    SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    Conn.Open();
                    SqlCommand cmd = new SqlCommand("select top 1 qth8Link from zenravel_webconfig", Conn);
                    string strHtml;
                    strHtml = cmd.ExecuteScalar().ToString();
                    string[] linkHtml = strHtml.Split(new string[] { "</li>" }, StringSplitOptions.None);
                    for (int j = 0; j < linkHtml.Length - 1; j++) {
                        string aUrl;
                        string aName;
                        // Only the item at position i is skipped. The rest keep their order, so
                        // later items move up one position.
                        if (j != i) {
                            aUrl = System.Text.RegularExpressions.Regex.Match(linkHtml[j].ToString(), @"<a href=[\s\S]*?>").ToString().Replace("<a href=\"", "").Replace(" target=\"_blank\"", "").Replace("\">", "");
                            aName = System.Text.RegularExpressions.Regex.Replace(linkHtml[j].ToString(), @"<a href=[\s\S]*?>", "").ToString().Replace("<li>", "").Replace("</a>", "");
                            linkUrl.Add(aUrl);
                            linkName.Add(aName);
                        }
                    }
                    strHtml = "";
                    for (int j = 0; j < linkUrl.Count; j++) {
                        strHtml = strHtml + "<li><a href=\"" + linkUrl[j] + "\" target=\"_blank\">" + linkName[j] + "</a></li>";
                    }
                    cmd = new SqlCommand("update zenravel_webconfig set qth8Link=@link", Conn);
                    cmd.Parameters.AddWithValue("@link", strHtml);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    Conn.Close();
                    Conn.Dispose();
                }
                Response.Redirect("link.aspx");
            }



            // Works like addLink, but on the qth8Link1 column, and returns to link1.aspx. The
            // three branches after it mirror linkUp, linkDown and delLink on that column.
            if (Action == "addLink1") {//添加连接
                string linkName;
                string linkUrl;
                linkName = tools.requestForm("linkName", 0);
                linkUrl = tools.requestForm("linkUrl", 0);
                if (linkName != "" && linkUrl != "") {
                    string strHtml;
                    strHtml = "<li><a href=\"" + linkUrl + "\" target=\"_blank\">" + linkName + "</a></li>";
                    SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    Conn.Open();
                    SqlCommand cmd = new SqlCommand("select top 1 qth8Link1 from zenravel_webconfig", Conn);
                    // As in addLink, an empty or missing stored value becomes an empty start, and
                    // the new item is added at the end.
                    strHtml = cmd.ExecuteScalar() + strHtml;
                    cmd = new SqlCommand("update zenravel_webconfig set qth8Link1=@link", Conn);
                    cmd.Parameters.AddWithValue("@link", strHtml);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    Conn.Close();
                    Conn.Dispose();
                }
                Response.Redirect("link1.aspx");
            }

            // Swaps the item at position id with the one before it in qth8Link1. The bounds are 0
            // < i < Count, and at least two items are needed.
            if (Action == "link1Up") {//上移
                System.Collections.ArrayList linkUrl = new System.Collections.ArrayList();
                System.Collections.ArrayList linkName = new System.Collections.ArrayList();

                string Action_id;
                Action_id = tools.requestQueryString("id");
                int i = 0;
                if (int.TryParse(Action_id, out i)) {
                    SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    Conn.Open();
                    SqlCommand cmd = new SqlCommand("select top 1 qth8Link1 from zenravel_webconfig", Conn);
                    string strHtml;
                    strHtml = cmd.ExecuteScalar().ToString();
                    string[] linkHtml = strHtml.Split(new string[] { "</li>" }, StringSplitOptions.None);
                    for (int j = 0; j < linkHtml.Length - 1; j++) {
                        string aUrl;
                        string aName;
                        aUrl = System.Text.RegularExpressions.Regex.Match(linkHtml[j].ToString(), @"<a href=[\s\S]*?>").ToString().Replace("<a href=\"", "").Replace(" target=\"_blank\"", "").Replace("\">", "");
                        aName = System.Text.RegularExpressions.Regex.Replace(linkHtml[j].ToString(), @"<a href=[\s\S]*?>", "").ToString().Replace("<li>", "").Replace("</a>", "");
                        linkUrl.Add(aUrl);
                        linkName.Add(aName);
                    }
                    if (linkUrl.Count >= 2) {
                        if (i > 0 && i < linkUrl.Count) {
                            string st;
                            st = "";
                            st = linkUrl[i].ToString();
                            linkUrl[i] = linkUrl[i - 1].ToString();
                            linkUrl[i - 1] = st;

                            st = linkName[i].ToString();
                            linkName[i] = linkName[i - 1].ToString();
                            linkName[i - 1] = st;
                        }
                    }

                    strHtml = "";
                    for (int j = 0; j < linkUrl.Count; j++) {
                        strHtml = strHtml + "<li><a href=\"" + linkUrl[j] + "\" target=\"_blank\">" + linkName[j] + "</a></li>";
                    }
                    cmd = new SqlCommand("update zenravel_webconfig set qth8Link1=@link", Conn);
                    cmd.Parameters.AddWithValue("@link", strHtml);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    Conn.Close();
                    Conn.Dispose();
                }
                Response.Redirect("link1.aspx");
            }

            // Swaps the item at position id with the one after it in qth8Link1, provided i is
            // below Count-1.
            if (Action == "link1Down") {//下移
                System.Collections.ArrayList linkUrl = new System.Collections.ArrayList();
                System.Collections.ArrayList linkName = new System.Collections.ArrayList();

                string Action_id;
                Action_id = tools.requestQueryString("id");
                int i = 0;
                if (int.TryParse(Action_id, out i)) {
                    SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    Conn.Open();
                    SqlCommand cmd = new SqlCommand("select top 1 qth8Link1 from zenravel_webconfig", Conn);
                    string strHtml;
                    strHtml = cmd.ExecuteScalar().ToString();
                    string[] linkHtml = strHtml.Split(new string[] { "</li>" }, StringSplitOptions.None);
                    for (int j = 0; j < linkHtml.Length - 1; j++) {
                        string aUrl;
                        string aName;
                        aUrl = System.Text.RegularExpressions.Regex.Match(linkHtml[j].ToString(), @"<a href=[\s\S]*?>").ToString().Replace("<a href=\"", "").Replace(" target=\"_blank\"", "").Replace("\">", "");
                        aName = System.Text.RegularExpressions.Regex.Replace(linkHtml[j].ToString(), @"<a href=[\s\S]*?>", "").ToString().Replace("<li>", "").Replace("</a>", "");
                        linkUrl.Add(aUrl);
                        linkName.Add(aName);
                    }
                    if (linkUrl.Count >= 2) {
                        if (i < linkUrl.Count - 1) {
                            string st;
                            st = "";
                            st = linkUrl[i].ToString();
                            linkUrl[i] = linkUrl[i + 1].ToString();
                            linkUrl[i + 1] = st;

                            st = linkName[i].ToString();
                            linkName[i] = linkName[i + 1].ToString();
                            linkName[i + 1] = st;
                        }
                    }

                    strHtml = "";
                    for (int j = 0; j < linkUrl.Count; j++) {
                        strHtml = strHtml + "<li><a href=\"" + linkUrl[j] + "\" target=\"_blank\">" + linkName[j] + "</a></li>";
                    }
                    cmd = new SqlCommand("update zenravel_webconfig set qth8Link1=@link", Conn);
                    cmd.Parameters.AddWithValue("@link", strHtml);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    Conn.Close();
                    Conn.Dispose();
                }
                Response.Redirect("link1.aspx");
            }

            // Rewrites qth8Link1 without the item at position id. Any other id leaves the items as
            // they were but still rewrites the string.
            if (Action == "delLink1") {//删除连接
                System.Collections.ArrayList linkUrl = new System.Collections.ArrayList();
                System.Collections.ArrayList linkName = new System.Collections.ArrayList();

                string Action_id;
                Action_id = tools.requestQueryString("id");
                int i = 0;
                if (int.TryParse(Action_id, out i)) {
                    SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    Conn.Open();
                    SqlCommand cmd = new SqlCommand("select top 1 qth8Link1 from zenravel_webconfig", Conn);
                    string strHtml;
                    strHtml = cmd.ExecuteScalar().ToString();
                    string[] linkHtml = strHtml.Split(new string[] { "</li>" }, StringSplitOptions.None);
                    for (int j = 0; j < linkHtml.Length - 1; j++) {
                        string aUrl;
                        string aName;
                        if (j != i) {
                            aUrl = System.Text.RegularExpressions.Regex.Match(linkHtml[j].ToString(), @"<a href=[\s\S]*?>").ToString().Replace("<a href=\"", "").Replace(" target=\"_blank\"", "").Replace("\">", "");
                            aName = System.Text.RegularExpressions.Regex.Replace(linkHtml[j].ToString(), @"<a href=[\s\S]*?>", "").ToString().Replace("<li>", "").Replace("</a>", "");
                            linkUrl.Add(aUrl);
                            linkName.Add(aName);
                        }
                    }
                    strHtml = "";
                    for (int j = 0; j < linkUrl.Count; j++) {
                        strHtml = strHtml + "<li><a href=\"" + linkUrl[j] + "\" target=\"_blank\">" + linkName[j] + "</a></li>";
                    }
                    cmd = new SqlCommand("update zenravel_webconfig set qth8Link1=@link", Conn);
                    cmd.Parameters.AddWithValue("@link", strHtml);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    Conn.Close();
                    Conn.Dispose();
                }
                Response.Redirect("link1.aspx");
            }


            //生成静态文件*************************************************
            if (Action == "updateSort") {//更新分类js
                // Builds an HTML fragment of the sort tree. For each top-level row (sortid=0) it
                // writes a heading linked to /s{id}_a0_m0_p1.html, then a list of that row's
                // children, each with the count of messages whose sort1 equals the child id. Rows
                // at both levels appear by sortorder descending, then id descending.
                string st = "";
                webinfo web = new webinfo();
                // The value of web.city is placed in front of each top-level name inside its
                // heading link.
                string c1 = web.city;
                SqlConnection Conn;
                SqlCommand cmd;
                SqlDataReader rs;
                SqlConnection c2;
                SqlCommand cmd2;
                SqlDataReader rs2;
                SqlCommand cmd3;

                Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                Conn.Open();
                cmd = new SqlCommand("select * from zenravel_sort where sortid=0 order by sortorder desc,id desc", Conn);
                rs = cmd.ExecuteReader();
                while (rs.Read()) {
                    // For example, a top row with id 4 and name N gives <h2 class="ist"><a
                    // href="/s4_a0_m0_p1.html">, then the city text and N, then </a></h2> and an
                    // opening <ul>.
                    st = st + "<h2 class=\"ist\"><a href=\"/s" + rs["id"].ToString() + "_a0_m0_p1.html\">" + c1 + rs["sortname"].ToString() + "</a></h2>\n<ul>";
                    //内循环
                    c2 = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    // A second connection serves the child query because Conn is held by the outer
                    // reader. The per-child connection c4 below is needed in turn because c2 is
                    // held by rs2.
                    cmd2 = new SqlCommand("select * from zenravel_sort where sortid=" + rs["id"].ToString() + " order by sortorder desc,id desc", c2);
                    c2.Open();
                    rs2 = cmd2.ExecuteReader();
                    while (rs2.Read()) {
                        SqlConnection c4 = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                        c4.Open();
                        // Counts are read one child at a time, so a top row with k children costs
                        // k extra connections and queries.
                        cmd3 = new SqlCommand("select count(*) from zenravel_mess where sort1=" + rs2["id"].ToString(), c4);
                        string num = cmd3.ExecuteScalar().ToString();
                        c4.Close();
                        c4.Dispose();
                        st = st + "<li><a href=\"/s" + rs2["id"].ToString() + "_a0_m0_p1.html\">" + rs2["sortname"].ToString() + "</a>(" + num + ")</li>\n";
                    }
                    // Each top row's list is closed even when it has no children, giving an empty
                    // ul followed by the clear div.
                    st = st + "</ul><div class=\"clear\"></div>";
                    rs2.Close();
                    c2.Close();
                    c2.Dispose();
                }
                rs.Close();
                Conn.Close();
                Conn.Dispose();
                // The fragment replaces /template/messSortList.html under the site root (append is
                // false) and is encoded as GB2312.
                System.IO.StreamWriter Myfile = new System.IO.StreamWriter(Server.MapPath("/template/messSortList.html"), false, System.Text.Encoding.GetEncoding("GB2312"));
                Myfile.Write(st);
                Myfile.Close();
                Response.Write("更新完成");
            }

            // Builds a hot-search line from the five keywords with zenravel_u=1 and the highest
            // zenravel_num, then places it in the hotkeysword div of /template/top.html.
            if (Action == "updateHotKeys") {//更新热门关键词
                string hotkeys = "热门搜索：";
                SqlConnection Conn;
                SqlCommand cmd;
                SqlDataReader rs;
                Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connstr"].ToString());
                cmd = new SqlCommand("select top 5 * from zenravel_keysword where zenravel_u=1 order by zenravel_num desc", Conn);
                Conn.Open();
                rs = cmd.ExecuteReader();
                while (rs.Read()) {
                    // The keyword is URL-encoded for the w parameter of the search link but
                    // written as-is for the link text. The items are separated by &nbsp;.
                    hotkeys = hotkeys + "<a href=\"/search/index.aspx?w=" + Server.UrlEncode(rs["zenravel_keysword"].ToString()) + "\">" + rs["zenravel_keysword"].ToString() + "</a>&nbsp;";
                }
                rs.Close();
                Conn.Close();
                Conn.Dispose();

                // The lazy pattern replaces each hotkeysword div, from its opening tag to the
                // first </div> after it, with the new content. If the text from tools.getTemplate
                // has no such div, it comes back unchanged and is written back as it was.
                hotkeys = System.Text.RegularExpressions.Regex.Replace(tools.getTemplate("/template/top.html"), @"<div class=""hotkeysword"">[\s\S]*?</div>", "<div class=\"hotkeysword\">" + hotkeys + "</div>");
                // The result overwrites top.html in GB2312, the same encoding updateSort uses.
                System.IO.StreamWriter Myfile = new System.IO.StreamWriter(Server.MapPath("/template/top.html"), false, System.Text.Encoding.GetEncoding("GB2312"));
                Myfile.Write(hotkeys);
                Myfile.Close();
                Response.Write("更新完成");
            }


            //退出
            if (Action == "quit") {
                // Logs out by blanking the three values of the xtAdmin cookie and setting its
                // expiry a day in the past, which tells the browser to drop it. The script then
                // shows an alert and goes to index.aspx.
                Response.Cookies["xtAdmin"]["state"] = "";
                Response.Cookies["xtAdmin"]["userName"] = "";
                Response.Cookies["xtAdmin"]["code"] = "";
                Response.Cookies["xtAdmin"].Expires = System.DateTime.Now.AddDays(-1);
                Response.Write("<script type=\"text/javascript\" language=\"javascript\">\nalert(\"退出成功\")\nwindow.location.replace(\"index.aspx\")\n</script>");
            }
        }
    }

    //检查是否为逗号分隔的数字编号列表
    private static bool isIdList(string ids) {
        // Accepts one or more runs of digits separated by commas, with spaces allowed around each
        // comma and at both ends; null and the empty string are rejected. For example, "12, 7 ,3"
        // passes, while "12,", "-1" and "1;2" fail. Only text that passes is joined into the IN
        // lists of the batch branches.
        return ids != null && System.Text.RegularExpressions.Regex.IsMatch(ids, @"^\s*\d+(\s*,\s*\d+)*\s*$");
    }

}
