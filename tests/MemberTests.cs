/*
 * Covers registration, user-name checks, login and logout, and publishing and deleting classified
 * infos through the public forms. RegForm and InfoForm build the posted fields, NewMember seeds a
 * member whose password hash matches SiteFixture.Md5, and PostForm walks the pages the site
 * requires before the publish form shows. Most posts carry a Referer, because the tests show the
 * site refuses forms whose Referer points at another host. Settings in zenravel_webconfig changed
 * by a test are set back in a finally block, since the database is shared with every other test.
 */
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

[Collection("site")]
public class MemberTests
{
    readonly SiteFixture site;
    public MemberTests(SiteFixture site) { this.site = site; }

    /// <summary>
    /// pass1 fills the confirmation field, so a value other than the default makes the two
    /// passwords differ.
    /// </summary>
    Dictionary<string, string> RegForm(string name, string pass1 = "pw123456", string code = "") => new()
    {
        ["qth8UserName"] = name, ["qth8PassWord"] = "pw123456", ["qth8PassWord1"] = pass1,
        ["qth8Email"] = name + "@example.com", ["qth8Validate"] = code
    };

    string NewMember(string name)
    {
        // The stored password is the 16-character middle slice of the MD5 of "secret1", the form
        // the login test types in plain text.
        site.Exec("insert into zenravel_user_list (zenravel_user_name, zenravel_pass_word, zenravel_email) values (@n, @p, 'm@example.com')",
            ("@n", name), ("@p", SiteFixture.Md5("secret1", 16)));
        return site.Scalar("select id from zenravel_user_list where zenravel_user_name=@n", ("@n", name)).ToString();
    }

    [Fact]
    public async Task RegisterLogsTheNewMemberIn()
    {
        // With qth8s10 at '1' the registration below succeeds with an empty captcha code; the
        // finally block restores '0' for the other tests.
        site.Exec("update zenravel_webconfig set qth8s10='1'");
        try
        {
            var b = site.Browser();
            // A plus sign in the address checks that the e-mail is stored and shown unchanged.
            var reg = RegForm("regok_1"); reg["qth8Email"] = "regok_1+shop@example.com";
            var r = await b.Post("/register/index.aspx", reg, referer: "/register/");
            Assert.Equal(302, r.Status);
            Assert.StartsWith("/register/reg_ok.aspx?username=regok_1", r.Location);
            string id = site.Scalar("select id from zenravel_user_list where zenravel_user_name='regok_1'").ToString();
            Assert.Contains("id=" + id, b.Cookie("qth8User"));
            // The login cookie key is the full 32-character MD5 of the stored 16-character hash.
            Assert.Contains("key=" + SiteFixture.Md5(SiteFixture.Md5("pw123456", 16), 32), b.Cookie("qth8User"));
            Assert.Contains("regok_1+shop@example.com", (await b.Get(r.Location)).Body);
            // a taken name and unequal passwords are refused, the typed name kept
            foreach (var form in new[] { RegForm("regok_1"), RegForm("regok_2", pass1: "other") })
            {
                r = await site.Browser().Post("/register/index.aspx", form, referer: "/register/");
                Assert.Contains("请正确填写注册信息！", r.Body);
                // The refusal page refills the form by script, carrying the name that was typed.
                Assert.Contains("qth8UserName.value='" + form["qth8UserName"], r.Body);
            }
        }
        finally { site.Exec("update zenravel_webconfig set qth8s10='0'"); }
    }

    [Fact]
    public async Task RegisterRefusesAWrongCaptcha()
    {
        var b = site.Browser();
        var page = await b.Get("/register/");
        // The captcha image URL carries a numeric query; fetching it gives the session a code for
        // the post to be checked against.
        var img = Regex.Match(page.Body, "src=\"(vali\\.aspx\\?\\d+)\"").Groups[1].Value;
        Assert.NotEqual("", img);
        Assert.Equal(200, (await b.Get("/register/" + img)).Status);
        var r = await b.Post("/register/index.aspx", RegForm("regbad_1", code: "nope"), referer: "/register/");
        Assert.Contains("验证码错误！", r.Body);
        // The wrong code leaves no row for that user name.
        Assert.Equal(0, Convert.ToInt32(site.Scalar("select count(*) from zenravel_user_list where zenravel_user_name='regbad_1'")));
    }

    [Fact]
    public async Task CheckUserName()
    {
        NewMember("check_taken");
        Assert.Contains("此用户已被别人注册了", (await site.Browser().Get("/register/check.aspx?a=check_taken")).Body);
        Assert.Contains("此用户可以注册", (await site.Browser().Get("/register/check.aspx?a=check_free")).Body);
        NewMember("check_candy");   // a word that holds a filtered keyword is kept whole
        Assert.Contains("此用户已被别人注册了", (await site.Browser().Get("/register/check.aspx?a=check_candy")).Body);
    }

    [Fact]
    public async Task LogInAndOutWithJump()
    {
        var b = site.Browser();
        string id = NewMember("login_1");
        // The jump target is URL-encoded in the query and comes back decoded as the redirect
        // Location.
        var r = await b.Post("/login/?jump=%2fuser%2freview.aspx", new() { ["qth8UserName"] = "login_1", ["qth8PassWord"] = "secret1" }, referer: "/login/");
        Assert.Equal(302, r.Status);
        Assert.Equal("/user/review.aspx", r.Location);
        Assert.Contains("id=" + id, b.Cookie("qth8User"));
        Assert.Contains("key=" + SiteFixture.Md5(SiteFixture.Md5("secret1", 16), 32), b.Cookie("qth8User"));
        // Logout is sent with a Referer inside the site; afterwards the cookie container holds no
        // login cookie.
        r = await b.Get("/user/action.aspx?s=quit", referer: "/user/");
        Assert.Contains("退出成功", r.Body);
        Assert.Null(b.Cookie("qth8User"));
    }

    [Fact]
    public async Task LogInRefusesAWrongPassword()
    {
        var b = site.Browser();
        NewMember("login_2");
        var r = await b.Post("/login/", new() { ["qth8UserName"] = "login_2", ["qth8PassWord"] = "wrong" }, referer: "/login/");
        Assert.Equal(200, r.Status);
        Assert.Contains("用户名或密码错误！", r.Body);
        Assert.Null(b.Cookie("qth8User"));
        // With the right password but a Referer whose host only begins with localhost, or a short
        // foreign one, the reply is 200 and no cookie is set, so login does not happen.
        foreach (var referer in new[] { "http://localhost.example/login/", "http://a/" })   // a foreign host that begins with ours, a short one
        {
            r = await b.Post("/login/", new() { ["qth8UserName"] = "login_2", ["qth8PassWord"] = "secret1" }, referer);
            Assert.Equal(200, r.Status);
            Assert.Null(b.Cookie("qth8User"));
        }
        NewMember("login_sandy");
        // An https Referer on the same host still counts as coming from the site and logs in.
        Assert.Equal(302, (await b.Post("/login/", new() { ["qth8UserName"] = "login_sandy", ["qth8PassWord"] = "secret1" }, "https://localhost/login/")).Status);
    }

    /// <summary>
    /// Returns a browser that has gone through the category choice, and the chosen category as an
    /// "n,n" pair taken from the first option of the sort page.
    /// </summary>
    async Task<(Browser, string)> PostForm()
    {
        var b = site.Browser();
        // Without a category the post page redirects to the category chooser.
        Assert.EndsWith("/postsort.aspx", (await b.Get("/post.aspx")).Location);
        string s = Regex.Match((await b.Get("/postsort.aspx")).Body, "<option value=\"(\\d+,\\d+)\"").Groups[1].Value;
        // Only with s set does the full form, including the delete password field, appear.
        Assert.Contains("name=\"adminpassword\"", (await b.Get("/post.aspx?s=" + s)).Body);
        return (b, s);
    }

    /// <summary>
    /// overdate is 10 and adminpassword "delpw" is the password later used to delete the info.
    /// </summary>
    Dictionary<string, string> InfoForm(string s, string title) => new()
    {
        ["s"] = s, ["title"] = title, ["content"] = "handy midtown flat", ["name"] = "Li", ["price"] = "12", ["phone"] = "0101234",
        ["tel"] = "13800000000", ["qq"] = "12345", ["address"] = "", ["address1"] = "street 1", ["pic"] = "",
        ["overdate"] = "10", ["adminpassword"] = "delpw"
    };

    [Fact]
    public async Task PublishAnInfo()
    {
        var (b, s) = await PostForm();
        var r = await b.Post("/postaction.aspx", InfoForm(s, "PubInfo1"), referer: "/post.aspx?s=" + s);
        Assert.Contains("信息发布成功！", r.Body);
        string id = site.Scalar("select id from zenravel_mess where title='PubInfo1'").ToString();
        Assert.Contains($"/{id}.html", r.Body);
        // The listing URL takes the first number of the category pair.
        var list = (await b.Get($"/s{s.Split(',')[0]}_a0_m0_p1.html")).Body;
        Assert.Contains($"/{id}.html", list);
        Assert.Contains("PubInfo1", list);
        // Spaces in the content are stored as &nbsp;.
        Assert.Equal("handy&nbsp;midtown&nbsp;flat", site.Scalar("select content from zenravel_mess where id=@i", ("@i", id)));
        Assert.Contains("密码错误", (await b.Post($"/delinfo/index.aspx?id={id}", new() { ["pass"] = "bad" })).Body);
        Assert.Contains("信息删除成功！", (await b.Post($"/delinfo/index.aspx?id={id}", new() { ["pass"] = "delpw" })).Body);
        Assert.Equal(0, Convert.ToInt32(site.Scalar("select count(*) from zenravel_mess where title='PubInfo1'")));
    }

    [Fact]
    public async Task RefusedPublishKeepsTheTypedValues()
    {
        var (b, s) = await PostForm();
        var honeypot = InfoForm(s, "RefusedInfo1");
        // qwhoney is not part of the normal form; filling it makes the site refuse the post as a
        // submission error.
        honeypot["qwhoney"] = "spam";
        var r = await b.Post("/postaction.aspx", honeypot, referer: "/post.aspx?s=" + s);
        Assert.Contains("信息提交错误！", r.Body);
        // A refused post keeps the typed values in the zenravel cookie, and the post page reads
        // them back into its inputs.
        Assert.Contains("RefusedInfo1", b.Cookie("zenravel"));
        Assert.Contains("value=\"RefusedInfo1\"", (await b.Get("/post.aspx?s=" + s)).Body);
        r = await b.Post("/postaction.aspx", InfoForm(s, ""), referer: "/post.aspx?s=" + s);
        Assert.Contains("请填写信息标题！", r.Body);
        // The cookie holds the values form-encoded, so the space in "street 1" appears as "+".
        Assert.Contains("street+1", b.Cookie("zenravel"));
        // An https Referer on our host gets as far as the title check, whereas a foreign host that
        // begins with localhost is refused before it.
        Assert.Contains("请填写信息标题！", (await b.Post("/postaction.aspx", InfoForm(s, ""), "https://localhost/post.aspx?s=" + s)).Body);
        Assert.Contains("请从发布页面提交信息！", (await b.Post("/postaction.aspx", InfoForm(s, "RefusedInfo1"), "http://localhost.example/post.aspx?s=" + s)).Body);
        // qth8s15 at '0' with qth8Vali set adds a question to the form; the part after the colon
        // is the expected answer, so "3" is wrong.
        site.Exec("update zenravel_webconfig set qth8s15='0', qth8Vali='OnePlusOne:2'");
        try
        {
            Assert.Contains("OnePlusOne", (await b.Get("/post.aspx?s=" + s)).Body);
            var wrong = InfoForm(s, "RefusedInfo1");
            wrong["vali"] = "3";
            Assert.Contains("验证问题回答错误！", (await b.Post("/postaction.aspx", wrong, referer: "/post.aspx?s=" + s)).Body);
        }
        finally { site.Exec("update zenravel_webconfig set qth8s15='1', qth8Vali=''"); }
        // None of the refused posts created a row.
        Assert.Equal(0, Convert.ToInt32(site.Scalar("select count(*) from zenravel_mess where title='RefusedInfo1'")));
    }
}
