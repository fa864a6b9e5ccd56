/*
 * Builds a company's public page from an HTML template and that company's database rows, and also
 * supplies standalone request, hashing, text and category helpers. template.action first splices
 * the top and foot fragments into the chosen page template. It then adds one to the company's
 * point counter and reads the company row, replacing the ${...} placeholders from it. Finally it
 * expands commented-out repeat blocks into one copy per matching record. All of this runs on a
 * single connection that stays open until the end. Most tool methods that touch the database open
 * and close their own connection. tpoint counts support votes per message, pins a message for a
 * week when the count reaches a configured threshold, and uses a one-day cookie to stop the same
 * browser voting on that message again.
 */
using System;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Data;


    /// <summary>
    /// 页面结果
    /// </summary>
    public class template
    {
        /// <summary>
        /// 获得页面结果
        /// </summary>
        /// <param name="sUid">获取用户对应的信息Id</param>
        /// <param name="sPageStyle">页面的风格</param>
        /// <param name="sTemplateName">页面名</param>
        /// <returns>风格文件的内容</returns>
        public static string action(string sUid, string sPageStyle, string sTemplateName)
        {
            // The three paths are built from sPageStyle and sTemplateName, so the style folder
            // decides which top.html, foot.html and page template are used; the page works on the
            // text tools.getTemplate returns for each path.
            string sTopHtmlContent = tools.getTemplate("/company/template/" + sPageStyle + "/top.html"); //获取Top内容
            string sFootHtmlContent = tools.getTemplate("/company/template/" + sPageStyle + "/foot.html");//获取Foot内容
            string sTz = tools.getTemplate("/company/template/" + sPageStyle + "/" + sTemplateName);   //获取页面模版
            // Top and foot are spliced in before any other replacement, so placeholders written
            // inside top.html and foot.html are filled by the same passes as the page body.
            sTz = sTz.Replace("${top.html}", sTopHtmlContent);
            sTz = sTz.Replace("${foot.html}", sFootHtmlContent);
            // This one connection serves the counter update, the company read and every list query
            // below, and is closed only after the last block; note the connection string name here
            // is "connStr", while the tool methods ask for "connstr".
            SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connStr"].ToString());
            conn.Open();
            // The counter is raised before the row is read, so ${cPoint} already includes this
            // view; the update runs on every call, even when no row matches sUid.
            SqlCommand cmd = new SqlCommand("update zenravel_user_list set point=point+1 where id=@uid", conn);
            cmd.Parameters.AddWithValue("@uid", sUid);
            cmd.ExecuteNonQuery();
            cmd = new SqlCommand("select * from zenravel_user_list where id=@uid", conn);
            cmd.Parameters.AddWithValue("@uid", sUid);
            // When no company row matches, the whole company region is skipped and its
            // placeholders stay in the output, but the list blocks further down are still
            // expanded.
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                #region 处理常规数据
                // The navigation field is a comma list of "text|url" entries ending in a comma;
                // the loop stops one short of the split length, so the empty piece after the final
                // comma is dropped. Example: "Home|/a,News|/b," splits into three pieces and
                // renders two items. An entry without '|' makes t3[1] throw.
                string tWebIndex = dr["zenravel_web_index"].ToString();    //导航
                if (tWebIndex != "")
                {
                    string[] t2 = tWebIndex.Split(',');
                    tWebIndex = "";
                    for (int i = 0; i < t2.Length - 1; i++)
                    {
                        string[] t3 = t2[i].Split('|');
                        string tClass = "";
                        if (i == 0)
                        {
                            tClass = " class=\"fi\"";
                        }
                        // The ei check runs after fi, so when only one item is rendered it gets
                        // class ei, not fi.
                        if (i == t2.Length - 2)
                        {
                            tClass = " class=\"ei\"";
                        }
                        tWebIndex += "<li" + tClass + "><a href=\"" + t3[1] + "\">" + t3[0] + "</a></li>";
                    }
                }
                // Replaced even when the field is empty, which simply removes the placeholder.
                sTz = sTz.Replace("${cWebIndex}", tWebIndex);
                if (dr["zenravel_sort_2"].ToString() != "")//产品信息分类
                {
                    // Only the first ${cProductSort,N} in the page is matched; N caps the number
                    // of categories and 0 means no cap. Example: ${cProductSort,3} with
                    // "a,b,c,d,e" renders a, b and c, with c marked ei. If the field is empty the
                    // placeholder is left in the page.
                    string t1 = System.Text.RegularExpressions.Regex.Match(sTz, @"\$\{cProductSort,[\d]+\}").ToString();
                    if (t1 != "")
                    {
                        int t2 = 0;
                        int.TryParse(System.Text.RegularExpressions.Regex.Match(t1, @"\d+").ToString(), out t2);
                        string[] t3 = dr["zenravel_sort_2"].ToString().Split(',');
                        string tList = "";
                        for (int i = 0; i < t3.Length; i++)
                        {
                            // Stops once i reaches N; when N is 0 this guard never fires and every
                            // category is rendered.
                            if (t2 - 1 < i && t2 != 0)
                            {
                                break;
                            }
                            string tClass = "";
                            if (i == t3.Length - 1 || i == t2 - 1)
                            {
                                tClass = " class=\"ei\"";
                            }
                            // Unlike the navigation list, fi is applied after ei here, so a lone
                            // item is marked fi.
                            if (i == 0)
                            {
                                tClass = " class=\"fi\"";
                            }
                            // The category is URL-encoded inside the link but inserted as-is as
                            // the link text; links take the form
                            // /company/products_{id}_{category}_1.html.
                            tList += "<li" + tClass + "><a href=\"/company/products_" + dr["id"].ToString() + "_" + HttpContext.Current.Server.UrlEncode(t3[i]) + "_1.html\">" + t3[i] + "</a></li>";
                        }
                        sTz = sTz.Replace(t1, tList);
                    }
                }
                if (dr["zenravel_sort_3"].ToString() != "")//新闻信息分类
                {
                    // Same handling as the product categories, but for news categories and news_
                    // links; an empty field leaves the placeholder in the page.
                    string t1 = System.Text.RegularExpressions.Regex.Match(sTz, @"\$\{cNewsSort,[\d]+\}").ToString();
                    if (t1 != "")
                    {
                        int t2 = 0;
                        int.TryParse(System.Text.RegularExpressions.Regex.Match(t1, @"\d+").ToString(), out t2);
                        string[] t3 = dr["zenravel_sort_3"].ToString().Split(',');
                        string tList = "";
                        for (int i = 0; i < t3.Length; i++)
                        {
                            if (t2 - 1 < i && t2 != 0)
                            {
                                break;
                            }
                            string tClass = "";
                            if (i == t3.Length - 1 || i == t2 - 1)
                            {
                                tClass = " class=\"ei\"";
                            }
                            if (i == 0)
                            {
                                tClass = " class=\"fi\"";
                            }
                            tList += "<li" + tClass + "><a href=\"/company/news_" + dr["id"].ToString() + "_" + HttpContext.Current.Server.UrlEncode(t3[i]) + "_1.html\">" + t3[i] + "</a></li>";
                        }
                        sTz = sTz.Replace(t1, tList);
                    }
                }

                // ${cLink} uses the same "text|url," format as navigation, with the piece after
                // the last comma dropped; an empty field gives one piece, so the loop renders
                // nothing and the placeholder is removed.
                string tLink = System.Text.RegularExpressions.Regex.Match(sTz, @"\$\{cLink\}").ToString();
                if (tLink != "")
                {
                    string t2 = dr["zenravel_link"].ToString();
                    string[] t3 = t2.Split(',');
                    string tList = "";
                    for (int i = 0; i < t3.Length - 1; i++)
                    {
                        string tClass = "";
                        if (i == 0)
                        {
                            tClass = " class=\"fi\"";
                        }
                        if (i == t3.Length - 2)
                        {
                            tClass = " class=\"ei\"";
                        }
                        string[] t6 = t3[i].Split('|');
                        tList += "<li" + tClass + "><a href=\"" + t6[1] + "\">" + t6[0] + "</a></li>";
                    }
                    sTz = sTz.Replace(tLink, tList);
                }

                string tTopPic = dr["zenravel_top_pic"].ToString();//公司top图片
                string tBgPic = dr["zenravel_bg_pic"].ToString();//网站背景图片
                // Uploaded images get a leading slash so they resolve from the site root, while
                // the defaults are relative paths under template/{style}/images and resolve
                // against the page URL.
                if (tTopPic != "")
                {
                    tTopPic = "/" + dr["zenravel_top_pic"].ToString();
                }
                else
                {
                    tTopPic = "template/" + sPageStyle + "/images/top.jpg";
                }

                if (tBgPic != "")
                {
                    tBgPic = "/" + dr["zenravel_bg_pic"].ToString();
                }
                else
                {
                    tBgPic = "template/" + sPageStyle + "/images/bg.jpg";
                }
                sTz = sTz.Replace("${cTopPic}", tTopPic).Replace("${cBgPic}", tBgPic);

                // With ${cAbout,N} and N above zero, the stored text goes through tools.htmlToText
                // and is cut to N characters, e.g. N=100 on 250 characters keeps the first 100;
                // with N=0 the stored value is inserted unchanged.
                string tAbout = System.Text.RegularExpressions.Regex.Match(sTz, @"\$\{cAbout,[\d]+\}").ToString();//公司简介
                if (tAbout != "")
                {
                    int t1 = 0;
                    int.TryParse(System.Text.RegularExpressions.Regex.Match(tAbout, @"\d+").ToString(), out t1);
                    string t2 = dr["zenravel_about"].ToString();
                    if (t1 != 0)
                    {
                        t2 = tools.htmlToText(t2);
                        if (t2.Length > t1)
                        {
                            t2 = t2.Substring(0, t1);
                        }
                    }

                    sTz = sTz.Replace(tAbout, t2);
                }

                //公司联系方式
                bool tCon = true;
                // Each contact block is written in the template as an HTML comment holding its
                // placeholder, e.g. <!-- Tel: ${cTel} -->. When the field has a value, the
                // placeholder is filled and the comment markers are removed so the block shows;
                // blocks for empty fields stay hidden. Each pass handles only the first match per
                // field, so the loop repeats while any pass changed something. Excluding '!' in
                // the pattern stops a match from running into a neighbouring comment, since every
                // "<!--" contains '!'.
                while (tCon)
                {
                    tCon = false;
                    if (dr["zenravel_tel"].ToString() != "")
                    {
                        string t1 = System.Text.RegularExpressions.Regex.Match(sTz, @"<!--[^!]*?\${cTel}[^!]*?-->").ToString();
                        if (t1 != "")
                        {
                            tCon = true;
                            string t2 = t1.Replace("${cTel}", dr["zenravel_tel"].ToString()).Replace("<!--", "").Replace("-->", "");
                            // Replace swaps every identical copy of the matched block at once;
                            // differing blocks for the same field are caught on later passes.
                            sTz = sTz.Replace(t1, t2);
                        }
                    }
                    if (dr["zenravel_phone"].ToString() != "")
                    {
                        string t1 = System.Text.RegularExpressions.Regex.Match(sTz, @"<!--[^!]*?\${cPhone}[^!]*?-->").ToString();
                        if (t1 != "")
                        {
                            tCon = true;
                            string t2 = t1.Replace("${cPhone}", dr["zenravel_phone"].ToString()).Replace("<!--", "").Replace("-->", "");
                            sTz = sTz.Replace(t1, t2);
                        }
                    }
                    if (dr["zenravel_qq"].ToString() != "")
                    {
                        string t1 = System.Text.RegularExpressions.Regex.Match(sTz, @"<!--[^!]*?\${cQq}[^!]*?-->").ToString();
                        if (t1 != "")
                        {
                            tCon = true;
                            string t2 = t1.Replace("${cQq}", dr["zenravel_qq"].ToString()).Replace("<!--", "").Replace("-->", "");
                            sTz = sTz.Replace(t1, t2);
                        }
                    }
                    if (dr["zenravel_address_1"].ToString() != "")
                    {
                        string t1 = System.Text.RegularExpressions.Regex.Match(sTz, @"<!--[^!]*?\${cAddress}[^!]*?-->").ToString();
                        if (t1 != "")
                        {
                            tCon = true;
                            string t2 = t1.Replace("${cAddress}", dr["zenravel_address_1"].ToString()).Replace("<!--", "").Replace("-->", "");
                            sTz = sTz.Replace(t1, t2);
                        }
                    }
                    if (dr["zenravel_email"].ToString() != "")
                    {
                        string t1 = System.Text.RegularExpressions.Regex.Match(sTz, @"<!--[^!]*?\${cEmail}[^!]*?-->").ToString();
                        if (t1 != "")
                        {
                            tCon = true;
                            string t2 = t1.Replace("${cEmail}", dr["zenravel_Email"].ToString()).Replace("<!--", "").Replace("-->", "");
                            sTz = sTz.Replace(t1, t2);
                        }
                    }
                    if (dr["zenravel_businesshours"].ToString() != "")
                    {
                        string t1 = System.Text.RegularExpressions.Regex.Match(sTz, @"<!--[^!]*?\${cBusiness}[^!]*?-->").ToString();
                        if (t1 != "")
                        {
                            tCon = true;
                            string t2 = t1.Replace("${cBusiness}", dr["zenravel_Businesshours"].ToString()).Replace("<!--", "").Replace("-->", "");
                            sTz = sTz.Replace(t1, t2);
                        }
                    }
                }

                //公司视频
                if (dr["zenravel_video"].ToString() != "")
                {
                    // The video block uses the same commented show-if-present form, but is handled
                    // once rather than in the repeating loop.
                    string t1 = System.Text.RegularExpressions.Regex.Match(sTz, @"<!--[^!]*?\${cVideo}[^!]*?-->").ToString();
                    if (t1 != "")
                    {
                        string video = dr["zenravel_video"].ToString();
                        // The last three characters are taken as the extension, so a stored value
                        // shorter than three characters throws. Example: "up/a.flv" becomes
                        // template/flvplayer.swf?file=up/a.flv&autostart=true, while other values
                        // are inserted unchanged.
                        string ext = video.Substring(video.Length - 3, 3);
                        if (ext == "flv")
                        {
                            video = "template/flvplayer.swf?file=" + video + "&autostart=true";
                        }
                        string t2 = t1.Replace("${cVideo}", video).Replace("<!--", "").Replace("-->", "");
                        sTz = sTz.Replace(t1, t2);
                    }
                }

                // Links to the .aspx pages are rewritten to per-company static-style URLs that
                // carry ${cId}, so these rewrites must run before ${cId} is filled below. Replace
                // matches the text anywhere, including inside longer names.
                sTz = sTz.Replace("index.aspx", "company/company_${cId}.html");
                sTz = sTz.Replace("products.aspx", "company/products_${cId}.html");
                sTz = sTz.Replace("news.aspx", "company/news_${cId}.html");
                sTz = sTz.Replace("about.aspx", "company/about_${cId}.html");
                sTz = sTz.Replace("contact.aspx", "company/contact_${cId}.html");
                sTz = sTz.Replace("feedback.aspx", "company/feedback_${cId}.html");

                //网站信息
                webinfo web = new webinfo();
                string w = "http://www." + web.domain + "/company/company_${cId}.html";
                sTz = sTz.Replace("${cDomain}", w);
                // Placed after every step that inserts ${cId}, so all of those copies receive the
                // company id.
                sTz = sTz.Replace("${cId}", dr["id"].ToString());
                sTz = sTz.Replace("${cName}", dr["zenravel_name"].ToString());
                sTz = sTz.Replace("${cPoint}", dr["point"].ToString());
                sTz = sTz.Replace("${sWebDomain}", web.domain);
                sTz = sTz.Replace("${sWebName}", web.name);
                sTz = sTz.Replace("${sWebStat}", web.stat);
                #endregion
            }
            // The reader must be closed before the same connection runs the list queries, because
            // it can only have one open reader at a time by default.
            dr.Close();


            #region 处理其他数据
            ///处理客户留言
            string tFeedBack = System.Text.RegularExpressions.Regex.Match(sTz, @"<!--[^!]*?\${cFeedback,\d+}[^!]*?-->").ToString();
            if (tFeedBack != "")
            {
                int tLen = 0;
                // The outer match isolates {cFeedback,N} before the digits are taken, so other
                // numbers inside the block do not affect N.
                int.TryParse(System.Text.RegularExpressions.Regex.Match(System.Text.RegularExpressions.Regex.Match(tFeedBack, @"{cFeedback,\d+}").ToString(), @"\d+").ToString(), out tLen);
                string tFeedMess = tFeedBack.Replace("<!--", "").Replace("-->", "").Replace("${cFeedback," + tLen.ToString() + "}", "");
                // N is taken from digits only, so TOP always gets a whole number; N=0 returns no
                // rows and the block is removed from the page.
                cmd = new SqlCommand("select top " + tLen.ToString() + " * from zenravel_user_mess where uid=@uid order by id desc", conn);
                cmd.Parameters.AddWithValue("@uid", sUid);
                dr = cmd.ExecuteReader();
                string tAllMess = "";
                // The clean row template is kept here and each row starts again from it, so values
                // filled for one row never leak into the next.
                string tMessMess = tFeedMess;
                while (dr.Read())
                {
                    tFeedMess = tMessMess;
                    // The date is parsed from the column's string form and always written as
                    // yyyy-MM-dd; message text is HTML-encoded, unlike the commodity fields below.
                    tFeedMess = tFeedMess.Replace("${pDate}", Convert.ToDateTime(dr["msdate"].ToString()).ToString("yyyy-MM-dd"));
                    tFeedMess = tFeedMess.Replace("${pContent}", HttpUtility.HtmlEncode(dr["mess"].ToString()));
                    tAllMess += tFeedMess;
                }
                sTz = sTz.Replace(tFeedBack, tAllMess);
                dr.Close();
            }

            ///处理热门推荐
            string tHot = System.Text.RegularExpressions.Regex.Match(sTz, @"<!--[^!]*?\${cHot,\d+}[^!]*?-->").ToString();
            if (tHot != "")
            {
                int tLen = 0;
                int.TryParse(System.Text.RegularExpressions.Regex.Match(System.Text.RegularExpressions.Regex.Match(tHot, @"{cHot,\d+}").ToString(), @"\d+").ToString(), out tLen);
                string tHotMess = tHot.Replace("<!--", "").Replace("-->", "").Replace("${cHot," + tLen.ToString() + "}", "");
                string where = " and sort2=1";
                cmd = new SqlCommand("select top " + tLen.ToString() + " * from zenravel_commodity where uid=@uid" + where + " order by num desc", conn);
                cmd.Parameters.AddWithValue("@uid", sUid);
                dr = cmd.ExecuteReader();
                string tAllMess = "";
                string tMessMess = tHotMess;
                while (dr.Read())
                {
                    tHotMess = tMessMess;
                    // Rows without a picture fall back to nopic.gif under the current style's
                    // images folder.
                    string tPic = "template/" + sPageStyle + "/images/nopic.gif";
                    if (dr["pic_path"].ToString() != "")
                    {
                        tPic = "/" + dr["pic_path"].ToString();
                    }
                    // ${pLink} is built from the sUid argument plus the record id, giving
                    // /company/show_{uid}_{id}.html.
                    tHotMess = tHotMess.Replace("${pLink}", "/company/show_" + sUid + "_" + dr["id"].ToString() + ".html");
                    tHotMess = tHotMess.Replace("${pDate}", Convert.ToDateTime(dr["ms_date"].ToString()).ToString("yyyy-MM-dd"));
                    tHotMess = tHotMess.Replace("${pSort}", dr["sort"].ToString());
                    tHotMess = tHotMess.Replace("${pPic}", tPic);
                    tHotMess = tHotMess.Replace("${pPrice}", dr["price"].ToString());

                    //标题处理
                    string tTitle = System.Text.RegularExpressions.Regex.Match(tHotMess, @"\$\{pTitle,[\d]+\}").ToString();
                    if (tTitle != "")
                    {
                        int t1 = 0;
                        int.TryParse(System.Text.RegularExpressions.Regex.Match(tTitle, @"\d+").ToString(), out t1);
                        string t2 = dr["title"].ToString();
                        if (t1 != 0)
                        {
                            t2 = tools.htmlToText(t2);
                            if (t2.Length > t1)
                            {
                                t2 = t2.Substring(0, t1);
                            }
                        }

                        tHotMess = tHotMess.Replace(tTitle, t2);
                    }

                    //内容处理
                    string tContent = System.Text.RegularExpressions.Regex.Match(tHotMess, @"\$\{pContent,[\d]+\}").ToString();
                    if (tContent != "")
                    {
                        int t1 = 0;
                        int.TryParse(System.Text.RegularExpressions.Regex.Match(tContent, @"\d+").ToString(), out t1);
                        string t2 = dr["content"].ToString();
                        if (t1 != 0)
                        {
                            t2 = tools.htmlToText(t2);
                            if (t2.Length > t1)
                            {
                                t2 = t2.Substring(0, t1);
                            }
                        }

                        tHotMess = tHotMess.Replace(tContent, t2);
                    }
                    tAllMess += tHotMess;
                }
                sTz = sTz.Replace(tHot, tAllMess);
                dr.Close();
            }

            ///处理新闻信息
            string tNews = System.Text.RegularExpressions.Regex.Match(sTz, @"<!--[^!]*?\${cNews,\d+}[^!]*?-->").ToString();
            if (tNews != "")
            {
                int tLen = 0;
                int.TryParse(System.Text.RegularExpressions.Regex.Match(System.Text.RegularExpressions.Regex.Match(tNews, @"{cNews,\d+}").ToString(), @"\d+").ToString(), out tLen);
                string tNewsMess = tNews.Replace("<!--", "").Replace("-->", "").Replace("${cNews," + tLen.ToString() + "}", "");
                string where = " and messsort=2 and sort2=0";
                cmd = new SqlCommand("select top " + tLen.ToString() + " * from zenravel_commodity where uid=@uid" + where + " order by num desc", conn);
                cmd.Parameters.AddWithValue("@uid", sUid);
                dr = cmd.ExecuteReader();
                string tAllMess = "";
                string tMessMess = tNewsMess;
                while (dr.Read())
                {
                    tNewsMess = tMessMess;
                    string tPic = "template/" + sPageStyle + "/images/nopic.gif";
                    if (dr["pic_path"].ToString() != "")
                    {
                        tPic = "/" + dr["pic_path"].ToString();
                    }
                    tNewsMess = tNewsMess.Replace("${pLink}", "/company/show_" + sUid + "_" + dr["id"].ToString() + ".html");
                    tNewsMess = tNewsMess.Replace("${pDate}", Convert.ToDateTime(dr["ms_date"].ToString()).ToString("yyyy-MM-dd"));
                    tNewsMess = tNewsMess.Replace("${pSort}", dr["sort"].ToString());
                    tNewsMess = tNewsMess.Replace("${pPic}", tPic);
                    tNewsMess = tNewsMess.Replace("${pPrice}", dr["price"].ToString());

                    //标题处理
                    string tTitle = System.Text.RegularExpressions.Regex.Match(tNewsMess, @"\$\{pTitle,[\d]+\}").ToString();
                    if (tTitle != "")
                    {
                        int t1 = 0;
                        int.TryParse(System.Text.RegularExpressions.Regex.Match(tTitle, @"\d+").ToString(), out t1);
                        string t2 = dr["title"].ToString();
                        if (t1 != 0)
                        {
                            t2 = tools.htmlToText(t2);
                            if (t2.Length > t1)
                            {
                                t2 = t2.Substring(0, t1);
                            }
                        }

                        tNewsMess = tNewsMess.Replace(tTitle, t2);
                    }

                    //内容处理
                    string tContent = System.Text.RegularExpressions.Regex.Match(tNewsMess, @"\$\{pContent,[\d]+\}").ToString();
                    if (tContent != "")
                    {
                        int t1 = 0;
                        int.TryParse(System.Text.RegularExpressions.Regex.Match(tContent, @"\d+").ToString(), out t1);
                        string t2 = dr["content"].ToString();
                        if (t1 != 0)
                        {
                            t2 = tools.htmlToText(t2);
                            if (t2.Length > t1)
                            {
                                t2 = t2.Substring(0, t1);
                            }
                        }

                        tNewsMess = tNewsMess.Replace(tContent, t2);
                    }
                    tAllMess += tNewsMess;
                }
                sTz = sTz.Replace(tNews, tAllMess);
                dr.Close();
            }

            ///处理产品信息
            string tProduct = System.Text.RegularExpressions.Regex.Match(sTz, @"<!--[^!]*?\${cProducts,\d+}[^!]*?-->").ToString();
            if (tProduct != "")
            {
                int tLen = 0;
                int.TryParse(System.Text.RegularExpressions.Regex.Match(System.Text.RegularExpressions.Regex.Match(tProduct, @"{cProducts,\d+}").ToString(), @"\d+").ToString(), out tLen);
                string tProductMess = tProduct.Replace("<!--", "").Replace("-->", "").Replace("${cProducts," + tLen.ToString() + "}", "");
                string where = " and messsort=1 and sort2=0";
                cmd = new SqlCommand("select top " + tLen.ToString() + " * from zenravel_commodity where uid=@uid" + where + " order by num desc", conn);
                cmd.Parameters.AddWithValue("@uid", sUid);
                dr = cmd.ExecuteReader();
                string tAllMess = "";
                string tMessMess = tProductMess;
                while (dr.Read())
                {
                    tProductMess = tMessMess;
                    string tPic = "template/" + sPageStyle + "/images/nopic.gif";
                    if (dr["pic_path"].ToString() != "")
                    {
                        tPic = "/" + dr["pic_path"].ToString();
                    }
                    tProductMess = tProductMess.Replace("${pLink}", "/company/show_" + sUid + "_" + dr["id"].ToString() + ".html");
                    tProductMess = tProductMess.Replace("${pDate}", Convert.ToDateTime(dr["ms_date"].ToString()).ToString("yyyy-MM-dd"));
                    tProductMess = tProductMess.Replace("${pSort}", dr["sort"].ToString());
                    tProductMess = tProductMess.Replace("${pPic}", tPic);
                    tProductMess = tProductMess.Replace("${pPrice}", dr["price"].ToString());

                    //标题处理
                    string tTitle = System.Text.RegularExpressions.Regex.Match(tProductMess, @"\$\{pTitle,[\d]+\}").ToString();
                    if (tTitle != "")
                    {
                        int t1 = 0;
                        int.TryParse(System.Text.RegularExpressions.Regex.Match(tTitle, @"\d+").ToString(), out t1);
                        string t2 = dr["title"].ToString();
                        if (t1 != 0)
                        {
                            t2 = tools.htmlToText(t2);
                            if (t2.Length > t1)
                            {
                                t2 = t2.Substring(0, t1);
                            }
                        }

                        tProductMess = tProductMess.Replace(tTitle, t2);
                    }

                    //内容处理
                    string tContent = System.Text.RegularExpressions.Regex.Match(tProductMess, @"\$\{pContent,[\d]+\}").ToString();
                    if (tContent != "")
                    {
                        int t1 = 0;
                        int.TryParse(System.Text.RegularExpressions.Regex.Match(tContent, @"\d+").ToString(), out t1);
                        string t2 = dr["content"].ToString();
                        if (t1 != 0)
                        {
                            t2 = tools.htmlToText(t2);
                            if (t2.Length > t1)
                            {
                                t2 = t2.Substring(0, t1);
                            }
                        }

                        tProductMess = tProductMess.Replace(tContent, t2);
                    }
                    tAllMess += tProductMess;
                }
                sTz = sTz.Replace(tProduct, tAllMess);
                dr.Close();
            }
            #endregion
     
            // Every reader opened above has been closed by this point, so the connection can be
            // shut down here.
            conn.Close();
            conn.Dispose();
            return sTz;
        }
    }


    /// <summary>
    /// 工具
    /// </summary>
    public class tool
    {
        /// <summary>
        /// 读取并保存请求的字符串，通过POST或GET
        /// </summary>
        /// <param name="name">请求参数的名字</param>
        /// <returns>请求内容</returns>
        public static string requestStr(string name)
        {
            // When a name is present in both places, the form value wins over the query-string
            // value; when it is absent from both, the result is "".
            string resultsStr = "";
            if (HttpContext.Current.Request.QueryString[name] != null)
            {
                resultsStr = HttpContext.Current.Request.QueryString[name].ToString();
            }
            if (HttpContext.Current.Request.Form[name] != null)
            {
                resultsStr = HttpContext.Current.Request.Form[name].ToString();
            }
            // Removes the listed words only when they stand alone: no letter or underscore may
            // come right before them, and no letter, digit or underscore right after. Matching
            // ignores case, and every single quote is removed. Example: "Tom's Select 1and band"
            // becomes "Toms  1 band". The result is then HTML-encoded, so callers receive
            // already-encoded text.
            resultsStr = Regex.Replace(resultsStr, @"(?<![\p{L}_])(?:and|exec|insert|select|delete|update|count|chr|mid|master|truncate|char|declare)(?![\p{L}\d_])|'", "", RegexOptions.IgnoreCase);
            resultsStr = HttpContext.Current.Server.HtmlEncode(resultsStr);
            return resultsStr;
        }

        /// <summary>
        /// 验证请求来自本系统内，通过HTTP_REFERER
        /// </summary>
        /// <returns>HTTP_REFERER是否来自本系统</returns>
        public static bool valiRefer()
        {
            // Returns true only when a referer is present, parses as an absolute URI, and its host
            // string equals SERVER_NAME; the port and path are not compared, and a referer that
            // does not parse gives "".
            if (HttpContext.Current.Request.ServerVariables["HTTP_REFERER"] != null)
            {
                string servname = HttpContext.Current.Request.ServerVariables["SERVER_NAME"].ToString();
                Uri referer;
                string refername = Uri.TryCreate(HttpContext.Current.Request.ServerVariables["HTTP_REFERER"].ToString(), UriKind.Absolute, out referer) ? referer.Host : "";
                if (servname == refername)
                {
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// 产生留言分类的选择列表
        /// </summary>
        /// <param name="sortname">下拉菜单的名字</param>
        public static void showSort(string sortname)
        {
            // Writes the select element straight to the response instead of returning it. Each
            // option value is "parentId,childId". The first child of each parent is shown as
            // "parent┼child" and later children as indented "├child". A parent with no children
            // gets no option, and the leading option has an empty value.
            string stext = "<select name=\"" + sortname + "\">\r\n<option value=\"\">请选择&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</option>\r\n";
            SqlConnection coon = new SqlConnection(ConfigurationManager.ConnectionStrings["connstr"].ToString());
            DataSet ds = new DataSet();
            // Fill opens and closes the connection by itself, so there is no explicit Open or
            // Close; parents are top-level rows (sortid=0), highest sortorder first.
            SqlDataAdapter sda = new SqlDataAdapter("select * from zenravel_sort where sortid=0 order by sortorder desc", coon);
            sda.Fill(ds, "mainSort");
            DataTable table = ds.Tables["mainSort"];
            for (int i = 0; i < table.Rows.Count; i++)
            {
                // One extra query runs for each parent, fetching that parent's children in
                // sortorder order.
                sda = new SqlDataAdapter("select * from zenravel_sort where sortid=" + table.Rows[i]["id"].ToString() + " order by sortorder desc", coon);
                sda.Fill(ds, "tempSort");
                DataTable tabletemp = ds.Tables["tempSort"];
                for (int l = 0; l < tabletemp.Rows.Count; l++)
                {
                    if (l == 0)
                        stext += "<option value=\"" + table.Rows[i]["id"].ToString() + "," + tabletemp.Rows[l]["id"] + "\">" + table.Rows[i]["sortname"] + "┼" + tabletemp.Rows[l]["sortname"] + "</option>\r\n";
                    else
                        stext += "<option value=\"" + table.Rows[i]["id"].ToString() + "," + tabletemp.Rows[l]["id"] + "\">　　├" + tabletemp.Rows[l]["sortname"] + "</option>\r\n";
                }
                // Fill appends rows to an existing table of the same name, so without this Clear
                // the children of earlier parents would be listed again under every later parent.
                ds.Tables["tempSort"].Clear();
            }
            stext += "</select>";
            HttpContext.Current.Response.Write(stext);
        }

        /// <summary>
        /// 生成MD5密文
        /// </summary>
        /// <param name="str">原文</param>
        /// <param name="code">密文长度</param>
        /// <returns>MD5密文</returns>
        public static string md5(string str, int code)
        {
            // The hex digest is lowercased; code 16 returns the 16 characters starting at index 8
            // of the 32-character digest, and any other code returns all 32.
            if (code == 16)
            {
                return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower().Substring(8, 16);
            }
            else
                return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower();
        }

        /// <summary>
        /// 截取一定长度的字符串
        /// </summary>
        /// <param name="str">被截取的字符串</param>
        /// <param name="code">截取的长度</param>
        /// <returns>截得的字符串</returns>
        public static string checkStr(string str, int code)
        {
            // The result can be up to code+3 characters because "..." is appended after cutting; a
            // string exactly code long comes back unchanged without the ellipsis.
            string strResult = "";
            if (str.Length > code)
            {
                strResult = str.Substring(0, code) + "...";
            }
            else
            {
                strResult = str;
            }
            return strResult;
        }

        /// <summary>
        /// 检查留言的置顶是否到期，到期则取消置顶
        /// </summary>
        /// <param name="id">留言的Id</param>
        public static void checkTop(string id)
        {
            // Only removes a pin: if the message's topoverdate is earlier than now, topstate is
            // set to 0 regardless of its current value, and an unknown id changes nothing.
            SqlConnection objConnMsg = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connstr"].ToString());
            SqlCommand objCmdMsg = new SqlCommand("select * from zenravel_mess where id=@id", objConnMsg);
            objCmdMsg.Parameters.AddWithValue("@id", id);
            objConnMsg.Open();
            SqlDataReader dr = objCmdMsg.ExecuteReader();

            bool topover = false;
            if (dr.Read())
            {
                // The date is parsed from the column's string form, so an empty value makes
                // Convert.ToDateTime throw; the comparison uses local server time.
                if (Convert.ToDateTime(dr["topoverdate"].ToString()) < DateTime.Now)
                {
                    topover = true;
                }
            }
            // The reader is closed before the update because both run on the same connection.
            dr.Close();

            if (topover)
            {
                objCmdMsg = new SqlCommand("update zenravel_mess set topstate=0 where id=@id", objConnMsg);
                objCmdMsg.Parameters.AddWithValue("@id", id);
                objCmdMsg.ExecuteNonQuery();
            }

            objCmdMsg.Dispose();
            objConnMsg.Close();
            objConnMsg.Dispose();
        }

        /// <summary>
        /// 根据Id得到留言分类的名称
        /// </summary>
        /// <param name="id">留言分类的Id</param>
        /// <param name="sortid">父分类Id</param>
        /// <returns>留言子分类的名称</returns>
        public static string idToName(string id, out int sortid)
        {
            // A missing id returns "" with sortid 0, which is the same sortid a top-level category
            // has, so callers cannot tell the two apart from sortid alone.
            string result = "";
            sortid = 0;
            SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connstr"].ToString());
            SqlCommand cmd = new SqlCommand("select top 1 * from zenravel_sort where id=@id", conn);
            cmd.Parameters.AddWithValue("@id", id);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                result = dr["sortname"].ToString();
                sortid = Convert.ToInt32(dr["sortid"].ToString());
            }
            dr.Close();
            dr.Dispose();
            cmd.Dispose();
            conn.Close();
            conn.Dispose();
            return result;
        }

        /// <summary>
        /// 根据留言分类的名字查找分类Id
        /// </summary>
        /// <param name="sName">分类的名称</param>
        /// <param name="sSortId">父分类的Id</param>
        /// <returns>分类的Id</returns>
        public static string nameToId(string sName, string sSortId)
        {
            string id = "";
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connstr"].ToString());
            SqlCommand cmd = new SqlCommand("select top 1 * from zenravel_sort where sortname=@sortname and sortid=@sortid", conn);
            // A null name is sent as DBNull; under SQL's default null comparison, "sortname =
            // NULL" matches no row, so the result is "".
            cmd.Parameters.AddWithValue("@sortname", (object)sName ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@sortid", sSortId);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                id = dr["id"].ToString();
            }
            dr.Close();
            cmd.Dispose();
            conn.Close();
            conn.Dispose();
            return id;
        }

        /// <summary>
        /// 根据Id查找行业名称
        /// </summary>
        /// <param name="id">行业的Id</param>
        /// <returns>行业的名称</returns>
        public static string bizIdToName(string id)
        {
            // Returns "" when no industry row has this id.
            string result = "";
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connstr"].ToString());
            SqlCommand cmd = new SqlCommand("select * from zenravel_bizsort where id=@id", conn);
            cmd.Parameters.AddWithValue("@id", id);
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                result = dr["sortname"].ToString();
            }
            dr.Close();
            cmd.Dispose();
            conn.Close();
            conn.Dispose();
            return result;
        }

        /// <summary>
        /// 根据留言的ID，令其置顶
        /// </summary>
        /// <param name="messid">需要置顶的留言的Id</param>
        /// <returns>置顶的文字表述</returns>
        public static string tpoint(int messid)
        {
            bool tpointok = true;
            string result = "";
            string mstitle = "";
            // The cookie is keyed per message id; when it is present, the database is not touched
            // and only the "already supported" text is returned.
            if (HttpContext.Current.Request.Cookies["qth8tpoint" + messid.ToString()] != null)
            {
                tpointok = false;
            }
            if (tpointok)
            {
                int tpend = 10;
                webinfo web = new webinfo();
                // The vote threshold is read from web.s2 and parsed as a whole number.
                int.TryParse(web.s2, out tpend);
                SqlConnection objConnMsg = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connstr"].ToString());
                // The counter is raised before it is read back, so the value compared below
                // already includes this vote.
                SqlCommand objCmdMsg = new SqlCommand("update zenravel_mess set tpoint=tpoint+1 where id=" + messid, objConnMsg);
                objConnMsg.Open();
                objCmdMsg.ExecuteNonQuery();
                objCmdMsg.Dispose();

                objCmdMsg = new SqlCommand("select top 1 tpoint,title from zenravel_mess where id=" + messid, objConnMsg);
                SqlDataReader dr = objCmdMsg.ExecuteReader();

                if (dr.Read())
                {
                    mstitle = dr["title"].ToString();
                    // The pin is set only when the count equals the threshold exactly, so later
                    // votes do not move the end date, yet they still receive the "pinned" text.
                    // Example with threshold 10: the 10th vote sets topstate=1 and an end date
                    // seven days ahead, and the 11th vote only adds one.
                    if (Convert.ToInt16(dr["tpoint"].ToString()) >= tpend)
                    {
                        if (Convert.ToInt16(dr["tpoint"].ToString()) == tpend)
                        {
                            // A second connection is opened because the first one still holds the
                            // open reader.
                            SqlConnection stopObjConnMsg = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connstr"].ToString());
                            stopObjConnMsg.Open();
                            SqlCommand stopObjCmdMsg = new SqlCommand("update zenravel_mess set topstate=1,topoverdate='" + DateTime.Now.AddDays(7) + "' where id=" + messid, stopObjConnMsg);
                            stopObjCmdMsg.ExecuteNonQuery();
                            stopObjCmdMsg.Dispose();
                            stopObjConnMsg.Close();
                            stopObjConnMsg.Dispose();
                        }
                        result = "您支持的信息“" + dr["title"].ToString() + "”已经成功置顶一周，谢谢您的支持。";
                    }
                    else
                    {
                        result = "您成功支持了信息“" + dr["title"].ToString() + "”的置顶行动 ^_^";
                    }
                }
                dr.Close();
                objCmdMsg.Dispose();
                objConnMsg.Close();
                objConnMsg.Dispose();

                // The cookie is written only after a counted vote and expires after one day, after
                // which the same browser can vote on this message again.
                HttpContext.Current.Response.Cookies["qth8tpoint" + messid.ToString()].Value = "1";
                HttpContext.Current.Response.Cookies["qth8tpoint" + messid.ToString()].Expires = DateTime.Now.AddDays(1);
            }
            else
            {
                result = "您已经支持过了，把链接发给其它的好友吧 ^_^";
            }
            return result;
        }
    }
