/*
 * Drives the admin area end to end through the shared SiteFixture: each test logs in as admin with
 * its own Browser, posts forms or calls action.aspx, then checks both the returned HTML or
 * redirect and the rows read straight from the database with site.Scalar. Tests seed their own
 * rows through site.Exec and give them distinctive names such as AdminBulk or AdminRevA, so
 * lookups by name find only their rows. Several tests address rows by id + 1 or id + 2, so they
 * rely on back-to-back inserts getting consecutive ids. Membership in the "site" collection keeps
 * these tests from running in parallel with each other, as xUnit does for one collection.
 */
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

[Collection("site")]
public class AdminTests
{
    readonly SiteFixture site;
    public AdminTests(SiteFixture site) { this.site = site; }

    async Task<Browser> Admin()
    {
        var b = site.Browser();
        var r = await b.Post("/acad/login.aspx", new() { ["us"] = "admin", ["ps"] = "admin888" });
        Assert.Contains("index.aspx", r.Body);
        return b;
    }

    // The fields a browser would post from a server form: inputs (checked boxes only), textareas, the clicked button.
    static Dictionary<string, string> Form(string html, string button)
    {
        var f = new Dictionary<string, string>();
        // Reads one attribute by regex, requiring whitespace before its name so a longer attribute
        // ending in the same name does not match; the value is HTML-decoded, and null means the
        // attribute is absent.
        string A(string tag, string n) { var m = Regex.Match(tag, "\\s" + n + "=\"([^\"]*)\""); return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null; }
        foreach (Match m in Regex.Matches(html, "<input[^>]*>"))
        {
            string t = m.Value, name = A(t, "name"), type = A(t, "type") ?? "text";
            // Unnamed inputs, file inputs and every submit button except the clicked one are left
            // out, as a browser would leave them out; select lists are never gathered, so callers
            // set those fields themselves.
            if (name == null || type == "file" || (type == "submit" && name != button)) continue;
            if ((type == "checkbox" || type == "radio") && !t.Contains("checked")) continue;
            // A checked box without a value posts "on", as browsers send; any other input without
            // a value posts an empty string.
            f[name] = A(t, "value") ?? (type == "checkbox" ? "on" : "");
        }
        foreach (Match m in Regex.Matches(html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>([\\s\\S]*?)</textarea>"))
            f[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value).TrimStart('\r', '\n');
        return f;
    }

    int Id(string sql, params (string, object)[] a) => Convert.ToInt32(site.Scalar(sql, a));

    [Fact]
    public async Task LoginMenuLogoutAndNoCookieDoesNothing()
    {
        var b = site.Browser();
        // A forged cookie is set before the failed login so the test can check that a failed login
        // also clears it.
        b.SetCookie("xtAdmin", "userName=admin&code=x");
        var bad = await b.Post("/acad/login.aspx", new() { ["us"] = "admin", ["ps"] = "wrong" });
        Assert.Contains("登录失败", bad.Body);
        Assert.Null(b.Cookie("xtAdmin"));
        b = await Admin();
        // The cookie must not carry the stored password value.
        Assert.DoesNotContain(site.Scalar("select password from zenravel_admin where username='admin'").ToString(), b.Cookie("xtAdmin"));
        Assert.Contains("/acad/config.aspx", (await b.Get("/acad/index.aspx")).Body);
        Assert.Equal(200, (await b.Get("/acad/sort.aspx")).Status);
        Assert.Contains("退出成功", (await b.Get("/acad/action.aspx?s=quit")).Body);
        Assert.Null(b.Cookie("xtAdmin"));
        Assert.Equal("/acad/login.aspx", (await b.Get("/acad/sort.aspx")).Location);
        // After logout the browser has no cookie, so the action must do nothing: an empty body and
        // no new sort row.
        var r = await b.Post("/acad/action.aspx?s=sortadd", new() { ["topid"] = "0", ["name"] = "NoCookieSort" }, "/acad/sort.aspx");
        Assert.Equal("", r.Body);
        Assert.Equal(0, Id("select count(*) from zenravel_sort where sortname='NoCookieSort'"));
    }

    [Fact]
    public async Task SiteSettingsAndAdSlotsSavedShownAndUsed()
    {
        var b = await Admin();
        for (int i = 0; i < 2; i++)  // a second save must not double the quotes
        {
            var f = Form((await b.Get("/acad/config.aspx")).Body, "btPost");
            if (i == 1) Assert.Equal("<script>var q='AdminStat';</script>", f["stat"]);
            f["stat"] = "<script>var q='AdminStat';</script>"; f["tel"] = "0571-AdminTel";
            Assert.Contains("修改成功", (await b.Post("/acad/config.aspx", f)).Body);
        }
        // The saved text is compared with the database as well, so quote escaping in storage would
        // also fail here.
        Assert.Equal("<script>var q='AdminStat';</script>", site.Scalar("select qth8stat from zenravel_webconfig"));
        var g = Form((await b.Get("/acad/guanggao.aspx")).Body, "btPost");
        g["ad1"] = "<b class='ad'>AdminAdOne</b>";
        Assert.Contains("修改成功", (await b.Post("/acad/guanggao.aspx", g)).Body);
        Assert.Contains("AdminAdOne", Form((await b.Get("/acad/guanggao.aspx")).Body, "btPost")["ad1"]);
        // A fresh browser without a cookie sees the saved ad and phone number on the public home
        // page.
        var home = (await site.Browser().Get("/")).Body;
        Assert.Contains("<b class='ad'>AdminAdOne</b>", home);
        Assert.Contains("0571-AdminTel", home);
    }

    [Theory]
    [InlineData("city", "zenravel_city", "qth8Name", "qth8TopId", "qth8Order")]
    [InlineData("sort", "zenravel_sort", "sortname", "sortid", "sortorder")]
    [InlineData("bizsort", "zenravel_bizsort", "sortname", "sortid", "sortorder")]
    public async Task TreeAddRenameMoveDelete(string s, string table, string name, string parent, string order)
    {
        var b = await Admin();
        string page = "/acad/" + s + ".aspx", act = "/acad/action.aspx?s=" + s;
        // The same flow runs for three tree tables whose name, parent and order columns differ,
        // which is why those column names are passed in.
        await b.Post(act + "add", new() { ["topid"] = "0", ["name"] = "Top" + s }, page);
        int top = Id($"select id from {table} where {name}=@n", ("@n", "Top" + s));
        foreach (var c in new[] { "KidA", "KidB" })
            Assert.Contains("添加成功", (await b.Post(act + "add", new() { ["topid"] = top.ToString(), ["name"] = c + s }, page)).Body);
        int a = Id($"select id from {table} where {name}=@n", ("@n", "KidA" + s)), kb = Id($"select id from {table} where {name}=@n", ("@n", "KidB" + s));
        var list = (await b.Get(page)).Body;
        // KidB was added after KidA yet is listed before it, so the page lists later-added
        // children first.
        Assert.True(list.IndexOf("Top" + s) < list.IndexOf("KidB" + s) && list.IndexOf("KidB" + s) < list.IndexOf("KidA" + s));
        // The new top level must also appear as a choice in the parent drop-down.
        Assert.Contains($"<option value=\"{top}\">Top{s}</option>", list);
        await b.Post(act + "edit", new() { ["id"] = a.ToString(), ["name"] = "KidC" + s }, page);
        // Moving the renamed child up puts it ahead of KidB; moving it down again must leave KidB
        // with the larger order value.
        await b.Get(act + "up&id=" + a, page);
        list = (await b.Get(page)).Body;
        Assert.True(list.IndexOf("KidC" + s) < list.IndexOf("KidB" + s));
        await b.Get(act + "down&id=" + a, page);
        Assert.True(Id($"select {order} from {table} where id={kb}") > Id($"select {order} from {table} where id={a}"));
        // Deleting the top replies with a script that returns to the list page, and both the top
        // and its two children must be gone.
        Assert.Contains($"replace(\"{s}.aspx\")", (await b.Get(act + "del&id=" + top, page)).Body);
        Assert.Equal(0, Id($"select count(*) from {table} where id={top} or {parent}={top}"));
    }

    [Fact]
    public async Task EditInfoAndUploadPicture()
    {
        site.Exec("insert into zenravel_mess (title, content, power, topstate) values ('AdminEditInfo', 'c', 0, 0)");
        int id = Id("select max(id) from zenravel_mess where title='AdminEditInfo'");
        var b = await Admin();
        // The upload reply must be exactly the JSON with error 0 and a .png path under /upload,
        // and the file must exist on disk under the site root.
        var up = await b.Upload("/acad/edit/QTH8Uploada9.aspx", "imgFile", "p.png", new byte[] { 137, 80, 78, 71 });
        string url = Regex.Match(up.Body, "^\\{\"error\":0,\"url\":\"(/upload/[^\"]+\\.png)\"\\}$").Groups[1].Value;
        Assert.True(File.Exists(site.Root + url));
        var page = (await b.Get("/acad/edit.aspx?id=" + id)).Body;
        Assert.Contains("changesort('房屋租售,二手房')", page);
        Assert.Contains("value = r.url.replace(/^\\//, \"\");", page); // the upload script stores the path without its leading slash
        var f = Form(page, "btEdit");
        // Radio groups are set by the value of the chosen button, and tbPic drops the leading
        // slash just as the page's upload script does.
        f["btEdit"] = "x"; f["power"] = "rbPowerTrue"; f["top"] = "rbTopTrue2"; f["tbTitle"] = "AdminEdited";
        f["tbSort"] = "房屋租售,二手房"; f["tbAddress"] = "城西区"; f["tbPic"] = url.Substring(1); f["tbTpoint"] = "5"; f["tbPrice"] = "12";
        Assert.Contains("修改成功", (await b.Post("/acad/edit.aspx?id=" + id, f)).Body);
        Assert.Equal(true, site.Scalar("select power from zenravel_mess where id=" + id));
        // The category "房屋租售,二手房" must be stored as sort 1 and sort1 4, the district "城西区" as
        // address 2, and the rbTopTrue2 choice as topstate 2, giving "2|1|4|2|5|" plus the picture
        // path.
        Assert.Equal("2|1|4|2|5|" + url.Substring(1), string.Join("|", new[] { "topstate", "sort", "sort1", "address", "tpoint", "pic" }.Select(c => site.Scalar($"select {c} from zenravel_mess where id={id}"))));
        Assert.Contains("value=\"AdminEdited\"", (await b.Get("/acad/edit.aspx?id=" + id)).Body);
        var visitor = site.Browser();
        // With this cookie set, the listing for sort1 4 must show the uploaded picture with the
        // new title as its alt text.
        visitor.SetCookie("displaytype", "1");
        Assert.Contains($"<img src=\"{url}\" alt=\"AdminEdited\"", (await visitor.Get("/s4_a0_m0_p1.html")).Body);
    }

    [Fact]
    public async Task InfosInBulkAndExpiredPins()
    {
        for (int i = 0; i < 3; i++) site.Exec("insert into zenravel_mess (title, content, power, topstate) values ('AdminBulk', '<b>x</b>', 0, 0)");
        // One pinned row whose pin expired two days ago, for the delTopMess check at the end.
        site.Exec("insert into zenravel_mess (title, content, topstate, topoverdate) values ('AdminExpired', '<i>y</i>', 1, @d)", ("@d", DateTime.Now.AddDays(-2)));
        int id = Id("select min(id) from zenravel_mess where title='AdminBulk'");
        string ids = $"{id},{id + 1}";
        site.Exec("insert into zenravel_review (mid, content) values (@m, 'AdminBulkReview')", ("@m", id + 2));
        var b = await Admin();
        // Posts bulk action a over a comma list of ids with a three-day period and expects a
        // redirect back to xxgl.aspx.
        async Task Mess(string a, string list) => Assert.Equal("http://localhost/acad/xxgl.aspx", (await b.Post("/acad/action.aspx?s=mess", new() { ["id"] = list, ["a"] = a, ["day"] = "3" }, "/acad/xxgl.aspx")).Location);
        await Mess("1", ids);
        await Mess("2", ids);
        // Actions 1 and 2 on the first two rows must leave both with power 1, topstate 1 and a pin
        // end later than two days from now, which the three-day period gives.
        Assert.Equal(2, Id("select count(*) from zenravel_mess where title='AdminBulk' and power=1 and topstate=1 and topoverdate>@d", ("@d", DateTime.Now.AddDays(2))));
        await Mess("3", id.ToString());
        // Action 3 unpins the row, and its content "<b>x</b>" must come back as "x" with the tags
        // stripped.
        Assert.Equal("0|x", Id($"select topstate from zenravel_mess where id={id}") + "|" + site.Scalar($"select content from zenravel_mess where id={id}"));
        await Mess("0", (id + 2).ToString());
        // Action 0 deletes the third row together with its review, so both counts must be zero.
        Assert.Equal(0, Id("select count(*) from zenravel_review where content='AdminBulkReview'") + Id($"select count(*) from zenravel_mess where id={id + 2}"));
        var notice = await b.Get("/acad/action.aspx?s=delTopMess");
        Assert.Contains("条过期的置顶信息已取消置顶", notice.Body);
        Assert.Equal("text/html; charset=utf-8", notice.ContentType);
        // The expired pin must be removed and its content "<i>y</i>" stripped to "y"; the notice
        // must be sent as UTF-8 HTML.
        Assert.Equal("0|y", Id("select topstate from zenravel_mess where title='AdminExpired'") + "|" + site.Scalar("select content from zenravel_mess where title='AdminExpired'"));
    }

    [Fact]
    public async Task ReviewsKeywordsAndHotKeys()
    {
        site.Exec("insert into zenravel_review (mid, content, power) values (0, 'AdminRevA', 0)");
        site.Exec("insert into zenravel_review (mid, content, power) values (0, 'AdminRevB', 0)");
        int r = Id("select id from zenravel_review where content='AdminRevA'");
        site.Exec("insert into zenravel_keysword (zenravel_keysword, zenravel_num, zenravel_u) values ('热词Admin', 99999, 0)");
        site.Exec("insert into zenravel_keysword (zenravel_keysword, zenravel_num, zenravel_u) values ('AdminKwDel', 1, 0)");
        int k = Id("select id from zenravel_keysword where zenravel_keysword='热词Admin'");
        var b = await Admin();
        await b.Post("/acad/action.aspx?s=delComments", new() { ["id"] = r.ToString(), ["a"] = "0" }, "/acad/");
        await b.Post("/acad/action.aspx?s=delComments", new() { ["id"] = (r + 1).ToString(), ["a"] = "1" }, "/acad/");
        // Action 0 must set power 1 on AdminRevA, and action 1 must delete AdminRevB, which sits
        // at id r + 1.
        Assert.Equal("1|0", Id("select power from zenravel_review where id=" + r) + "|" + Id("select count(*) from zenravel_review where content='AdminRevB'"));
        // The keyword action also works by GET and redirects back to the referring /acad/ page.
        Assert.Equal("http://localhost/acad/", (await b.Get($"/acad/action.aspx?s=keywords&a=0&id={k}", "/acad/")).Location);
        await b.Post("/acad/action.aspx?s=keywords", new() { ["a"] = "1", ["id"] = (k + 1).ToString() }, "/acad/");
        // Action 0 must set zenravel_u to 1 on the hot word, and action 1 must delete AdminKwDel
        // at id k + 1.
        Assert.Equal("1|0", Id("select zenravel_u from zenravel_keysword where id=" + k) + "|" + Id("select count(*) from zenravel_keysword where zenravel_keysword='AdminKwDel'"));
        Assert.Contains("更新完成", (await b.Get("/acad/action.aspx?s=updateHotKeys")).Body);
        // top.html is read as GB2312, while the search link must carry the keyword percent-encoded
        // as UTF-8.
        var top = File.ReadAllText(site.Root + "/template/top.html", Encoding.GetEncoding("GB2312"));
        Assert.Contains("<a href=\"/search/index.aspx?w=%e7%83%ad%e8%af%8dAdmin\">热词Admin</a>", top);
        Assert.Contains("热词Admin", (await site.Browser().Get("/")).Body);
    }

    [Fact]
    public async Task FriendLinksOnHomeAndLinksPage()
    {
        var b = await Admin();
        foreach (var n in new[] { "AdminLinkA", "AdminLinkB", "AdminLinkC" })
            Assert.Equal("/acad/link.aspx", (await b.Post("/acad/action.aspx?s=addLink", new() { ["linkName"] = n, ["linkUrl"] = "http://" + n + ".example/" })).Location);
        string L(string c) => site.Scalar("select " + c + " from zenravel_webconfig").ToString();
        // The three new links are the last ones, at zero-based positions i - 3, i - 2 and i - 1
        // for A, B and C. Moving C up gives A, C, B; moving A down gives C, A, B; deleting
        // position i - 1 removes B, leaving C, A at the end.
        int i = Regex.Matches(L("qth8Link"), "</li>").Count;
        await b.Get($"/acad/action.aspx?s=linkUp&id={i - 1}");   // C above B
        await b.Get($"/acad/action.aspx?s=linkDown&id={i - 3}"); // A below C
        await b.Get($"/acad/action.aspx?s=delLink&id={i - 1}");  // drop B
        Assert.EndsWith("<li><a href=\"http://AdminLinkC.example/\" target=\"_blank\">AdminLinkC</a></li><li><a href=\"http://AdminLinkA.example/\" target=\"_blank\">AdminLinkA</a></li>", L("qth8Link"));
        Assert.Contains("AdminLinkC.example", (await site.Browser().Get("/")).Body);
        foreach (var n in new[] { "AdminLinkD", "AdminLinkE", "AdminLinkF" })
            Assert.Equal("/acad/link1.aspx", (await b.Post("/acad/action.aspx?s=addLink1", new() { ["linkName"] = n, ["linkUrl"] = "http://" + n + ".example/" })).Location);
        // The same trace for the second list: D, E, F becomes D, F, E after the move up, then F,
        // D, E after the move down, and F, D once E is deleted.
        i = Regex.Matches(L("qth8Link1"), "</li>").Count;
        await b.Get($"/acad/action.aspx?s=link1Up&id={i - 1}");
        await b.Get($"/acad/action.aspx?s=link1Down&id={i - 3}");
        await b.Get($"/acad/action.aspx?s=delLink1&id={i - 1}");
        Assert.EndsWith("AdminLinkF</a></li><li><a href=\"http://AdminLinkD.example/\" target=\"_blank\">AdminLinkD</a></li>", L("qth8Link1"));
        Assert.Contains("AdminLinkF.example", (await site.Browser().Get("/about/links.aspx")).Body);
    }

    [Fact]
    public async Task UpdateSortRebuildsMessSortList()
    {
        // A row in sort 1 and sort1 4 makes sure the rebuilt list has a count for 二手房, linked as
        // /s4_a0_m0_p1.html.
        site.Exec("insert into zenravel_mess (title, sort, sort1) values ('AdminSortCount', 1, 4)");
        var b = await Admin();
        Assert.Contains("更新完成", (await b.Get("/acad/action.aspx?s=updateSort")).Body);
        // The rebuilt template is read as GB2312 and must hold the 二手房 entry with its count in
        // parentheses under the 房屋租售 heading.
        var html = File.ReadAllText(site.Root + "/template/messSortList.html", Encoding.GetEncoding("GB2312"));
        Assert.Contains("<li><a href=\"/s4_a0_m0_p1.html\">二手房</a>(", html);
        Assert.Contains("房屋租售</a></h2>", html);
    }
}
