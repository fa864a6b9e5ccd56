/*
 * Drives the member centre under /user/ end to end through the shared site fixture. Each test
 * inserts a fresh member row straight into the database and forges its login cookie. It then calls
 * pages and the action.aspx dispatcher over HTTP, checking both the HTML returned and the rows
 * left behind. Helpers create members, send actions with the centre's index as Referer, copy
 * WebForms hidden fields for postbacks, and read single columns back. Usernames combine a
 * tick-derived stamp with a counter, so rows from repeated runs or other tests in the same
 * database don't collide.
 */
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

// The member centre under /user/, used by a logged-in member (cookie qth8User).
[Collection("site")]
public class UserCentreTests
{
    readonly SiteFixture site;
    public UserCentreTests(SiteFixture site) { this.site = site; }

    const string Ref = "http://localhost/user/index.aspx";
    /// <summary>
    /// Process-wide counter, bumped with Interlocked so two members made within the same tick still
    /// get distinct names.
    /// </summary>
    static int seq;

    // A registered member (VIP or not), logged in: returns its id and a browser holding its cookie.
    (int uid, string name, Browser b) Member(int vip = 1)
    {
        // The tick remainder and the counter are joined with no separator, e.g. ticks ending
        // 12345678 with seq 3 give "ucm123456783"; uniqueness rests on the pair together.
        string name = "ucm" + DateTime.Now.Ticks % 100000000 + Interlocked.Increment(ref seq);
        // The stored password is the 16-character Md5 form of "secret12", the same plaintext the
        // password test later gives as the old password.
        string pass = SiteFixture.Md5("secret12", 16);
        site.Exec("insert into zenravel_user_list (zenravel_user_name, zenravel_pass_word, zenravel_vip) values (@u, @p, @v)",
            ("@u", name), ("@p", pass), ("@v", vip));
        int uid = Convert.ToInt32(site.Scalar("select id from zenravel_user_list where zenravel_user_name=@u", ("@u", name)));
        var b = site.Browser();
        // The cookie key is the 32-character Md5 of the stored 16-character hash, so the forged
        // cookie matches only while the row's password column is unchanged.
        b.SetCookie("qth8User", $"id={uid}&username={name}&key={SiteFixture.Md5(pass, 32)}");
        return (uid, name, b);
    }

    /// <summary>
    /// With no form this is a GET, otherwise a POST; both send Ref as Referer. The action name
    /// travels in the s query value.
    /// </summary>
    Task<Reply> Act(Browser b, string s, Dictionary<string, string> form = null) =>
        form == null ? b.Get("/user/action.aspx?s=" + s, Ref) : b.Post("/user/action.aspx?s=" + s, form, Ref);

    // The hidden fields (__VIEWSTATE ...) of a WebForms page, for its postback.
    static Dictionary<string, string> Hidden(string body) =>
        Regex.Matches(body, "<input type=\"hidden\" name=\"(__\\w+)\"[^>]*value=\"([^\"]*)\"")
            .ToDictionary(m => m.Groups[1].Value, m => System.Net.WebUtility.HtmlDecode(m.Groups[2].Value));

    /// <summary>
    /// The column name is interpolated into the SQL while only the id is a parameter, so callers
    /// pass fixed column literals.
    /// </summary>
    object Col(string col, int uid) => site.Scalar($"select {col} from zenravel_user_list where id=@id", ("@id", uid));

    [Fact]
    public async Task VisitorNotLoggedInIsSentToLogin()
    {
        // An anonymous visitor is redirected to the login page, with the requested path
        // URL-encoded in lower case in the jump value.
        var r = await site.Browser().Get("/user/messManage.aspx");
        Assert.Equal(302, r.Status);
        Assert.Equal("/login/?jump=%2fuser%2fmessManage.aspx", r.Location);
        // action.aspx answers without a cookie with the login-expired text in the body rather than
        // with a redirect.
        var a = await site.Browser().Get("/user/action.aspx?s=fabu", Ref);
        Assert.Contains("登录以过期", a.Body);
        var (_, _, b) = Member();
        Assert.Contains("登录以过期", (await b.Get("/user/action.aspx?s=quit")).Body); // no Referer
        Assert.Contains("退出成功", (await Act(b, "quit")).Body);
    }

    [Fact]
    public async Task ProfileIsShownAndSaved()
    {
        // A non-VIP member, showing that the profile page is open to members the VIP-only pages
        // turn away.
        var (uid, name, b) = Member(0);
        var page = await b.Get("/user/index.aspx");
        Assert.Contains("<option value=\"餐饮美食\">", page.Body);
        Assert.Equal(200, page.Status);
        Assert.Contains($"用户：{name}", page.Body);
        Assert.Contains("请完善资料", page.Body);
        // The keywords use a full-width comma and about has a CRLF, so the checks below cover
        // comma normalisation and newline round-tripping; pic is left empty.
        var form = new Dictionary<string, string> { ["name"] = "Acme Foods", ["sort"] = "餐饮美食", ["sort_1"] = "快餐", ["address"] = "2", ["city"] = "West",
            ["qq"] = "12345", ["phone"] = "555-1", ["tel"] = "555-2", ["faxes"] = "555-3", ["keysword"] = "noodles，rice", ["address_1"] = "1 Road", ["businesshours"] = "9-5", ["about"] = "Hello\r\nthere", ["pic"] = "" };
        var r = await Act(b, "usermess", form);
        Assert.Contains("修改成功", r.Body);
        Assert.Contains("/user/index.aspx", r.Body);
        Assert.Equal("Acme Foods", Col("zenravel_name", uid));
        Assert.Equal("555-3", Col("zenravel_faxes", uid));
        // The full-width comma is stored as an ASCII comma.
        Assert.Equal("noodles,rice", Col("zenravel_keysword", uid));
        // The sub-category is stored as the bizsort row id found by its name, not as the name
        // sent.
        Assert.Equal(site.Scalar("select id from zenravel_bizsort where sortname=N'快餐'"), Col("zenravel_sort_1", uid));
        page = await b.Get("/user/index.aspx");
        Assert.Contains("当前：餐饮美食 快餐", page.Body);
        Assert.Contains("Hello\r\nthere</textarea>", page.Body);
        // After a save the profile shows as waiting for review.
        Assert.Contains("等待审核中", page.Body);
        Assert.Contains("<tr><td>手机</td><td><input type=\"text\" name=\"phone\"", page.Body);
        // saved again with only the phone changed: the selects start at the stored category, as the page's script sets them
        form["sort"] = Regex.Match(page.Body, "f\\.sort\\.value=\"([^\"]*)\"").Groups[1].Value;
        form["sort_1"] = Regex.Match(page.Body, "f\\.sort_1\\.value=\"([^\"]*)\"").Groups[1].Value;
        form["phone"] = "555-9";
        await Act(b, "usermess", form);
        Assert.Contains("当前：餐饮美食 快餐", (await b.Get("/user/index.aspx")).Body);
    }

    [Fact]
    public async Task MiniSiteSettingsAreSaved()
    {
        var (uid, _, b) = Member();
        // The settings form also carries image paths and a full-width comma in the product
        // categories.
        var r = await Act(b, "website", new() { ["style"] = "0", ["top_pic"] = "upload/t.gif", ["bg_pic"] = "upload/b.gif", ["sort_2"] = "Pumps，Hoses", ["sort_3"] = "Notes", ["about"] = "About us" });
        Assert.Contains("/user/myWebsite.aspx", r.Body);
        // As in the profile, the full-width comma comes back as an ASCII comma.
        Assert.Equal("Pumps,Hoses", Col("zenravel_sort_2", uid));
        var page = await b.Get("/user/myWebsite.aspx");
        Assert.Contains("name=\"style\" onclick=\"websiteEdit.submit()\" value=\"0\"", page.Body);
        Assert.Contains("value=\"Pumps,Hoses\"", page.Body);
        // The stored relative path is rendered with a leading slash.
        Assert.Contains("src=\"/upload/t.gif\"", page.Body);
        // The upload frame link names the form and the field it fills, with the ampersand
        // HTML-encoded in the page.
        Assert.Contains("actionUpLoad.aspx?fn=websiteEdit&amp;tn=bg_pic", page.Body);
    }

    /// <summary>
    /// Builds a publishing form. Pictures are empty, sort2 is "1", and the content is derived from
    /// the title so each item's text differs.
    /// </summary>
    Dictionary<string, string> Item(string title, string sort, string price = "0") => new()
    { ["title"] = title, ["sort"] = sort, ["sort2"] = "1", ["pic_path"] = "", ["pic_path1"] = "", ["pic_path2"] = "", ["pic_path3"] = "", ["price"] = price, ["content"] = "Text of " + title };

    /// <summary>
    /// Assumes the title is unique for the member, which the tests keep by choosing distinct
    /// titles.
    /// </summary>
    int ItemId(int uid, string title) => Convert.ToInt32(site.Scalar("select id from zenravel_commodity where uid=@u and title=@t", ("@u", uid), ("@t", title)));
    /// <summary>
    /// num is the ordering value; the manage lists show items by num descending and Up/Down change
    /// it.
    /// </summary>
    int Num(int id) => Convert.ToInt32(site.Scalar("select num from zenravel_commodity where id=@id", ("@id", id)));

    [Fact]
    public async Task ProductsArePublishedListedEditedMovedAndDeleted()
    {
        var (uid, _, b) = Member();
        // Product categories are seeded directly into sort_2, and the publish page offers each
        // comma-separated entry as an option.
        site.Exec("update zenravel_user_list set zenravel_sort_2='Pumps,Hoses' where id=@id", ("@id", uid));
        Assert.Contains("<option value=\"Hoses\">", (await b.Get("/user/fabu.aspx")).Body);
        Assert.Contains("发布成功", (await Act(b, "fabu", Item("Pump one", "Pumps", "12.5"))).Body);
        await Act(b, "fabu", Item("Pump two", "Hoses"));
        int one = ItemId(uid, "Pump one"), two = ItemId(uid, "Pump two");
        var list = await b.Get("/user/messManage.aspx");
        // The later item is listed first, so publishing gives a new item a higher num than earlier
        // ones.
        Assert.True(list.Body.IndexOf("Pump two") < list.Body.IndexOf("Pump one")); // num desc
        Assert.Contains("value=\"12.5\"", list.Body);
        Assert.Contains($"/company/show_{uid}_{one}.html", list.Body);
        await b.Get("/user/action.aspx?s=messDown&id=" + two, Ref);
        Assert.True(Num(one) > Num(two));
        await b.Get("/user/action.aspx?s=messUp&id=" + two, Ref);
        Assert.True(Num(two) > Num(one));
        var edit = await b.Get("/user/editMess.aspx?id=" + one);
        Assert.Contains("value=\"Pump one\"", edit.Body);
        Assert.Contains("checked=\"checked\"", edit.Body);
        var f = Item("Pump first", "Hoses", "20"); f["id"] = one.ToString();
        var r = await Act(b, "edit", f);
        Assert.Contains("修改成功", r.Body);
        // The reply's jump target depends on the jump cookie set when the list page was viewed,
        // which is why the list was fetched earlier in this test.
        Assert.Contains("/user/messManage.aspx?p=1", r.Body); // the jump cookie of the list
        Assert.Equal("Pump first", site.Scalar("select title from zenravel_commodity where id=@id", ("@id", one)));
        await Act(b, "changePrice", new() { ["id"] = one.ToString(), ["price"] = "33" });
        Assert.Equal(33.0, Convert.ToDouble(site.Scalar("select price from zenravel_commodity where id=@id", ("@id", one))));
        // Another member opening this item's edit page gets the not-found text, so editing is
        // limited to the owner.
        Assert.Equal("没有这条信息", (await Member().b.Get("/user/editMess.aspx?id=" + one)).Body);
        Assert.Contains("删除成功", (await b.Get("/user/action.aspx?s=delmess&id=" + one, Ref)).Body);
        // One of the two items remains after deleting the first.
        Assert.Equal(1, site.Scalar("select count(*) from zenravel_commodity where uid=@u", ("@u", uid)));
        Assert.Equal(200, (await b.Get("/user/fabu2.aspx")).Status);
    }

    [Fact]
    public async Task NewsArePublishedListedEditedMovedAndDeleted()
    {
        var (uid, _, b) = Member();
        site.Exec("update zenravel_user_list set zenravel_sort_3='Notes' where id=@id", ("@id", uid));
        Assert.Contains("<option value=\"Notes\">", (await b.Get("/user/fabu1.aspx")).Body);
        await Act(b, "fabu1", Item("News one", "Notes"));
        await Act(b, "fabu1", Item("News two", "Notes"));
        int one = ItemId(uid, "News one"), two = ItemId(uid, "News two");
        Assert.Equal(2, site.Scalar("select messsort from zenravel_commodity where id=@id", ("@id", one)));
        var list = await b.Get("/user/newsManage.aspx");
        Assert.Contains("News one", list.Body);
        Assert.Contains("editNews.aspx?id=" + two, list.Body);
        await b.Get("/user/action.aspx?s=newsDown&id=" + two, Ref);
        Assert.True(Num(one) > Num(two));
        await b.Get("/user/action.aspx?s=newsUp&id=" + two, Ref);
        Assert.True(Num(two) > Num(one));
        Assert.Contains("value=\"News one\"", (await b.Get("/user/editNews.aspx?id=" + one)).Body);
        var f = Item("News first", "Notes"); f["id"] = one.ToString();
        // Saving a news edit points back to the news list rather than the product list.
        Assert.Contains("/user/newsManage.aspx", (await Act(b, "edit1", f)).Body);
        Assert.Equal("News first", site.Scalar("select title from zenravel_commodity where id=@id", ("@id", one)));
        await b.Get("/user/action.aspx?s=delmess&id=" + two, Ref);
        Assert.Equal(1, site.Scalar("select count(*) from zenravel_commodity where uid=@u", ("@u", uid)));
    }

    /// <summary>
    /// Runs once for links and once for navigation entries. Both are kept in a single column as
    /// "name|url," pairs, and the add/del actions use s as written while Up/Down use its
    /// lower-cased first letter.
    /// </summary>
    [Theory]
    [InlineData("link", "Link", "zenravel_Link")]
    [InlineData("webIndex", "Index", "zenravel_web_index")]
    public async Task LinksAndNavigationAreAddedMovedAndDeleted(string page, string s, string col)
    {
        // Lower-cases only the first character, e.g. "Index" becomes "index", giving action names
        // such as indexDown.
        string low = char.ToLower(s[0]) + s[1..];
        var (uid, _, b) = Member();
        Assert.Contains("添加成功", (await Act(b, "add" + s, new() { ["linkName"] = "Alpha", ["linkUrl"] = "http://a.example/" })).Body);
        await Act(b, "add" + s, new() { ["linkName"] = "Beta", ["linkUrl"] = "http://b.example/" });
        // The newer entry is prepended, so Beta comes before Alpha.
        Assert.Equal("Beta|http://b.example/,Alpha|http://a.example/,", Col(col, uid));
        var list = await b.Get($"/user/{page}.aspx");
        Assert.Contains("<a href=\"http://a.example/\" target=\"_blank\">", list.Body);
        // Ids here are 0-based positions in the stored string, not database ids.
        Assert.Contains($"action.aspx?s={low}Down&id=0", list.Body);
        // Down on position 0 swaps the first two entries, and Up on position 1 swaps them back.
        await b.Get($"/user/action.aspx?s={low}Down&id=0", Ref);
        Assert.Equal("Alpha|http://a.example/,Beta|http://b.example/,", Col(col, uid));
        await b.Get($"/user/action.aspx?s={low}Up&id=1", Ref);
        Assert.Equal("Beta|http://b.example/,Alpha|http://a.example/,", Col(col, uid));
        // Deleting position 0 removes the first entry, which at this point is Beta.
        Assert.Contains("删除成功", (await b.Get($"/user/action.aspx?s=del{s}&id=0", Ref)).Body);
        Assert.Equal("Alpha|http://a.example/,", Col(col, uid));
    }

    [Fact]
    public async Task GuestbookMessagesAreListedAndDeleted()
    {
        var (uid, _, b) = Member();
        // The message holds an ampersand and angle brackets to check that the list HTML-encodes
        // stored text.
        site.Exec("insert into zenravel_user_mess (uid, mess) values (@u, 'Guest note from Tom & Jerry <Team>')", ("@u", uid));
        int id = Convert.ToInt32(site.Scalar("select id from zenravel_user_mess where uid=@u", ("@u", uid)));
        var page = await b.Get("/user/liuyan.aspx");
        Assert.Contains("Guest note from Tom &amp; Jerry &lt;Team&gt;", page.Body);
        Assert.Contains("action.aspx?s=delly&id=" + id, page.Body);
        var r = await b.Get("/user/action.aspx?s=delly&id=" + id, Ref);
        // After the delete the reply points back to page 1 of the guestbook.
        Assert.Contains("/user/liuyan.aspx?p=1", r.Body);
        Assert.Equal(0, site.Scalar("select count(*) from zenravel_user_mess where uid=@u", ("@u", uid)));
    }

    [Fact]
    public async Task ReviewsAreListedAndAnswered()
    {
        var (uid, _, b) = Member(0);
        // The review text carries an ampersand and angle brackets, checked encoded both in the
        // list and in the reply form.
        site.Exec("insert into zenravel_bizreview (reviewBizId, reviewContent, reviewSort) values (@u, 'Nice place for R&D <Team>', 2)", ("@u", uid));
        int id = Convert.ToInt32(site.Scalar("select id from zenravel_bizreview where reviewBizId=@u", ("@u", uid)));
        var page = await b.Get("/user/review.aspx");
        Assert.Contains("举报：</strong>Nice place for R&amp;D &lt;Team&gt;", page.Body);
        Assert.Contains("您还没有回复这条举报", page.Body);
        var url = "/user/actionRevert.aspx?id=" + id;
        // The reply form is fetched with the review list as Referer; the same URL without a
        // Referer is redirected to /login/ even with the cookie.
        var form = await b.Get(url, "http://localhost/user/review.aspx");
        Assert.Contains("Nice place for R&amp;D &lt;Team&gt;", form.Body);
        Assert.Equal("/login/", (await b.Get(url)).Location); // no Referer
        // Another member asking for this review gets the not-found text.
        Assert.Contains("没有这条评论", (await Member().b.Get(url, "http://localhost/user/review.aspx")).Body);
        // The postback sends the page's hidden fields plus the reply text and the button's name
        // and caption, so WebForms runs the button's handler.
        var f = Hidden(form.Body); f["reviewRevert"] = "Thank you"; f["reviewSubmit"] = "回复";
        var r = await b.Post(url, f, "http://localhost" + url);
        Assert.Equal(302, r.Status);
        // A successful reply redirects to page 1 of the review list.
        Assert.Equal("/user/review.aspx?p=1", r.Location);
        Assert.Equal("Thank you", site.Scalar("select reviewRevert from zenravel_bizreview where id=@id", ("@id", id)));
    }

    /// <summary>
    /// Image bytes used as the upload body under several file names; the same bytes are accepted as
    /// .gif and .jpg and refused as .txt and .png, so acceptance follows the file name's extension.
    /// </summary>
    static readonly byte[] Gif = Convert.FromBase64String("R0lGODlhAQABAIAAAP///wAAACH5BAEAAAAALAAAAAABAAEAAAICRAEAOw==");

    [Fact]
    public async Task PictureIsUploadedAndNonImageRefused()
    {
        var (_, _, b) = Member();
        // n names the field in the parent page that the upload fills.
        var url = "/user/actionUpLoad1.aspx?n=pic_path";
        var page = await b.Get(url, "http://localhost/user/fabu.aspx");
        Assert.Contains("top.showStartUp", page.Body);
        var f = Hidden(page.Body); f["actionUpLoad"] = "上传";
        var r = await b.Upload(url, "imageFileUpLoad", "photo.gif", Gif, f, "http://localhost" + url);
        // Captures the saved path, upload/year/month/day/number.gif, from the script call that
        // hands it to the parent page.
        var m = Regex.Match(r.Body, "top.valiUpPic\\(\"pic_path\",\"(upload/(\\d+)/(\\d+)/(\\d+)/\\d+\\.gif)\"\\)");
        Assert.True(m.Success, r.Body);
        Assert.Equal($"{DateTime.Now.Year}/{DateTime.Now.Month}/{DateTime.Now.Day}", $"{m.Groups[2]}/{m.Groups[3]}/{m.Groups[4]}");
        // The saved file holds exactly the uploaded bytes, found under the site root.
        Assert.Equal(Gif, File.ReadAllBytes(Path.Combine(site.Root, m.Groups[1].Value)));
        // Reuses the hidden fields from the first form fetch for the second postback.
        r = await b.Upload(url, "imageFileUpLoad", "notes.txt", Encoding.UTF8.GetBytes("text"), f, "http://localhost" + url);
        Assert.Contains("alert(\"上传图片的格式必须是.jpg或.gif\")", r.Body);
        // the /inc/fileUpLoad.ascx frame fills the parent form's field and submits it
        url = "/user/actionUpLoad.aspx?fn=userMess&tn=pic";
        page = await b.Get(url, Ref);
        Assert.Equal("", (await b.Get(url)).Body); // no Referer
        // Controls inside the user control are posted under its id prefix, fileUpLoad$.
        f = Hidden(page.Body); f["fileUpLoad$actionUpLoad"] = "上传";
        r = await b.Upload(url, "fileUpLoad$imageFileUpLoad", "logo.jpg", Gif, f, "http://localhost" + url);
        // The reply script writes the saved path, keeping the .jpg name, into the pic field of the
        // userMess form in the top document.
        Assert.Matches("top.document\\['userMess'\\]\\['pic'\\].value='upload/[\\d/]+\\.jpg'", r.Body);
        r = await b.Upload(url, "fileUpLoad$imageFileUpLoad", "logo.png", Gif, f, "http://localhost" + url);
        Assert.Contains("上传图片的格式必须是.jpg或.gif", r.Body);
    }

    [Fact]
    public async Task PasswordIsChangedAndWrongOldPasswordRefused()
    {
        var (uid, _, b) = Member(0);
        var page = await b.Get("/user/changePassWord.aspx");
        var f = Hidden(page.Body);
        f["oldPassword"] = "wrong1"; f["newPassword"] = "newpass1"; f["newPassword1"] = "newpass1"; f["changeButton"] = "修改";
        var r = await b.Post("/user/changePassWord.aspx", f, "http://localhost/user/changePassWord.aspx");
        Assert.Contains("旧密码错误", r.Body);
        f["oldPassword"] = "secret12";
        r = await b.Post("/user/changePassWord.aspx", f, "http://localhost/user/changePassWord.aspx");
        Assert.Equal(302, r.Status);
        // Success redirects to the quit action, ending the member's session.
        Assert.Contains("action.aspx?s=quit", r.Location);
        // The new password is stored in the same 16-character Md5 form.
        Assert.Equal(SiteFixture.Md5("newpass1", 16), Col("zenravel_pass_word", uid));
    }

    [Fact]
    public async Task DomainAndVipPages()
    {
        // A non-VIP member is redirected to the VIP notice from both the publish page and the
        // domain page.
        var (_, _, plain) = Member(0);
        foreach (var p in new[] { "fabu", "domain" })
            Assert.Equal("/user/vip.aspx", (await plain.Get($"/user/{p}.aspx")).Location);
        Assert.Contains("只对VIP会员开放", (await plain.Get("/user/vip.aspx")).Body);
        var (uid, name, b) = Member();
        site.Exec("update zenravel_user_list set zenravel_Domain='shop.example', zenravel_vstart_date='2024-01-02', zenravel_vover_date='2025-03-04' where id=@id", ("@id", uid));
        var d = await b.Get("/user/domain.aspx");
        // The member's subdomain is built from the username and the request host.
        Assert.Contains($"{name}.localhost", d.Body);
        Assert.Contains("<a href=\"http://shop.example\" target=\"_blank\">shop.example</a>", d.Body);
        var v = await b.Get("/user/vipcode.aspx");
        Assert.Contains("2024-01-02", v.Body);
        Assert.Contains("2025-03-04", v.Body);
        Assert.Contains($"/company/company_{uid}.html", v.Body); // the centre's header
    }
}
