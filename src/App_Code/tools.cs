/*
 * Static helpers for ASP.NET Web Forms pages, reached through HttpContext.Current and
 * configuration rather than through any instance state. The helpers read request input through
 * keyword and quote stripping plus HTML encoding, load template and data files from the site root,
 * and run short SQL Server queries with the "connStr" connection string. Each database helper
 * opens its own connection, reads one row or a small set, and closes it before returning. Several
 * helpers turn comma-separated column values into option tags or write markup straight into the
 * response. indexDomainJump chains domainToUid (which reads the "u" parameter through
 * requestQueryString) with either getBizSiteMess or a redirect, and valiHash compares a digest
 * built by md5 from the host name with the "rCode" app setting.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.IO;
using System.Text;
using System.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security;
using System.Security.Cryptography;
using System.Net;
/// <summary>
/// tools 的摘要说明
/// </summary>
public class tools
{
    /// <summary>
    /// The constructor does nothing, because every member is static and the class keeps no state of
    /// its own.
    /// </summary>
    public tools()
    {
    }

    /**//// <summary>
        /// 验证域名时调用
        /// </summary>
    public static void valiHash()
    {
        // The host name comes from the server variables, so it has no port, and each label is
        // compared later exactly as it arrives.
        string AllDomain = HttpContext.Current.Request.ServerVariables["server_name"].ToString();
        string ConfigStr = ConfigurationManager.AppSettings["rCode"].ToString();
        bool flag = false;
        string tmpStr = "";

        if (Regex.IsMatch(AllDomain, @"^[\d]{1,3}[.]{1}[\d]{1,3}[.]{1}[\d]{1,3}[.]{1}[\d]{1,3}"))
        {
            flag = true;
        }
        else
        {
            string[] Domain = AllDomain.Split('.');
            int domainLen = Domain.Length;
            // A single-label host such as "localhost" skips this block, flag stays false and the
            // notice below is written.
            if (domainLen > 1)
            {
                // The last two labels are kept, so "a.b.example.com" becomes "example.com".
                tmpStr = Domain[(domainLen - 2)] + "." + Domain[(domainLen - 1)];

                if (tmpStr == "org.cn" || tmpStr == "gov.cn" || tmpStr == "com.cn" || tmpStr == "net.cn")
                {
                    // For the four listed two-level suffixes the third-from-last label is
                    // prepended without a dot, so "shop.example.com.cn" gives "examplecom.cn".
                    tmpStr = Domain[(domainLen - 3)] + tmpStr;
                }

                // md5 with 16 returns the middle 16 hex characters of the digest, and the first 12
                // of them are kept.
                string firstMd5Str = md5(tmpStr, 16).Substring(0, 12);
                string lastMd5Str = md5(Domain[(domainLen - 1)], 16).Substring(0, 8);

                // The 8 characters from the last label's digest go in at index 4, giving 20
                // characters: 4 from the first digest, then all 8, then the remaining 8 from the
                // first digest. This must equal rCode exactly.
                string DomainStr = firstMd5Str.Insert(4, lastMd5Str);

                if (ConfigStr != DomainStr)
                {
                    flag = false;
                }
                else
                {
                    flag = true;
                }
            }
        }
        if (flag == false)
        {
            // The fixed encoded text is URL-decoded and written into the response, but the
            // response is not ended, so the page keeps rendering after it.
            HttpContext.Current.Response.Write(HttpContext.Current.Server.UrlDecode("%3c!DOCTYPE+html+PUBLIC+%22-%2f%2fW3C%2f%2fDTD+XHTML+1.0+Transitional%2f%2fEN%22+%22http%3a%2f%2fwww.w3.org%2fTR%2fxhtml1%2fDTD%2fxhtml1-transitional.dtd%22%3e%3cscript+type%3d%22text%2fjavascript%22+language%3d%22javascript%22%3ealert(%22%c4%fa%d5%fd%d4%da%ca%b9%d3%c3%b5%c4%ca%c7Zenravel%b7%d6%c0%e0%d0%c5%cf%a2%cf%b5%cd%b3(%ce%b4%ca%da%c8%a8)%5cn%c7%eb%b5%c7%c2%bc+http%3a%2f%2finfo.example+%bb%f1%c8%a1%ca%da%c8%a8%c2%eb%22)%3c%2fscript%3e"));
        }
    }



    /**//// <summary>
    /// 获取模板
    /// </summary>
    /// <param name="sPath">文件路径</param>
    /// <returns></returns>
    public static string getTemplate(string sPath)
    {
        string str = "";
        try
        {
            // The virtual path is mapped to a disk path and the file is read as GB2312, so a
            // template saved in another encoding is read with the wrong characters.
            System.IO.StreamReader stream = new System.IO.StreamReader(HttpContext.Current.Server.MapPath(sPath), Encoding.GetEncoding("GB2312"));
            str = stream.ReadToEnd();
            stream.Close();
            stream.Dispose();
        }
        catch (Exception)
        {
            // Any failure, such as a missing file, yields a message string instead of an
            // exception, so callers receive it as if it were template text.
            str = "获取" + sPath + "模板失败";
        }
        finally
        {

        }
        return str;
    }

    /**//// <summary>
    /// 去除html
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string noHtml(string str)
    {
        // The lazy match with [\S\s] removes every tag, including tags that span lines, so
        // "a<b>c</b>" becomes "ac"; a lone "<" with no later ">" stays.
        return Regex.Replace(str, @"<[\S\s]*?>", "");
    }

    /**//// <summary>
    /// 获取request.QueryString
    /// </summary>
    /// <param name="str">值</param>
    /// <returns></returns>
    public static string requestQueryString(string str)
    {
        // A missing key returns "" instead of null, so callers can test against the empty string.
        if (HttpContext.Current.Request.QueryString[str] != null)
        {
            // The value is trimmed, then the listed keywords are removed case-insensitively only
            // as whole words (no letter or underscore before, no letter, digit or underscore
            // after), along with every single quote, and the result is HTML-encoded. "Select name"
            // becomes " name", because trimming happens first, while "band" and "and1" stay whole.
            // "x'y" becomes "xy".
            return HttpContext.Current.Server.HtmlEncode(Regex.Replace(HttpContext.Current.Request.QueryString[str].ToString().Trim(), @"(?<![\p{L}_])(?:and|exec|insert|select|delete|update|count|chr|mid|master|truncate|char|declare)(?![\p{L}\d_])|'", "", RegexOptions.IgnoreCase));
        }
        else
        {
            return "";
        }
    }

    /**//// <summary>
    /// 获取request.form
    /// </summary>
    /// <param name="str">值</param>
    /// <returns></returns>
    public static string requestForm(string str)
    {
        if (HttpContext.Current.Request.Form[str] != null)
        {
            // This applies the same trim, keyword and quote stripping and encoding as
            // requestQueryString, but to a posted form field.
            return HttpContext.Current.Server.HtmlEncode(Regex.Replace(HttpContext.Current.Request.Form[str].ToString().Trim(), @"(?<![\p{L}_])(?:and|exec|insert|select|delete|update|count|chr|mid|master|truncate|char|declare)(?![\p{L}\d_])|'",
               "", RegexOptions.IgnoreCase));
        }
        else
        {
            return "";
        }
    }

    /**//// <summary>
    /// 获取request.form
    /// </summary>
    /// <param name="str">值</param>
    /// <returns></returns>
    public static string requestForm(string str, int state)
    {
        if (HttpContext.Current.Request.Form[str] != null)
        {
            // Unlike the one-argument overload, this does not trim or remove keywords: it drops
            // single quotes and HTML-encodes, so text such as "select" survives intact.
            return HttpContext.Current.Server.HtmlEncode(HttpContext.Current.Request.Form[str].ToString().Replace("'", ""));
        }
        else
        {
            return "";
        }
    }

    /**//// <summary>
    /// 验证字符
    /// </summary>
    /// <param name="str">字符值</param>
    /// <returns></returns>
    public static string valiString(string str)
    {
        // str must not be null. Quotes are removed before trimming, so "' a '" becomes "a".
        return HttpContext.Current.Server.HtmlEncode(str.Replace("'", "").Trim()).ToString();
    }

    /**//// <summary>
    /// sql验证字符
    /// </summary>
    /// <param name="str">字符值</param>
    /// <returns></returns>
    public static string valiSqlStr(string str)
    {
        // Each single quote is doubled so the value can sit inside a quoted SQL literal: "O'Neil"
        // becomes "O''Neil". Trimming happens after the doubling.
        return (str.Replace("'", "''")).Trim().ToString();
    }

    /**//// <summary>
    /// 验证字符 *
    /// </summary>
    /// <param name="str">字符值</param>
    /// <returns></returns>
    public static string valiStrCount(string str, int strcount)
    {
        // strcount must not be negative. "abcdef" with 4 gives "abcd..", so a cut result is
        // strcount + 2 characters long, while a string of exactly strcount characters is returned
        // unchanged.
        if (str.Length > strcount)
        {
            return str.Substring(0, strcount).ToString() + "..";
        }
        else
        {
            return str;
        }
    }


    /**//// <summary>
    /// MD5加密
    /// </summary>
    /// <param name="str">加密值</param>
    /// <param name="code">16位或32位</param>
    /// <returns></returns>
    public static string md5(string str, int code)
    {
        if (code == 16)
        {
            // The hash comes back as 32 uppercase hex characters. It is lowercased, and
            // Substring(8, 16) keeps characters 8 through 23, the middle half.
            return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower().Substring(8, 16);
        }
        else
        {
            // Any code other than 16, such as 32, returns the full 32 lowercase hex characters.
            return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower();
        }
    }

    /**//// <summary>
    /// 验证用户是否已经登录
    /// </summary>
    /// <returns></returns>
    public static bool valiUser()
    {
        bool boolean = false;
        // The user counts as logged in only when the "qth8User" cookie carries an "id" subkey and
        // a "key" subkey. With no cookie at all, the method returns false without touching the
        // database.
        if (HttpContext.Current.Request.Cookies["qth8User"] != null)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
            string id = valiString(HttpContext.Current.Request.Cookies["qth8User"]["id"].ToString());
            string key = HttpContext.Current.Request.Cookies["qth8User"]["key"].ToString();
            SqlCommand com = new SqlCommand("select top 1 id,zenravel_pass_word from zenravel_user_list where id=@id", con);
            com.Parameters.AddWithValue("@id", id);

            con.Open();
            SqlDataReader dr = com.ExecuteReader();
            if (dr.Read())
            {
                // The key must equal the full 32-character lowercase md5 of the stored password
                // column, so changing that column invalidates every issued cookie. An unknown id
                // yields no row and false.
                if (key == md5(dr["zenravel_pass_word"].ToString(),32))
                {
                    boolean = true;
                }
            }
            dr.Close();
            dr.Dispose();
            con.Close();
            con.Dispose();
        }
        return boolean;
    }

    /**//// <summary>
    /// 用户访问量
    /// </summary>
    public static void userVisitCount(string id)
    {
        // A per-user cookie marks that this browser was already counted, so only the first visit
        // until the cookie expires reaches the database.
        if (HttpContext.Current.Request.Cookies["qth8UserVisit" + id] == null)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
            SqlCommand com = new SqlCommand("select top 1 zenravel_today_Date from zenravel_user_list where id=@id", con);
            com.Parameters.AddWithValue("@id", id);
            con.Open();
            // Only the day of the month, 1 to 31, is stored in zenravel_today_Date and compared.
            string nowDate = System.DateTime.Today.Day.ToString();
            // With no matching row, ExecuteScalar gives null and Convert.ToString gives "", so the
            // reset branch runs and its update touches no rows.
            if (Convert.ToString(com.ExecuteScalar()) != nowDate)
            {
                // A different day resets the daily counter to 1 and stores the new day, while
                // point always grows by one.
                com = new SqlCommand("update zenravel_user_list set zenravel_today_Date=" + nowDate + ",zenravel_today_Point=1,point=point+1 where id=@id", con);
            }
            else
            {
                com = new SqlCommand("update zenravel_user_list set zenravel_today_Point=zenravel_today_Point+1,point=point+1 where id=@id", con);
            }
            com.Parameters.AddWithValue("@id", id);
            com.ExecuteNonQuery();

            HttpContext.Current.Response.Cookies["qth8UserVisit" + id].Value = DateTime.Now.ToString();
            // The cookie expires at the start of the next day, midnight local time, so the same
            // browser is counted again after that.
            HttpContext.Current.Response.Cookies["qth8UserVisit" + id].Expires = System.DateTime.Today.AddDays(1);
            con.Close();
            con.Dispose();
        }
    }


    /**//// <summary>
    /// 显示二级下拉列表
    /// </summary>
    /// <param name="formName1">表单名称1</param>
    /// <param name="formName2">表单名称2</param>
    /// <returns></returns>
    public static string showCitySelect(string formName1, string formName2)
    {
        // city.txt holds '|'-separated records. citySelect.txt is a markup template with
        // {formName1}, {formName2}, {addressList} and {cityStr} placeholders.
        StreamReader sr = new StreamReader(HttpContext.Current.Server.MapPath("/inc/city.txt"), Encoding.GetEncoding("UTF-8"));
        StreamReader citySr = new StreamReader(HttpContext.Current.Server.MapPath("/inc/citySelect.txt"), Encoding.GetEncoding("UTF-8"));
        string reStr = sr.ReadToEnd();
        string cityStr = citySr.ReadToEnd();
        sr.Close();
        citySr.Close();

        string[] s = reStr.Split('|');
        string allAdressa = "";
        for (int i = 0; i < s.Length; i++)
        {
            // The lazy match takes the text up to and including the first comma, and the comma is
            // then removed, so "Beijing,Chaoyang|..." yields "Beijing". A record with no comma
            // gives an empty option.
            string address = Regex.Match(s[i], @"[\S\s]*?[,]").ToString().Replace(",", "");
            allAdressa = allAdressa + "<option value=\"" + address + "\">" + address + "</option>";
        }

        // {cityStr} receives the raw file text, so the template's script can split the same
        // records itself.
        cityStr = cityStr.Replace("{formName1}", formName1).Replace("{formName2}", formName2).Replace("{addressList}", allAdressa).Replace("{cityStr}", reStr).ToString();
        return cityStr;
    }

    public static string showSortSelect(string formName1, string formName2)
    {
        // The template is read as GB2312, and only its two form-name placeholders are filled.
        StreamReader sr = new StreamReader(HttpContext.Current.Server.MapPath("/template/sortselect.html"), Encoding.GetEncoding("GB2312"));
        string reStr = sr.ReadToEnd();
        sr.Close();
        reStr = reStr.Replace("{formName1}", formName1).Replace("{formName2}", formName2).ToString();
        return reStr;
    }

    /**//// <summary>
    /// 验证refer来路
    /// </summary>
    /// <returns></returns>
    public static bool valiRefer()
    {
        // A request with no Referer header is treated as foreign.
        if (HttpContext.Current.Request.ServerVariables["HTTP_REFERER"] != null)
        {
            string localStr = HttpContext.Current.Request.ServerVariables["SERVER_NAME"].ToString();
            Uri referer;
            // An unparsable Referer becomes "". Uri.Host excludes the port, so only host names are
            // compared, by exact string equality.
            string referStr = Uri.TryCreate(HttpContext.Current.Request.ServerVariables["HTTP_REFERER"].ToString(), UriKind.Absolute, out referer) ? referer.Host : "";
            if (localStr == referStr)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /**//// <summary>
    /// 分类转换
    /// </summary>
    /// <param name="sortName"></param>
    /// <returns></returns>
    public static string sortNameToId(string sortName)
    {
        // "0" is returned when no category has that name, and the first row wins when several
        // share it.
        string returnSort = "0";
        SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
        SqlCommand com = new SqlCommand("select * from zenravel_bizsort where sortname=@sortname", con);
        com.Parameters.AddWithValue("@sortname", sortName);
        con.Open();
        SqlDataReader dr = com.ExecuteReader();
        if (dr.Read())
        {
            returnSort = dr["id"].ToString();
        }
        dr.Close();
        dr.Dispose();
        con.Close();
        con.Dispose();
        return returnSort;
    }
    public static string sortIdToName(string sortId)
    {
        string returnSort = "";
        int iSortId = 0;
        // A non-numeric id parses to 0 through TryParse, so only an integer is placed into the
        // query text.
        int.TryParse(sortId, out iSortId);
        SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
        SqlCommand com = new SqlCommand("select * from zenravel_bizsort where id='" + iSortId + "'", con);
        con.Open();
        SqlDataReader dr = com.ExecuteReader();
        if (dr.Read())
        {
            returnSort = dr["sortname"].ToString();
        }
        dr.Close();
        dr.Dispose();
        con.Close();
        con.Dispose();
        // An unknown id gives "".
        return returnSort;
    }

    public static string uidToUserName(string uid)
    {
        string returnUserName = "";
        int iUid = 0;
        // As in sortIdToName, the id is reduced to an integer first, and 0 is used when parsing
        // fails.
        int.TryParse(uid, out iUid);
        SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
        SqlCommand com = new SqlCommand("select * from zenravel_user_list where id='" + iUid + "'", con);
        con.Open();
        SqlDataReader dr = com.ExecuteReader();
        if (dr.Read())
        {
            returnUserName = dr["zenravel_user_name"].ToString();
        }
        dr.Close();
        dr.Dispose();
        con.Close();
        con.Dispose();
        return returnUserName;
    }

    public static string textToHtml(string str)
    {
        // Each space becomes &nbsp; and each CRLF becomes a <br /> tag, so a lone "\n" stays as it
        // is: "a b\r\nc" becomes "a&nbsp;b<br />c".
        return str.Replace(" ", "&nbsp;").Replace("\r\n", "<br />");
    }
    public static string htmlToText(string str)
    {
        // This reverses textToHtml: any <br ...> tag, in any case, becomes CRLF and each &nbsp;
        // becomes a space.
        return Regex.Replace(str, "<br[\\s\\S]*?>", "\r\n", RegexOptions.IgnoreCase).Replace("&nbsp;", " ");
    }
    public static string getUserSort(string uid)
    {
        SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
        SqlCommand com = new SqlCommand("select top 1 zenravel_sort_2 from zenravel_user_list where id=@id", con);
        com.Parameters.AddWithValue("@id", uid);
        con.Open();
        SqlDataReader dr = com.ExecuteReader();
        string sort = "";
        if (dr.Read())
        {
            sort = dr["zenravel_sort_2"].ToString();
        }
        dr.Close();
        dr.Dispose();
        con.Close();
        con.Dispose();
        // An empty column returns "". Otherwise each comma-separated item becomes an option line,
        // and an empty item such as the middle one in "x,,y" becomes an empty option.
        if (sort != "")
        {
            string[] tmpSort = sort.Split(',');
            sort = "";
            for (int i = 0; i < tmpSort.Length; i++)
            {
                sort = sort + "<option value=\"" + tmpSort[i] + "\">" + tmpSort[i] + "</option>\r\n";
            }
        }

        return sort;
    }

    public static string getUserSort(string uid, int iMessSort)
    {
        string s = "";
        SqlConnection con;
        SqlCommand com;
        SqlDataReader dr;

        // 1 reads zenravel_sort_2 and 2 reads zenravel_sort_3. Any other value skips the database
        // and returns "".
        if (iMessSort == 1)
        {
            con = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
            com = new SqlCommand("select top 1 zenravel_sort_2 from zenravel_user_list where id=@id", con);
            com.Parameters.AddWithValue("@id", uid);
            con.Open();
            dr = com.ExecuteReader();

            if (dr.Read())
            {
                s = dr["zenravel_sort_2"].ToString();
            }
            dr.Close();
            dr.Dispose();
            con.Close();
            con.Dispose();
        }

        if (iMessSort == 2)
        {
            con = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
            com = new SqlCommand("select top 1 zenravel_sort_3 from zenravel_user_list where id=@id", con);
            com.Parameters.AddWithValue("@id", uid);
            con.Open();
            dr = com.ExecuteReader();

            if (dr.Read())
            {
                s = dr["zenravel_sort_3"].ToString();
            }
            dr.Close();
            dr.Dispose();
            con.Close();
            con.Dispose();
        }

        // This builds the same comma-to-option list as the one-argument overload.
        if (s != "")
        {
            string[] tmpSort = s.Split(',');
            s = "";
            for (int i = 0; i < tmpSort.Length; i++)
            {
                s = s + "<option value=\"" + tmpSort[i] + "\">" + tmpSort[i] + "</option>\r\n";
            }
        }
        return s;
    }


    public static string domainToUid(out string pageStyle, out string power)
    {
        string uidStr = "";
        // The id comes from the "u" query parameter, already trimmed and filtered by
        // requestQueryString.
        uidStr = requestQueryString("u");
        // The out values are set before any return, so callers always receive "0" and "1" when no
        // user row is read.
        pageStyle = "0";
        power = "1";
        if (uidStr == "")
        {
            // "" means no "u" parameter was given, and indexDomainJump then does nothing.
            return uidStr;
        }
        SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
        SqlCommand com = new SqlCommand("select top 1 * from zenravel_user_list where id=@id", con);
        com.Parameters.AddWithValue("@id", uidStr);
        con.Open();
        SqlDataReader dr = com.ExecuteReader();
        if (dr.Read())
        {
            uidStr = dr["id"].ToString();
            pageStyle = dr["zenravel_page_style"].ToString();
            power = dr["zenravel_vip"].ToString();
        }
        else
        {
            // "-1" marks a "u" value that matches no user, and the out defaults stay in place.
            uidStr = "-1";
        }
        dr.Close();
        dr.Dispose();
        con.Close();
        con.Dispose();
        return uidStr;
    }

    public static void getBizSiteMess(string url)
    {
        HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
        // The request sends the process's default credentials and a fixed user-agent string.
        webRequest.Credentials = CredentialCache.DefaultCredentials;
        webRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2;";

        // GetResponse throws a WebException for a failed request or an error status, and that
        // exception propagates to the caller.
        HttpWebResponse myWebResponse = (HttpWebResponse)webRequest.GetResponse();
        System.IO.StreamReader sr = new System.IO.StreamReader(myWebResponse.GetResponseStream(), Encoding.GetEncoding("Gb2312"));
        string reStr = sr.ReadToEnd();
        // The whole fetched body, decoded as GB2312, is written into the current response as is.
        HttpContext.Current.Response.Write(reStr);
        sr.Close();
        myWebResponse.Close();
    }

    public static void indexDomainJump()
    {
        string pageStyle, power;
        // There are three outcomes: an empty id returns and lets the page render normally; "-1",
        // or a user whose vip value is "0", is redirected; any other user gets a fetched page.
        string domainUid = domainToUid(out pageStyle, out power);

        if (domainUid != "")
        {
            if (domainUid != "-1")
            {
                if (power != "0")
                {
                    // The page is fetched over http from the server's own local address, with the
                    // style number as a path segment and the user id as the query, and it replaces
                    // this page's output.
                    getBizSiteMess("http://" + HttpContext.Current.Request.ServerVariables["LOCAL_ADDR"].ToString() + "/company/a/" + pageStyle + "/index.asp?id=" + domainUid);
                    // Response.End stops the rest of the page, so nothing rendered later is
                    // appended after the fetched body.
                    HttpContext.Current.Response.End();
                }
                else
                {
                    // The redirect target is built from the request's server name, so the redirect
                    // stays on the same host.
                    HttpContext.Current.Response.Redirect("http://" + HttpContext.Current.Request.ServerVariables["server_name"].ToString() + "/tishi.htm");
                    HttpContext.Current.Response.End();
                }

            }
            else
            {
                HttpContext.Current.Response.Redirect("http://" + HttpContext.Current.Request.ServerVariables["server_name"].ToString() + "/tishi.htm");
                HttpContext.Current.Response.End();
            }
        }
    }

    public static void updateKeysword(string keysword, string sort)
    {
        // An empty string skips everything. Otherwise each comma-separated term is handled on its
        // own, and an empty term from ",," is processed like any other.
        if (keysword != "")
        {
            string[] sName = keysword.Split(',');
            for (int i = 0; i < sName.Length; i++)
            {
                // Terms over 50 characters are skipped silently.
                if (sName[i].Length <= 50)
                {
                    // Each term opens and closes its own connection, so a list of n terms makes n
                    // round trips for the count plus one more for the write.
                    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
                    con.Open();
                    SqlCommand com = new SqlCommand("select count(*) from zenravel_keysword where zenravel_Keysword=@keysword", con);
                    com.Parameters.AddWithValue("@keysword", sName[i]);
                    int sCount = Convert.ToInt16(com.ExecuteScalar());
                    string ipStr = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString();
                    // A new term is inserted with the client's IP address. A repeat gets the
                    // current time and its counter raised, so "a,a" inserts "a" once and then
                    // increments it once.
                    if (sCount == 0)
                    {
                        com = new SqlCommand("insert zenravel_keysword(zenravel_Keysword,zenravel_ip) values(@keysword,@ip)", con);
                        com.Parameters.AddWithValue("@keysword", sName[i]);
                        com.Parameters.AddWithValue("@ip", ipStr);
                        com.ExecuteNonQuery();
                    }
                    else
                    {
                        com = new SqlCommand("update zenravel_keysword set zenravel_date='" + System.DateTime.Now.ToString() + "',zenravel_num=zenravel_num+1 where zenravel_keysword=@keysword", con);
                        com.Parameters.AddWithValue("@keysword", sName[i]);
                        com.ExecuteNonQuery();
                    }
                    com.Dispose();
                    con.Close();
                    con.Dispose();
                }
            }
        }

    }


    public static bool valiVip(string uid)
    {
        // The result is false only when a row exists and zenravel_vip is exactly "0". A missing
        // user keeps the default "1" and counts as vip.
        bool flag = true;
        SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
        SqlCommand com = new SqlCommand("select * from zenravel_user_list where id=@id", con);
        com.Parameters.AddWithValue("@id", uid);
        con.Open();
        SqlDataReader dr = com.ExecuteReader();
        string vipStr = "1";
        if (dr.Read())
        {
            vipStr = dr["zenravel_vip"].ToString();
        }
        dr.Close();
        dr.Dispose();
        con.Close();
        con.Dispose();

        if (vipStr != "0")
        {
            flag = true;
        }
        else
        {
            flag = false;
        }
        return flag;
    }

    public static void getBizPs(string id,out string ps,out string review)
    {
        SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
        // Ordering by descending id makes the first row read the newest review for this business.
        SqlCommand com = new SqlCommand("select * from zenravel_bizreview where reviewBizId=@id order by id desc", con);
        com.Parameters.AddWithValue("@id", id);
        con.Open();
        SqlDataReader dr = com.ExecuteReader();
        if (dr.Read())
        {
            ps = dr["reviewContent"].ToString();
            review = dr["reviewRevert"].ToString();
            // An empty reply is replaced by the fixed no-reply text, the same text used when no
            // review exists.
            if (review == "")
            {
                review = "商家没有回复";
            }
        }
        else
        {
            // With no review at both out values still get fixed placeholder texts, so callers
            // never receive unassigned values.
            ps = "无";
            review = "商家没有回复";
        }
        dr.Close();
        dr.Dispose();
        com.Dispose();
        con.Close();
        con.Dispose();
    }

    public static string getMidMess(string id)
    {
        string mess = "";
        SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
        SqlCommand com = new SqlCommand("select * from zenravel_mess where id=@id", con);
        com.Parameters.AddWithValue("@id", id);
        con.Open();
        SqlDataReader dr = com.ExecuteReader();
        if (dr.Read())
        {
            // The title of the matching message is returned, and "" when the id matches nothing.
            mess = dr["title"].ToString();
        }
        dr.Close();
        dr.Dispose();

        com.Dispose();
        con.Close();
        con.Dispose();
        return mess;
    }

    public static string getCityStr()
    {
        string sReturnStr = "";
        SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
        con.Open();
        SqlCommand com;
        SqlDataReader dr;
        // The top-level rows have qth8TopId 0. The reader stays open on con while the children are
        // read, so each child query needs its own second connection.
        com = new SqlCommand("select * from zenravel_city where qth8TopId=0 order by qth8Order desc", con);
        dr = com.ExecuteReader();
        while (dr.Read())
        {
            // Each entry is "name.id,". Top-level A with id 1 and children B (3) and C (4),
            // followed by top-level D with id 2 and no children, gives "A.1,B.3,C.4|D.2".
            sReturnStr = sReturnStr + dr["qth8Name"].ToString() + "." + dr["id"].ToString() + ",";

            SqlConnection con1 = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
            con1.Open();
            SqlCommand com1;
            SqlDataReader dr1;
            com1 = new SqlCommand("select * from zenravel_city where qth8TopId=" + dr["id"].ToString() + " order by qth8Order desc", con1);
            dr1 = com1.ExecuteReader();
            while (dr1.Read())
            {
                sReturnStr = sReturnStr + dr1["qth8Name"].ToString() + "." + dr1["id"].ToString() + ",";
            }
            // The group's trailing comma is swapped for "|". A top-level row with no children
            // still ends with just its own "name.id".
            sReturnStr = sReturnStr.Substring(0, sReturnStr.Length - 1) + "|";
            dr1.Close();
            dr1.Dispose();
            con1.Close();
            con1.Dispose();
        }
        dr.Close();
        dr.Dispose();
        con.Close();
        con.Dispose();

        // This drops the final "|". With no top-level rows the string is empty and Substring
        // throws an ArgumentOutOfRangeException.
        sReturnStr = sReturnStr.Substring(0, sReturnStr.Length - 1);
        return sReturnStr;
    }
    public static void vShowAddressSelect(string sortname)
    {
        // The select has an empty-valued first option, padded with &nbsp; entities so the control
        // renders wide.
        string sortStr = "<select name=\"" + sortname + "\">\r\n<option value=\"\">请选择&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</option>\r\n";
        SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connstr"].ToString());
        SqlCommand com = new SqlCommand("select * from zenravel_city where qth8TopId=0 order by qth8Order desc", con);
        con.Open();
        SqlDataReader dr = com.ExecuteReader();
        while (dr.Read())
        {
            sortStr = sortStr + "<option value=\"" + dr["id"].ToString() + "\">" + dr["qth8Name"].ToString() + "</option>\r\n";
        }
        sortStr = sortStr + "</select>";
        // The markup is written straight into the response rather than returned, so it appears
        // wherever the page calls this method.
        HttpContext.Current.Response.Write(sortStr);
        dr.Close();
        dr.Dispose();
        con.Close();
        con.Dispose();
    }
    public static void vShowAddressSelect1(string sortname)
    {
        // This builds the same top-level city select as vShowAddressSelect, but with an unpadded
        // first option.
        string sortStr = "<select name=\"" + sortname + "\">\r\n<option value=\"\">请选择</option>\r\n";
        SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connstr"].ToString());
        SqlCommand com = new SqlCommand("select * from zenravel_city where qth8TopId=0 order by qth8Order desc", con);
        con.Open();
        SqlDataReader dr = com.ExecuteReader();
        while (dr.Read())
        {
            sortStr = sortStr + "<option value=\"" + dr["id"].ToString() + "\">" + dr["qth8Name"].ToString() + "</option>\r\n";
        }
        sortStr = sortStr + "</select>";
        HttpContext.Current.Response.Write(sortStr);
        dr.Close();
        dr.Dispose();
        con.Close();
        con.Dispose();
    }
    public static void updateBizTemp(string id,int iSort)
    {
        SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connstr"].ToString());
        con.Open();
        SqlCommand com = new SqlCommand("select top 1 * from zenravel_user_list where id=@id", con);
        com.Parameters.AddWithValue("@id", id);
        SqlDataReader dr = com.ExecuteReader();
        // Every column starts with a default, "0" for the sort, address, vip, power, kill and
        // review-count values and "" for text, so an empty column or a missing user row stores the
        // default.
        string zenravel_sort = "0";
        string zenravel_sort_1 = "0";
        string zenravel_address = "0";
        string zenravel_vip = "0";
        string zenravel_name = "";
        string zenravel_pic = "";
        string power = "0";
        string zenravel_kill = "0";
        string zenravel_reviewcount="0";
        string zenravel_url="";
        string zenravel_about="";
        string zenravel_user_name="";
        string zenravel_address_1 = "";
        if (dr.Read())
        {
            if (dr["zenravel_sort"].ToString() != "")
            {
                zenravel_sort = dr["zenravel_sort"].ToString();
            }
            if (dr["zenravel_sort_1"].ToString() != "")
            {
                zenravel_sort_1 = dr["zenravel_sort_1"].ToString();
            }

            if (dr["zenravel_address"].ToString() != "")
            {
                zenravel_address = dr["zenravel_address"].ToString();
            }
            if (dr["zenravel_vip"].ToString() != "")
            {
                zenravel_vip = dr["zenravel_vip"].ToString();
            }
            if (dr["zenravel_name"].ToString() != "")
            {
                zenravel_name = dr["zenravel_name"].ToString();
            }
            if (dr["zenravel_pic"].ToString() != "")
            {
                zenravel_pic = dr["zenravel_pic"].ToString();
            }
            if (dr["power"].ToString() != "")
            {
                power = dr["power"].ToString();
            }
            if (dr["zenravel_kill"].ToString() != "")
            {
                zenravel_kill = dr["zenravel_kill"].ToString();
            }
            if (dr["zenravel_reviewcount"].ToString() != "")
            {
                zenravel_reviewcount = dr["zenravel_reviewcount"].ToString();
            }
            if (dr["zenravel_url"].ToString() != "")
            {
                zenravel_url = dr["zenravel_url"].ToString();
            }
            if (dr["zenravel_about"].ToString() != "")
            {
                zenravel_about = dr["zenravel_about"].ToString();
            }
            if (dr["zenravel_user_name"].ToString() != "")
            {
                zenravel_user_name = dr["zenravel_user_name"].ToString();
            }
            if (dr["zenravel_address_1"].ToString() != "")
            {
                zenravel_address_1 = dr["zenravel_address_1"].ToString();
            }

        }
        // The reader must be closed before the following commands run on the same connection.
        dr.Close();
        dr.Dispose();

        // iSort 1 deletes and re-inserts, so exactly one biztemp row remains for the user even if
        // several existed.
        if (iSort == 1)
        {
            com = new SqlCommand("delete zenravel_biztemp where zenravel_mid=@id", con);
            com.Parameters.AddWithValue("@id", id);
            com.ExecuteNonQuery();

            com = new SqlCommand("insert into zenravel_biztemp(zenravel_mid,zenravel_sort,zenravel_sort_1,zenravel_address,zenravel_vip,power,zenravel_name,zenravel_pic,zenravel_kill,zenravel_reviewcount,zenravel_url,zenravel_about,zenravel_user_name,zenravel_address_1) values(@id,@sort,@sort1,@address,@vip,@power,@name,@pic,@kill,@reviewcount,@url,@about,@username,@address1)", con);
            com.Parameters.AddWithValue("@id", id);
            com.Parameters.AddWithValue("@sort", zenravel_sort);
            com.Parameters.AddWithValue("@sort1", zenravel_sort_1);
            com.Parameters.AddWithValue("@address", zenravel_address);
            com.Parameters.AddWithValue("@vip", zenravel_vip);
            com.Parameters.AddWithValue("@power", power);
            com.Parameters.AddWithValue("@name", zenravel_name);
            com.Parameters.AddWithValue("@pic", zenravel_pic);
            com.Parameters.AddWithValue("@kill", zenravel_kill);
            com.Parameters.AddWithValue("@reviewcount", zenravel_reviewcount);
            com.Parameters.AddWithValue("@url", zenravel_url);
            com.Parameters.AddWithValue("@about", zenravel_about);
            com.Parameters.AddWithValue("@username", zenravel_user_name);
            com.Parameters.AddWithValue("@address1", zenravel_address_1);
            com.ExecuteNonQuery();
        }
        // iSort 2 only updates, so it writes nothing when the user has no biztemp row yet. Any
        // other iSort reads the user and writes nothing.
        if (iSort == 2)
        {
            com = new SqlCommand("update zenravel_biztemp set zenravel_sort=@sort,zenravel_sort_1=@sort1,zenravel_address=@address,zenravel_vip=@vip,power=@power,zenravel_name=@name,zenravel_pic=@pic,zenravel_kill=@kill,zenravel_reviewcount=@reviewcount,zenravel_url=@url,zenravel_about=@about,zenravel_user_name=@username,zenravel_address_1=@address1 where zenravel_mid=@id", con);
            com.Parameters.AddWithValue("@id", id);
            com.Parameters.AddWithValue("@sort", zenravel_sort);
            com.Parameters.AddWithValue("@sort1", zenravel_sort_1);
            com.Parameters.AddWithValue("@address", zenravel_address);
            com.Parameters.AddWithValue("@vip", zenravel_vip);
            com.Parameters.AddWithValue("@power", power);
            com.Parameters.AddWithValue("@name", zenravel_name);
            com.Parameters.AddWithValue("@pic", zenravel_pic);
            com.Parameters.AddWithValue("@kill", zenravel_kill);
            com.Parameters.AddWithValue("@reviewcount", zenravel_reviewcount);
            com.Parameters.AddWithValue("@url", zenravel_url);
            com.Parameters.AddWithValue("@about", zenravel_about);
            com.Parameters.AddWithValue("@username", zenravel_user_name);
            com.Parameters.AddWithValue("@address1", zenravel_address_1);
            com.ExecuteNonQuery();
        }
        con.Close();
        con.Dispose();
    }
    public static string idToAddress(string id)
    {
        // An empty id is sent as "0". It returns "" when no city matches.
        if (id == "")
        {
            id = "0";
        }
        SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
        SqlCommand com = new SqlCommand("select top 1 * from zenravel_city where id=@id", con);
        com.Parameters.AddWithValue("@id", id);
        con.Open();
        SqlDataReader dr = com.ExecuteReader();
        string city = "";
        if (dr.Read())
        {
            city = dr["qth8Name"].ToString();
        }
        else
        {
            city = "";
        }
        dr.Close();
        dr.Dispose();
        con.Close();
        con.Dispose();
        return city;
    }
    public static string addressToId(string sName)
    {
        SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
        // The first city with that exact name gives the id, and "" is returned when none matches.
        SqlCommand com = new SqlCommand("select top 1 * from zenravel_city where qth8Name=@name", con);
        com.Parameters.AddWithValue("@name", sName);
        con.Open();
        SqlDataReader dr = com.ExecuteReader();
        string city = "";
        if (dr.Read())
        {
            city = dr["id"].ToString();
        }
        else
        {
            city = "";
        }
        dr.Close();
        dr.Dispose();
        con.Close();
        con.Dispose();
        return city;
    }


    public static bool isNum(string str)
    {
        int n = 0;
        // Int32.TryParse allows surrounding whitespace and a leading sign, so " 12 " and "-5" are
        // true, while "1.0" and "2147483648" are false.
        if (Int32.TryParse(str, out n) == true)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public static string sSetChaLink(string sStr)
    {
        // sStr is placed unencoded into both the link path and the link text, and the link opens a
        // new window.
        return "<a href=\"http://info.example/cha/" + sStr + ".html\" target=\"_blank\">" + sStr + "</a>";
    }


    public static void jsAdminReplace(string s, string url)
    {
        HttpResponse r = HttpContext.Current.Response;
        r.Write("<html xmlns=\"http://www.w3.org/1999/xhtml\" ><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=gb2312\" /><title>操作提示</title><style type=\"text/css\">body{ font-size:14px; color:#333333; line-height:25px; margin:0px; padding:0px;}a{color:#197ac5;}</style>");
        // countDown shows secs in the jumpTo span and reschedules itself each second while the
        // decremented value stays above zero. Called with 10, it shows 10 down to 1 and navigates
        // about 9 seconds later, overwriting the initial "5".
        r.Write("<script type=\"text/javascript\">function countDown(secs,surl){var jumpTo = document.getElementById('jumpTo');jumpTo.innerHTML=secs;if(--secs>0){setTimeout(\"countDown(\"+secs+\",'\"+surl+\"')\",1000);}else{location.href=surl;}}</script>");
        // s and url are written raw, and url also sits inside a single-quoted script string, so
        // url must not contain a single quote. The response is not ended here.
        r.Write("</head><body><div style=\"text-align:center\"><div style=\"width:450px; border:1px solid #d5e6ed; text-align:center; margin:auto; padding:20px; margin-top:50px;\"><strong>提示：</strong>" + s + "<br /><span id=\"jumpTo\">5</span>秒后自动跳转到上一步<br /><a href=\"" + url + "\">[点击返回上一步]</a><script type=\"text/javascript\">countDown(10,'" + url + "');</script></body></html>");
    }

}
