/*
 * Runs admin actions for one page: Page_Load checks admin.valiAdmin, then dispatches on the
 * query-string value s to a block that edits or removes reviews, messages, businesses and
 * products, marks and removes unreferenced image files, or regenerates the category HTML
 * templates. Each block opens its own SqlConnection from the connStr connection string and binds
 * user values as parameters through addParam or addIdParams. Most blocks end by redirecting to the
 * referring page or to the jump cookie. The valiPic and delPic blocks share state through file
 * write times, so valiPic must run on a directory before delPic.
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
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Web.SessionState;

public partial class vallatro_action : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Binds value under name. A null value is sent as an empty string, so columns are never set to
    /// NULL through this helper. AddWithValue infers the SQL type from the runtime type, which for
    /// these string inputs is nvarchar.
    /// </summary>
    private static void addParam(SqlCommand cmd, string name, object value)
    {
        cmd.Parameters.AddWithValue(name, value ?? "");
    }

    private static string addIdParams(SqlCommand cmd, string ids)
    {
        string[] parts = ids.Split(',');
        string[] names = new string[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            names[i] = "@id" + i;
            addParam(cmd, names[i], parts[i].Trim());
        }
        return string.Join(",", names);
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Everything below runs only for a validated admin; otherwise the else branch sends the
        // browser to the login page.
        if (admin.valiAdmin())
        {
            // A request without s makes QueryString return null, so ToString throws here before
            // any branch runs.
            string style = Request.QueryString["s"].ToString();
            #region 删除评论信息
            if (style=="delReview")
            {
                string str,id;
                // a selects the mode. "1" deletes only this review. Any other value deletes every
                // review from the same IP dated after the start of this review's day.
                str = tools.requestQueryString("a");
                id = tools.requestQueryString("id");
                
                SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                SqlCommand myCommand = new SqlCommand("select * from zenravel_bizreview where id=@id", conn);
                addParam(myCommand, "@id", id);
                conn.Open();
                SqlDataReader dr = myCommand.ExecuteReader();
                // The matched row supplies the business id, sort, IP and date that both modes use.
                // Without MARS a connection can hold only one open reader, so the reader is closed
                // before the next command runs on conn.
                dr.Read();
                string reviewBizId = dr["reviewBizId"].ToString();
                string IP = dr["reviewIp"].ToString();
                string reviewSort = dr["reviewSort"].ToString();
                DateTime date = Convert.ToDateTime(dr["reviewDate"].ToString());
                dr.Close();
                Response.Write(date.ToShortDateString());
                if (str=="1")
                {
                    admin.delReview(id,reviewBizId,reviewSort);
                }
                else
                {
                    // ToShortDateString drops the time. For a review dated 5 March 14:20, the
                    // filter becomes reviewDate > 5 March 00:00 and catches that review, any
                    // others later that day, and all later ones from the same IP. The date travels
                    // as a culture-formatted string, so SQL Server must read that short-date
                    // format the same way the web culture writes it.
                    myCommand = new SqlCommand("select * from zenravel_bizreview where reviewIp=@ip and reviewDate>@date", conn);
                    addParam(myCommand, "@ip", IP);
                    addParam(myCommand, "@date", date.ToShortDateString());
                    dr = myCommand.ExecuteReader();
                    while (dr.Read())
                    {
                        reviewBizId = dr["reviewBizId"].ToString();
                        id = dr["id"].ToString();
                        reviewSort = dr["reviewSort"].ToString();

                        admin.delReview(id, reviewBizId, reviewSort);
                    }
                    dr.Close();
                }

                conn.Close();
                conn.Dispose();
                Response.Redirect(Request.ServerVariables["HTTP_REFERER"].ToString());
            }
            #endregion
            #region 删除单个评论信息
            if (style=="delBizComments")
            {
                string id,str;
                // id is a comma-separated list of review ids from the posted form.
                id = tools.requestForm("id");
                if (id == "")
                {
                    tools.jsAdminReplace("请选择要操作的评论信息！", Request.ServerVariables["HTTP_REFERER"].ToString());
                }
                else
                {
                    // a picks the action: "0" sets power=1 on the listed reviews and "1" deletes
                    // them. Any other value changes nothing but still redirects. delUser and
                    // delMess use the opposite mapping, where "0" deletes.
                    str = tools.requestForm("a");
                    //取消禁用
                    if (str == "0")
                    {
                        SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                        SqlCommand myCommand = new SqlCommand("", conn);
                        // The whole list goes into one statement. addIdParams must be called on
                        // this same command before execution so that the @id0.. names exist in its
                        // parameter collection.
                        myCommand.CommandText = "update zenravel_bizreview set power=1 where id in (" + addIdParams(myCommand, id) + ")";
                        conn.Open();
                        myCommand.ExecuteNonQuery();
                        conn.Close();
                        conn.Dispose();
                    }
                    if (str == "1")
                    {
                        SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                        SqlCommand myCommand = new SqlCommand("", conn);
                        myCommand.CommandText = "delete zenravel_bizreview where id in (" + addIdParams(myCommand, id) + ")";
                        conn.Open();
                        myCommand.ExecuteNonQuery();
                        conn.Close();
                        conn.Dispose();
                    }
                    Response.Redirect(Request.ServerVariables["HTTP_REFERER"].ToString());
                }
            }
            #endregion
            #region 删除单个留言信息
            if (style=="delUserMess")
            {
                string id;
                id = tools.requestForm("id");
                if (id == "")
                {
                    tools.jsAdminReplace("请选择要操作的留言信息！", Request.ServerVariables["HTTP_REFERER"].ToString());
                }
                else
                {
                    SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    SqlCommand myCommand = new SqlCommand("", conn);
                    // All listed messages are deleted in one statement; addIdParams trims each id,
                    // so "4, 9" works.
                    myCommand.CommandText = "delete zenravel_user_mess where id in(" + addIdParams(myCommand, id) + ")";
                    conn.Open();
                    myCommand.ExecuteNonQuery();
                    conn.Close();
                    conn.Dispose();
                    Response.Redirect(Request.ServerVariables["HTTP_REFERER"].ToString());
                }
            }
            #endregion
            #region 删除当前IP的相关留言
            if (style=="delTodayUserMess")
            {
                string id,ip;
                DateTime date;
                // id comes from the query string here, not the form. It picks the message whose IP
                // and date define the batch to remove.
                id = tools.requestQueryString("id");
                SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                SqlCommand myCommand = new SqlCommand("select top 1 * from zenravel_user_mess where id=@id", conn);
                addParam(myCommand, "@id", id);
                conn.Open();
                SqlDataReader dr = myCommand.ExecuteReader();
                // These defaults cover a missing row: ip stays null and the delete below is
                // skipped. A row whose ip column is NULL gives an empty string instead, and the
                // delete then runs against messages with an empty ip.
                date=DateTime.Now;
                ip = null;
                if (dr.Read())
                {
                    date = Convert.ToDateTime(dr["msdate"].ToString());
                    ip = dr["ip"].ToString();
                }
                dr.Close();
                // As with reviews, the date is cut to the start of the day. Messages from this IP
                // after midnight on that day and later are all deleted, the selected one included.
                myCommand = new SqlCommand("delete zenravel_user_mess where ip=@ip and msdate>@date", conn);
                addParam(myCommand, "@ip", ip);
                addParam(myCommand, "@date", date.ToShortDateString());
                // The parameters are bound either way; only execution depends on a row having been
                // found.
                if (ip != null) myCommand.ExecuteNonQuery();
                conn.Close();
                conn.Dispose();
                Response.Redirect(Request.ServerVariables["HTTP_REFERER"].ToString());
            }
            #endregion
            #region 删除商家
            if (style=="delUser")
            {
                string id,str;
                char[] splitchar = { ',' };
                id = tools.requestForm("id");
                if (id == "")
                {
                    tools.jsAdminReplace("请选择要操作的商家！", Request.ServerVariables["HTTP_REFERER"].ToString());
                }
                else
                {
                    // a is "0" to delete and "1" to disable; other values do nothing before the
                    // redirect.
                    str = tools.requestForm("a");
                    SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    conn.Open();
                    // Unlike addIdParams, this split does not trim, so each entry is bound exactly
                    // as posted, spaces included.
                    string[] sqlStrId = id.Split(splitchar);
                    //删除
                    if (str == "0")
                    {
                        // For each business, its products, reviews, messages, user row and
                        // template row are deleted in separate statements on one open connection
                        // with no transaction. An exception part way through leaves the earlier
                        // deletions committed.
                        for (int i = 0; i < sqlStrId.Length; i++)
                        {
                            SqlCommand myCommand = new SqlCommand("delete zenravel_commodity where uid=@id", conn);
                            addParam(myCommand, "@id", sqlStrId[i]);
                            myCommand.ExecuteNonQuery();
                            myCommand = new SqlCommand("delete zenravel_bizreview where reviewBizId=@id", conn);
                            addParam(myCommand, "@id", sqlStrId[i]);
                            myCommand.ExecuteNonQuery();
                            myCommand = new SqlCommand("delete zenravel_user_mess where uid =@id", conn);
                            addParam(myCommand, "@id", sqlStrId[i]);
                            myCommand.ExecuteNonQuery();
                            myCommand = new SqlCommand("delete zenravel_user_list where id =@id", conn);
                            addParam(myCommand, "@id", sqlStrId[i]);
                            myCommand.ExecuteNonQuery();
                            myCommand = new SqlCommand("delete zenravel_biztemp where zenravel_mid =@id", conn);
                            addParam(myCommand, "@id", sqlStrId[i]);
                            myCommand.ExecuteNonQuery();
                        }
                    }
                    //禁用
                    if (str == "1")
                    {
                        for (int i = 0; i < sqlStrId.Length; i++)
                        {
                            // Disabling sets power=0 on both the user row and its template row;
                            // products, reviews and messages are left as they are.
                            SqlCommand myCommand = new SqlCommand("update zenravel_user_list set power=0 where id=@id", conn);
                            addParam(myCommand, "@id", sqlStrId[i]);
                            myCommand.ExecuteNonQuery();
                            myCommand = new SqlCommand("update zenravel_biztemp set power=0 where zenravel_mid=@id", conn);
                            addParam(myCommand, "@id", sqlStrId[i]);
                            myCommand.ExecuteNonQuery();
                        }
                    }
                    conn.Close();
                    conn.Dispose();
                    Response.Redirect(Request.ServerVariables["HTTP_REFERER"].ToString());
                }
            }
            #endregion
            #region 删除信息
            if (style == "delMess")
            {
                string id, str;
                char[] splitchar = { ',' };
                id = tools.requestForm("id");
                if (id == "")
                {
                    tools.jsAdminReplace("请选择要操作的产品信息！", Request.ServerVariables["HTTP_REFERER"].ToString());
                }
                else
                {
                    // a is "0" to delete the listed products and "1" to set sort1=0 on them. Each
                    // untrimmed id runs as its own statement.
                    str = tools.requestForm("a");
                    SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    conn.Open();
                    string[] sqlStrId = id.Split(splitchar);
                    if (str == "0")
                    {
                        for (int i = 0; i < sqlStrId.Length; i++)
                        {
                            SqlCommand myCommand = new SqlCommand("delete zenravel_commodity where id=@id", conn);
                            addParam(myCommand, "@id", sqlStrId[i]);
                            myCommand.ExecuteNonQuery();
                        }
                    }
                    //禁用
                    if (str == "1")
                    {
                        for (int i = 0; i < sqlStrId.Length; i++)
                        {
                            SqlCommand myCommand = new SqlCommand("update zenravel_commodity set sort1=0 where id=@id", conn);
                            addParam(myCommand, "@id", sqlStrId[i]);
                            myCommand.ExecuteNonQuery();
                        }
                    }
                    conn.Close();
                    conn.Dispose();
                    Response.Redirect(Request.ServerVariables["HTTP_REFERER"].ToString());
                }
            }
            #endregion
            #region 修改单个商家信息
            if (style=="editUser")
            {
                string id,strNum,email,tel,about,phone,qq,name,address,address_1,sortform_1, sortform_2,pic,top_pic,bg_pic,url,page_style,city,faxes,keysWord,sortid;
                string point,kill,todayPoint,reviewCount;
                string domain, domainDate, vip, video, _link, vStartDate, vOverDate;
                DateTime _domainDate;
                // id comes from the query string and every field value comes from the form. Every
                // listed column is overwritten, so a field absent from the form is stored as
                // whatever requestForm returns, or "" if that is null.
                id = tools.requestQueryString("id");
                strNum = tools.requestForm("num");
                email = tools.requestForm("email");
                tel = tools.requestForm("tel");
                // about is passed through tools.textToHtml before storage, and the two sort fields
                // are mapped from names to ids with tools.sortNameToId. Other fields are stored as
                // posted.
                about =tools.textToHtml( tools.requestForm("about"));
                phone = tools.requestForm("phone");
                qq = tools.requestForm("qq");
                name = tools.requestForm("name");
                address = tools.requestForm("address");
                address_1 = tools.requestForm("address_1");
                sortform_1 = tools.sortNameToId(tools.requestForm("sort_1"));
                sortform_2 = tools.requestForm("sort_2");
                pic = tools.requestForm("pic");
                top_pic = tools.requestForm("top_pic");
                bg_pic = tools.requestForm("bg_pic");
                url = tools.requestForm("url");
                page_style = tools.requestForm("page_style");
                city = tools.requestForm("city");
                faxes = tools.requestForm("faxes");
                keysWord = tools.requestForm("keysWord");
                sortid = tools.sortNameToId(tools.requestForm("sort"));
                point = tools.requestForm("point");
                kill = tools.requestForm("kill");
                todayPoint = tools.requestForm("todayPoint");
                reviewCount = tools.requestForm("reviewCount");
                domain = tools.requestForm("domain");
                domainDate= tools.requestForm("domainDate");
                vip = tools.requestForm("vip");
                video = tools.requestForm("video");
                // Carriage returns are removed and a newline is appended, so "a\r\nb" is stored as
                // "a\nb\n".
                _link = tools.requestForm("link").Replace("\r", "") + "\n";
                vStartDate = tools.requestForm("vstartdate");
                vOverDate = tools.requestForm("voverdate");
                // An empty domainDate keeps 1 January 2010. A non-empty value that fails to parse
                // does not keep that default: DateTime.TryParse sets the out value to
                // DateTime.MinValue on failure, so 0001-01-01 is stored.
                _domainDate = new DateTime(2010, 1, 1, 0, 0, 0);
                if (domainDate != "")
                {
                    DateTime.TryParse(tools.requestForm("domainDate"), out _domainDate);
                }
                SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                // The SQL is built from fixed text only, with every value a parameter, and it
                // updates the single row matching id.
                string strSql = "update zenravel_user_list set zenravel_email=@email,zenravel_num=@num,zenravel_tel=@tel";
                strSql += ",zenravel_about=@about,zenravel_phone=@phone,zenravel_name=@name,zenravel_address=@address";
                strSql += ",zenravel_address_1=@address_1,zenravel_sort_1=@sort_1,zenravel_sort_2=@sort_2,zenravel_vip=@vip";
                strSql += ",zenravel_pic=@pic,zenravel_top_pic=@top_pic,zenravel_bg_pic=@bg_pic,zenravel_url=@url,zenravel_page_style=@page_style";
                strSql += ",zenravel_city=@city,zenravel_faxes=@faxes,zenravel_qq=@qq,zenravel_keysWord=@keysWord,zenravel_video=@video";
                strSql += ",zenravel_sort=@sort,point=@point,zenravel_kill=@kill,zenravel_today_Point=@todayPoint,zenravel_reviewCount=@reviewCount,zenravel_Domain=@domain,zenravel_DomainDate=@domainDate,zenravel_Link=@link,zenravel_vstart_date=@vstartdate,zenravel_vover_date=@voverdate where id=@id";
                SqlCommand myCommand = new SqlCommand(strSql, conn);
                addParam(myCommand, "@email", email);
                addParam(myCommand, "@num", strNum);
                addParam(myCommand, "@tel", tel);
                addParam(myCommand, "@about", about);
                addParam(myCommand, "@phone", phone);
                addParam(myCommand, "@name", name);
                addParam(myCommand, "@address", address);
                addParam(myCommand, "@address_1", address_1);
                addParam(myCommand, "@sort_1", sortform_1);
                addParam(myCommand, "@sort_2", sortform_2);
                addParam(myCommand, "@vip", vip);
                addParam(myCommand, "@pic", pic);
                addParam(myCommand, "@top_pic", top_pic);
                addParam(myCommand, "@bg_pic", bg_pic);
                addParam(myCommand, "@url", url);
                addParam(myCommand, "@page_style", page_style);
                addParam(myCommand, "@city", city);
                addParam(myCommand, "@faxes", faxes);
                addParam(myCommand, "@qq", qq);
                addParam(myCommand, "@keysWord", keysWord);
                addParam(myCommand, "@video", video);
                addParam(myCommand, "@sort", sortid);
                addParam(myCommand, "@point", point);
                addParam(myCommand, "@kill", kill);
                addParam(myCommand, "@todayPoint", todayPoint);
                addParam(myCommand, "@reviewCount", reviewCount);
                addParam(myCommand, "@domain", domain);
                addParam(myCommand, "@domainDate", _domainDate.ToString("yyyy-MM-dd"));
                addParam(myCommand, "@link", _link);
                addParam(myCommand, "@vstartdate", vStartDate);
                addParam(myCommand, "@voverdate", vOverDate);
                addParam(myCommand, "@id", id);
                conn.Open();
                myCommand.ExecuteNonQuery();
                // The user row is written and the connection closed before tools.updateBizTemp is
                // called with this id.
                conn.Close();
                conn.Dispose();
                //更新模板
                tools.updateBizTemp(id, 2);
                Response.Redirect(Request.ServerVariables["HTTP_REFERER"].ToString());
            }
            #endregion
            #region 修改用户密码
            if (style=="editPass")
            {
                string id,password;
                id = tools.requestQueryString("id");
                // The new password is passed through tools.md5 with a length argument of 16, and
                // only that result is written.
                password = tools.md5(tools.requestForm("password"), 16);
                SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                SqlCommand myCommand = new SqlCommand("update zenravel_user_list set zenravel_pass_word=@password where id=@id", conn);
                addParam(myCommand, "@password", password);
                addParam(myCommand, "@id", id);
                conn.Open();
                myCommand.ExecuteNonQuery();
                conn.Close();
                conn.Dispose();
                Response.Redirect(Request.ServerVariables["HTTP_REFERER"].ToString());
            }
            #endregion
            #region 验证图片
            if (style=="valiPic")
            {
                string path;
                DirectoryInfo dirInfo;
                FileInfo[] fileInfo;
                string fileName, strSql;
                // path is a site-relative directory from the query string. Only files directly in
                // it are checked; subfolders are not.
                path = tools.requestQueryString("path");
                dirInfo = new DirectoryInfo(Server.MapPath(path));
                fileInfo = dirInfo.GetFiles(); SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                conn.Open();
                for (int i = 0; i < fileInfo.Length; i++)
                {
                    fileName = fileInfo[i].Name;
                    // One query per file looks for the file name inside the three business image
                    // columns or the four product image columns. Because of the left join, product
                    // images are seen only through products whose uid matches a business id.
                    strSql = "select top 1 zenravel_pic,zenravel_top_pic,zenravel_bg_pic,pic_path,pic_path1,pic_path2,pic_path3 from zenravel_user_list left join zenravel_commodity on zenravel_user_list.id=zenravel_commodity.uid where zenravel_pic like @name or zenravel_top_pic like @name or zenravel_bg_pic like @name or pic_path like @name or pic_path1 like @name or pic_path2 like @name or pic_path3 like @name ";
                    SqlCommand myCommand = new SqlCommand(strSql, conn);
                    // Wrapping the name in % makes it a substring match, so "a.jpg" is also found
                    // inside "/up/ba.jpg". Characters such as _ and [ in file names act as LIKE
                    // wildcards.
                    addParam(myCommand, "@name", "%" + fileName + "%");
                    SqlDataReader dr = myCommand.ExecuteReader();
                    if (!dr.Read())
                    {
                        // A file with no reference gets its write time set to 1 January 1988 as a
                        // marker. delPic later deletes every file dated before 2 January 1988.
                        fileInfo[i].LastWriteTime = new DateTime(1988, 1, 1);
                    }
                    dr.Close();
                }
                conn.Close();
                conn.Dispose();
                string gotoUrl = "picManage.aspx";
                // After the scan, the browser goes to the URL-decoded jump cookie, or to
                // picManage.aspx when that cookie is absent.
                if (Request.Cookies["jump"] != null)
                {
                    gotoUrl = Server.UrlDecode(Request.Cookies["jump"].Value.ToString());
                }
                Response.Redirect(gotoUrl);
            }
            #endregion
            #region 删除没用的图片
            if (style=="delPic")
            {
                string path;
                DirectoryInfo dirInfo;
                FileInfo[] fileInfo;
                path = tools.requestQueryString("path");
                dirInfo = new DirectoryInfo(Server.MapPath(path));
                fileInfo = dirInfo.GetFiles();
                for (int i = 0; i < fileInfo.Length; i++)
                {
                    // Only files marked by valiPic, or otherwise dated before 2 January 1988, are
                    // removed.
                    if (fileInfo[i].LastWriteTime < new DateTime(1988, 1, 2))
                    {
                        Response.Write("已成功删除“" + fileInfo[i].Name + "”");
                        fileInfo[i].Delete();
                    }
                }
                string gotoUrl = "picManage.aspx";
                if (Request.Cookies["jump"] != null)
                {
                    gotoUrl = Server.UrlDecode(Request.Cookies["jump"].Value.ToString());
                }
                Response.Redirect(gotoUrl);
            }
            #endregion
            #region 删除一个图片
            if (style=="delThisPic")
            {
                string path;
                path = tools.requestQueryString("path");
                // Leading slashes are trimmed and the path is resolved against the application
                // root, so "/img/a.jpg" becomes ~/img/a.jpg. GetFullPath collapses any .. segments
                // before the check below.
                string fullPath = Path.GetFullPath(Server.MapPath("~/" + path.TrimStart('/')));
                string rootPath = Path.GetFullPath(Request.PhysicalApplicationPath);
                // A trailing separator is added so that a sibling folder cannot pass the prefix
                // test: with root C:\site\, the path C:\site2\x.jpg does not match.
                if (!rootPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    rootPath += Path.DirectorySeparatorChar;
                }
                // A path resolving outside the application root is left alone; either way, the
                // browser is redirected below.
                if (fullPath.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
                {
                    File.Delete(fullPath);
                }
                string gotoUrl = "picManage.aspx";
                if (Request.Cookies["jump"] != null)
                {
                    gotoUrl = Server.UrlDecode(Request.Cookies["jump"].Value.ToString());
                }
                Response.Redirect(gotoUrl);
            }
            #endregion
            #region 更新分类文件
            if (style == "updateSort")
            {
                string sql, sortStr,str, sortTempStr;
                int myCount;
                SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                conn.Open();
                SqlDataAdapter myAdapter = new SqlDataAdapter();
                DataSet myDataSet = new DataSet();

                // Top-level categories have sortid=0, and their children have sortid equal to the
                // parent's id. Both are ordered by sortorder descending.
                sql = "select * from zenravel_bizsort where sortid=0 order by sortorder desc";

                myAdapter.SelectCommand = new SqlCommand(sql, conn);
                myAdapter.Fill(myDataSet, "mainSort");
                sortStr = "";
                //更新城市分类信息
                for (int i = 0; i < myDataSet.Tables["mainSort"].Rows.Count; i++)
                {
                    // Each top-level category becomes a link /biz/s{id}_a0_p1.html, followed by a
                    // list of its children. Each child shows the number of businesses whose
                    // zenravel_sort_1 is that child's id.
                    sortStr += "<div><a href=\"/biz/s" + myDataSet.Tables["mainSort"].Rows[i]["id"] + "_a0_p1.html\">" + myDataSet.Tables["mainSort"].Rows[i]["sortname"] + "</a></div>\r\n";
                    sql = "select * from zenravel_bizsort where sortid=@sortid order by sortorder desc";
                    myAdapter.SelectCommand = new SqlCommand(sql, conn);
                    addParam(myAdapter.SelectCommand, "@sortid", myDataSet.Tables["mainSort"].Rows[i]["id"].ToString());
                    // Fill appends to the existing tempSortMess table, so the table is cleared
                    // after each parent. Without that clearing, earlier parents' children would
                    // repeat under later ones.
                    myAdapter.Fill(myDataSet, "tempSortMess");
                    sortStr += "<ul>\r\n";
                    for (int j = 0; j < myDataSet.Tables["tempSortMess"].Rows.Count; j++)
                    {
                        SqlCommand myComm = new SqlCommand("select count(id) from zenravel_user_list where zenravel_sort_1=@sort1", conn);
                        addParam(myComm, "@sort1", myDataSet.Tables["tempSortMess"].Rows[j]["id"].ToString());
                        // Convert.ToInt16 throws OverflowException once a child has more than
                        // 32767 businesses.
                        myCount = Convert.ToInt16(myComm.ExecuteScalar());
                        sortStr += "<li><a href=\"/biz/s" + myDataSet.Tables["tempSortMess"].Rows[j]["id"] + "_a0_p1.html\">" + myDataSet.Tables["tempSortMess"].Rows[j]["sortname"] + "</a><span>(" + myCount + ")</span></li>\r\n";
                    }
                    sortStr += "</ul>\r\n";
                    myDataSet.Tables["tempSortMess"].Clear();
                }
                // The category list overwrites the file (append is false) in GB2312.
                StreamWriter sw = new StreamWriter(Server.MapPath("/template/bizsort.html"), false, Encoding.GetEncoding("GB2312"));
                sw.Write(sortStr);
                sw.Close();
                //更新下拉列表信息
                sortTempStr = "";
                // Builds groups of "parent,child,child" joined by "|". Parent A with children x
                // and y, and parent B with z, give "A,x,y|B,z".
                for (int i = 0; i < myDataSet.Tables["mainSort"].Rows.Count; i++)
                {
                    sortTempStr += myDataSet.Tables["mainSort"].Rows[i]["sortname"];
                    str = myDataSet.Tables["mainSort"].Rows[i]["id"].ToString();
                    myAdapter.SelectCommand = new SqlCommand("select * from zenravel_bizsort where sortid=@sortid order by sortorder desc", conn);
                    addParam(myAdapter.SelectCommand, "@sortid", str);
                    myAdapter.Fill(myDataSet, "tempSort");
                    for (int j = 0; j < myDataSet.Tables["tempSort"].Rows.Count; j++)
                    {
                        sortTempStr = sortTempStr + "," + myDataSet.Tables["tempSort"].Rows[j]["sortname"];
                    }
                    if (i != myDataSet.Tables["mainSort"].Rows.Count - 1)
                    {
                        sortTempStr += "|";
                    }
                    myDataSet.Tables["tempSort"].Clear();
                }
                

                // The template is read as UTF-8 but written back out as GB2312 below.
                StreamReader sr = new StreamReader(System.Web.HttpContext.Current.Server.MapPath("/inc/sortSelect.txt"), System.Text.Encoding.GetEncoding("UTF-8"));
                string Template = sr.ReadToEnd();
                sr.Close();

                string[] sortStrArray = sortTempStr.Split('|');
                string addressList="";
                for (int i = 0; i < sortStrArray.Length; i++)
                {
                    // The lazy pattern takes the text up to the first comma, so "A,x,y" yields
                    // "A". A parent with no children has no comma, so the match fails and the
                    // option gets an empty value and label.
                    string str1 = Regex.Match(sortStrArray[i], "[\\S\\s]*?[,]").ToString().Replace(",", "");
                    addressList += "<option value=\"" + str1 + "\">" + str1 + "</option>";
                }
                // {addressList} receives one option per parent, and {cityStr} receives the full
                // grouped string.
                Template = Template.Replace("{addressList}", addressList).Replace("{cityStr}", sortTempStr).ToString();


                sw = new StreamWriter(Server.MapPath("/template/sortselect.html"), false, Encoding.GetEncoding("GB2312"));
                sw.Write(Template);
                sw.Close();
                myDataSet.Tables.Clear();
                conn.Close();
                conn.Dispose();
                // This action ends with a message instead of a redirect.
                Response.Write("更新完成");
            }
            #endregion
            #region 修改产品信息
            if (style=="chanpinxiugai")
            {
                string id, title, sort, sort2, pic_path, pic_path1, pic_path2, pic_path3, content, price;
                string sql,uid;
                // All product columns are overwritten, including uid, so the posted uid can move a
                // product to another business.
                id = tools.requestQueryString("id");
                title = tools.requestForm("title");
                sort = tools.requestForm("sort");
                sort2 = tools.requestForm("sort2");
                pic_path = tools.requestForm("pic_path");
                pic_path1 = tools.requestForm("pic_path1");
                pic_path2 = tools.requestForm("pic_path2");
                pic_path3 = tools.requestForm("pic_path3");
                content = tools.requestForm("content");
                price = tools.requestForm("price");
                uid = tools.requestForm("uid");

                SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                conn.Open();
                sql = "update zenravel_commodity set uid=@uid,title=@title,content=@content,price=@price,sort=@sort,sort2=@sort2,";
                sql += "pic_path=@pic_path,pic_path1=@pic_path1,pic_path2=@pic_path2,pic_path3=@pic_path3";
                sql += "  where id=@id";
                SqlCommand myComm=new SqlCommand(sql,conn);
                addParam(myComm, "@uid", uid);
                addParam(myComm, "@title", title);
                addParam(myComm, "@content", content);
                addParam(myComm, "@price", price);
                addParam(myComm, "@sort", sort);
                addParam(myComm, "@sort2", sort2);
                addParam(myComm, "@pic_path", pic_path);
                addParam(myComm, "@pic_path1", pic_path1);
                addParam(myComm, "@pic_path2", pic_path2);
                addParam(myComm, "@pic_path3", pic_path3);
                addParam(myComm, "@id", id);
                myComm.ExecuteNonQuery();
                conn.Close();
                conn.Dispose();
                // Instead of a redirect, a script shows an alert and replaces the page with the
                // referring URL, which is inserted into the script text as received.
                Response.Write("<script>\n\r");
                Response.Write("alert(\"修改成功\")\n\r");
                Response.Write("window.location.replace(\"" + Request.ServerVariables["HTTP_REFERER"].ToString() + "\")");
                Response.Write("</script>\n\r");
            }
            #endregion
        }
        else
        {
            // Non-admins are sent to the login page one folder up.
            Response.Redirect("../login.aspx");
            Response.End();
        }
    }
}
