/*
 * Exercises the admin-side merchant management under /acad/vallatro/ with a forged admin cookie.
 * Tests seed merchants and their products, reviews and guestbook messages straight into the
 * database. They then check the rows and files the action.aspx dispatcher leaves behind. Most
 * actions are POSTs sent through Act with the merchant edit page as Referer and answer with a 302;
 * a few are GETs carrying the same Referer. Merchant creates the paired user_list and biztemp rows
 * that the admin pages read.
 */
using System.Text;
using Xunit;

// Merchant administration under /acad/vallatro/, as the logged-in admin.
[Collection("site")]
public class VallatroTests
{
    readonly SiteFixture site;
    public VallatroTests(SiteFixture site) { this.site = site; }

    /// <summary>
    /// Referer for every action, and also where a successful editUser redirects.
    /// </summary>
    const string Edit = "http://localhost/acad/vallatro/editUser.aspx";

    // The cookie acad/login.aspx writes for the seed admin (code = the md5 of the stored md5 of admin888).
    Browser Admin()
    {
        var b = site.Browser();
        b.SetCookie("xtAdmin", "state=true&userName=admin&code=" + SiteFixture.Md5("469e80d32c0559f8", 32));
        return b;
    }

    // A merchant (power 1 = waiting) and its list entry; returns its id.
    int Merchant(string user)
    {
        // The merchant's display name is set to its username and no password is stored, so it can
        // log in only after editPass.
        site.Exec("insert into zenravel_user_list (zenravel_user_name, zenravel_name) values (@u, @u)", ("@u", user));
        int id = Convert.ToInt32(site.Scalar("select id from zenravel_user_list where zenravel_user_name=@u", ("@u", user)));
        // The biztemp row is linked to the user row through zenravel_mid.
        site.Exec("insert into zenravel_biztemp (zenravel_mid, zenravel_name, zenravel_user_name) values (@m, @u, @u)", ("@m", id), ("@u", user));
        return id;
    }

    /// <summary>
    /// Converts any single-value query to int; used here for ids, counts and power flags.
    /// </summary>
    int Id(string sql, params (string, object)[] args) => Convert.ToInt32(site.Scalar(sql, args));

    /// <summary>
    /// An absent form becomes an empty one, so every call is a POST. The query carries s plus
    /// extras such as &amp;id=.
    /// </summary>
    Task<Reply> Act(Browser b, string query, Dictionary<string, string> form = null) =>
        b.Post("/acad/vallatro/action.aspx?s=" + query, form ?? new(), Edit);

    [Fact]
    public async Task WithoutAdminCookieGoesToLogin()
    {
        // Without the admin cookie, the edit page redirects to the admin login.
        var r = await site.Browser().Get("/acad/vallatro/editUser.aspx?id=1");
        Assert.Equal(302, r.Status);
        Assert.EndsWith("/acad/login.aspx", r.Location);
    }

    [Fact]
    public async Task EditMerchant()
    {
        int id = Merchant("vedit");
        var b = Admin();
        var page = await b.Get("/acad/vallatro/editUser.aspx?id=" + id);
        Assert.Contains("name=\"editUser\"", page.Body);
        Assert.Contains("<option value=\"餐饮美食\">", page.Body);
        // The edit posts both fields kept in biztemp and fields kept in user_list, checked
        // separately below.
        var r = await Act(b, "editUser&id=" + id, new()
        {
            ["name"] = "VEdit Shop", ["sort"] = "餐饮美食", ["sort_1"] = "中餐", ["sort_2"] = "a,b", ["vip"] = "1",
            ["vstartdate"] = "2024-01-01", ["voverdate"] = "2030-01-01", ["page_style"] = "t2", ["point"] = "7", ["kill"] = "0",
            ["todayPoint"] = "1", ["reviewCount"] = "3", ["num"] = "0", ["domain"] = "vedit.example", ["domainDate"] = "2031-05-06",
            ["address"] = "1", ["about"] = "hello", ["link"] = "",
        });
        Assert.Equal(302, r.Status);
        Assert.Equal(Edit, r.Location);
        object Temp(string col) => site.Scalar($"select {col} from zenravel_biztemp where zenravel_mid=@m", ("@m", id));
        object User(string col) => site.Scalar($"select {col} from zenravel_user_list where id=@m", ("@m", id));
        // The category names sent come back as numeric bizsort ids in biztemp, and vip is stored
        // there too.
        Assert.Equal(new object[] { "VEdit Shop", 1, 3, 1 }, new[] { Temp("zenravel_name"), Temp("zenravel_sort"), Temp("zenravel_sort_1"), Temp("zenravel_vip") });
        Assert.Equal(new object[] { "t2", "vedit.example", 2030 }, new[] { User("zenravel_page_style"), User("zenravel_Domain"), Convert.ToDateTime(User("zenravel_vover_date")).Year });
        Assert.Contains("VEdit Shop", (await b.Get("/acad/vallatro/editUser.aspx?id=" + id)).Body);
    }

    [Fact]
    public async Task SetPasswordThenMerchantLogsIn()
    {
        int id = Merchant("vpass");
        // Setting the password lets the merchant log in through the member login form, which
        // redirects to /user/.
        var r = await Act(Admin(), "editPass&id=" + id, new() { ["password"] = "newpass1" });
        Assert.Equal(302, r.Status);
        var login = await site.Browser().Post("/login/", new() { ["qth8UserName"] = "vpass", ["qth8PassWord"] = "newpass1" }, "http://localhost/login/");
        Assert.Equal(302, login.Status);
        Assert.Equal("/user/", login.Location);
    }

    [Fact]
    public async Task ApproveThenDeleteMerchantWithAllItOwns()
    {
        int id = Merchant("vdel");
        site.Exec("insert into zenravel_commodity (uid, title) values (@m, 'vdel product')", ("@m", id));
        site.Exec("insert into zenravel_bizreview (reviewBizId, reviewContent) values (@m, 'vdel review')", ("@m", id));
        site.Exec("insert into zenravel_user_mess (uid, mess) values (@m, 'vdel mess')", ("@m", id));
        var b = Admin();
        // With a=1 the merchant is approved: power becomes 0 in both its biztemp and its user_list
        // row.
        Assert.Equal(302, (await Act(b, "delUser", new() { ["id"] = id.ToString(), ["a"] = "1" })).Status);
        Assert.Equal(0, Id("select power from zenravel_biztemp where zenravel_mid=@m", ("@m", id)));
        Assert.Equal(0, Id("select power from zenravel_user_list where id=@m", ("@m", id)));
        // With a=0 the merchant is deleted together with every seeded row it owns.
        Assert.Equal(302, (await Act(b, "delUser", new() { ["id"] = id.ToString(), ["a"] = "0" })).Status);
        // Each entry is a "table where column" fragment that gets "=@m" appended, covering all
        // five tables.
        foreach (var t in new[] { "zenravel_user_list where id", "zenravel_biztemp where zenravel_mid", "zenravel_commodity where uid", "zenravel_bizreview where reviewBizId", "zenravel_user_mess where uid" })
            Assert.Equal(0, Id($"select count(*) from {t}=@m", ("@m", id)));
    }

    [Fact]
    public async Task EditThenDeleteProduct()
    {
        int uid = Merchant("vprod");
        site.Exec("insert into zenravel_commodity (uid, title) values (@m, 'vprod old')", ("@m", uid));
        int pid = Id("select id from zenravel_commodity where uid=@m", ("@m", uid));
        var b = Admin();
        // The product edit takes the owner's uid in the form; delMess with a=0 then deletes the
        // product row.
        var r = await Act(b, "chanpinxiugai&id=" + pid, new() { ["uid"] = uid.ToString(), ["title"] = "vprod new", ["price"] = "12.5", ["sort2"] = "0", ["content"] = "c" });
        Assert.Contains("修改成功", r.Body);
        Assert.Equal("vprod new", site.Scalar("select title from zenravel_commodity where id=@p", ("@p", pid)));
        Assert.Equal(302, (await Act(b, "delMess", new() { ["id"] = pid.ToString(), ["a"] = "0" })).Status);
        Assert.Equal(0, Id("select count(*) from zenravel_commodity where id=@p", ("@p", pid)));
    }

    [Fact]
    public async Task DeleteReviewsOneOrAllFromTheSameAddress()
    {
        int uid = Merchant("vrev");
        // Three reviews come from one address and one from another, so the same-address delete has
        // something to leave behind.
        foreach (var ip in new[] { "10.9.0.1", "10.9.0.1", "10.9.0.1", "10.9.0.2" })
            site.Exec("insert into zenravel_bizreview (reviewBizId, reviewIp, reviewSort, reviewDate) values (@m, @ip, 1, @d)", ("@m", uid), ("@ip", ip), ("@d", DateTime.Now));
        int first = Id("select min(id) from zenravel_bizreview where reviewBizId=@m", ("@m", uid));
        var b = Admin();
        // a=1 deletes only the given review, and the merchant's review count becomes 3, the number
        // left of the 4.
        Assert.Equal(302, (await b.Get($"/acad/vallatro/action.aspx?s=delReview&a=1&id={first}", Edit)).Status);
        Assert.Equal(3, Id("select zenravel_reviewcount from zenravel_user_list where id=@m", ("@m", uid)));
        // a=0 deletes every review from the same address as the given one, leaving only the other
        // address's review and a count of 1.
        Assert.Equal(302, (await b.Get($"/acad/vallatro/action.aspx?s=delReview&a=0&id={first + 1}", Edit)).Status);
        Assert.Equal("10.9.0.2", site.Scalar("select reviewIp from zenravel_bizreview where reviewBizId=@m", ("@m", uid)));
        Assert.Equal(1, Id("select zenravel_reviewcount from zenravel_user_list where id=@m", ("@m", uid)));
    }

    [Fact]
    public async Task ShowOrDeleteCheckedReviews()
    {
        int uid = Merchant("vcom");
        site.Exec("insert into zenravel_bizreview (reviewBizId, power) values (@m, 0)", ("@m", uid));
        site.Exec("insert into zenravel_bizreview (reviewBizId, power) values (@m, 0)", ("@m", uid));
        // c assumes the second insert got the next identity value.
        int a = Id("select min(id) from zenravel_bizreview where reviewBizId=@m", ("@m", uid)), c = a + 1;
        var b = Admin();
        Assert.Equal(302, (await Act(b, "delBizComments", new() { ["id"] = a.ToString(), ["a"] = "0" })).Status);
        Assert.Equal(302, (await Act(b, "delBizComments", new() { ["id"] = c.ToString(), ["a"] = "1" })).Status);
        Assert.Equal(a, Id("select id from zenravel_bizreview where reviewBizId=@m", ("@m", uid)));
        Assert.Equal(1, Id("select power from zenravel_bizreview where reviewBizId=@m", ("@m", uid)));
        // An empty id returns a prompt to select reviews instead of a redirect.
        Assert.Contains("请选择要操作的评论信息", (await Act(b, "delBizComments", new() { ["id"] = "" })).Body);
    }

    [Fact]
    public async Task DeleteGuestbookMessages()
    {
        int uid = Merchant("vmess");
        // Messages two and three share an address and all are dated now, so the same-day
        // same-address delete removes both.
        foreach (var ip in new[] { "10.8.0.1", "10.8.0.2", "10.8.0.2", "10.8.0.3" })
            site.Exec("insert into zenravel_user_mess (uid, ip, msdate, mess) values (@m, @ip, @d, 'm')", ("@m", uid), ("@ip", ip), ("@d", DateTime.Now));
        int first = Id("select min(id) from zenravel_user_mess where uid=@m", ("@m", uid));
        var b = Admin();
        // delUserMess deletes the single message given; delTodayUserMess on the second then
        // removes both same-address messages, leaving only the last.
        Assert.Equal(302, (await Act(b, "delUserMess", new() { ["id"] = first.ToString() })).Status);
        Assert.Equal(302, (await b.Get($"/acad/vallatro/action.aspx?s=delTodayUserMess&id={first + 1}", Edit)).Status);
        Assert.Equal("10.8.0.3", site.Scalar("select ip from zenravel_user_mess where uid=@m", ("@m", uid)));
    }

    [Fact]
    public async Task UpdateSortRebuildsCategoryFiles()
    {
        // Adds a sub-category under parent 1 so the rebuilt files must include it.
        site.Exec("insert into zenravel_bizsort (sortid, sortname, sortorder) values (1, N'烧烤V', 0)");
        int sub = Id("select id from zenravel_bizsort where sortname=N'烧烤V'");
        var r = await Admin().Get("/acad/vallatro/action.aspx?s=updateSort");
        Assert.Contains("更新完成", r.Body);
        var gb = Encoding.GetEncoding("GB2312");
        // The template files are read as GB2312; the sub-category link is built from its row id.
        Assert.Contains($"<a href=\"/biz/s{sub}_a0_p1.html\">烧烤V</a>", File.ReadAllText(Path.Combine(site.Root, "template/bizsort.html"), gb));
        // The select list file holds the parent category name followed by a comma.
        Assert.Contains("餐饮美食,", File.ReadAllText(Path.Combine(site.Root, "template/sortselect.html"), gb));
        // The merchant edit page picks up the new sub-category after the rebuild.
        Assert.Contains("烧烤V", (await Admin().Get("/acad/vallatro/editUser.aspx?id=" + Merchant("vsort"))).Body);
    }

    [Fact]
    public async Task MarkAndDeleteUnusedPictures()
    {
        string dir = Path.Combine(site.Root, "upfiles", "vpic");
        Directory.CreateDirectory(dir);
        // Four files: one used by a profile picture, one used by a product, one unused, and one
        // touched again below.
        foreach (var f in new[] { "vused.jpg", "vproduct.jpg", "vunused.jpg", "vone.jpg" }) File.WriteAllText(Path.Combine(dir, f), "x");
        int uid = Merchant("vpic");
        site.Exec("update zenravel_user_list set zenravel_pic='/upfiles/vpic/vused.jpg' where id=@m", ("@m", uid));
        site.Exec("insert into zenravel_commodity (uid, pic_path2) values (@m, '/upfiles/vpic/vproduct.jpg')", ("@m", uid));
        var b = Admin();
        // The jump cookie sets where valiPic and delThisPic redirect.
        b.SetCookie("jump", "/acad/index.aspx");
        var r = await b.Get("/acad/vallatro/action.aspx?s=valiPic&path=/upfiles/vpic/");
        Assert.Equal("/acad/index.aspx", r.Location);
        // Only vone.jpg gets a new write time after valiPic. After delPic, only vunused.jpg is
        // gone, while the two referenced files and vone.jpg remain.
        File.SetLastWriteTime(Path.Combine(dir, "vone.jpg"), DateTime.Now);
        await b.Get("/acad/vallatro/action.aspx?s=delPic&path=/upfiles/vpic/");
        Assert.Equal(new[] { "vone.jpg", "vproduct.jpg", "vused.jpg" }, Directory.GetFiles(dir).Select(Path.GetFileName).Order());
        // delThisPic removes the one named file and redirects to the jump target.
        r = await b.Get("/acad/vallatro/action.aspx?s=delThisPic&path=/upfiles/vpic/vone.jpg");
        Assert.Equal("/acad/index.aspx", r.Location);
        Assert.False(File.Exists(Path.Combine(dir, "vone.jpg")));
    }
}
