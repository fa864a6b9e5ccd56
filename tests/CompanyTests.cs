/*
 * Drives the merchant mini-site pages over HTTP against the shared running site and checks both
 * the rendered HTML and the rows it changes. The helpers Merchant and Item seed zenravel_user_list
 * and zenravel_commodity through SiteFixture, then each test fetches /company/ URLs of the form
 * page_merchant[_category_page].html with a fresh Browser. Point reads the view counter back, so
 * several tests also check that one page request adds one point. All tests share one database and
 * site, so seeded names are made unique and changed settings or templates are scoped to one
 * merchant.
 */
using Xunit;

[Collection("site")]
public class CompanyTests
{
    /// <summary>
    /// One running site and database shared by every test class in the "site" collection.
    /// </summary>
    readonly SiteFixture site;
    public CompanyTests(SiteFixture site) { this.site = site; }

    // A merchant (zenravel_user_list row) of page style 0; vip 1 opens its mini-site.
    int Merchant(int vip, string about = "")
    {
        // Ten hex characters of a new Guid keep the user name unique across tests and repeated
        // runs on the same database.
        string name = "m" + Guid.NewGuid().ToString("N").Substring(0, 10);
        // The VIP window runs from yesterday to a year ahead so that it covers the moment of the
        // request; sort_2 holds product categories and sort_3 news categories, which the list test
        // pairs with messsort 1 and 2.
        site.Exec("insert into zenravel_user_list (zenravel_user_name, zenravel_name, zenravel_vip, zenravel_vstart_date, zenravel_vover_date, zenravel_sort_2, zenravel_sort_3, zenravel_about, zenravel_tel, zenravel_page_style) values (@n, @n, @v, @s, @o, 'Phones,Tools', 'Press,Events', @a, '0571-1234', '0')",
            ("@n", name), ("@v", vip), ("@s", DateTime.Now.AddDays(-1)), ("@o", DateTime.Now.AddYears(1)), ("@a", about));
        // The user name is unique, so this lookup returns exactly the row just inserted.
        return Convert.ToInt32(site.Scalar("select id from zenravel_user_list where zenravel_user_name=@n", ("@n", name)));
    }

    /// <summary>
    /// Inserts one product or news entry for merchant uid; messsort 1 is a product and 2 is news,
    /// and sort is the category name that appears in list URLs.
    /// </summary>
    int Item(int uid, int messsort, string title, string sort, double price = 0, string content = "text")
    {
        site.Exec("insert into zenravel_commodity (uid, title, content, sort, sort2, messsort, price, pic_path) values (@u, @t, @c, @s, 0, @m, @p, '')",
            ("@u", uid), ("@t", title), ("@c", content), ("@s", sort), ("@m", messsort), ("@p", price));
        // Copies id into num for every row still at 0, the new row included; without this the new
        // item keeps num 0.
        site.Exec("update zenravel_commodity set num=id where num=0");
        // The newest id of this merchant is the row just inserted, since ids grow with each
        // insert.
        return Convert.ToInt32(site.Scalar("select max(id) from zenravel_commodity where uid=@u", ("@u", uid)));
    }

    /// <summary>
    /// A fresh merchant starts at the column's default, so tests expect 1 after exactly one page
    /// view.
    /// </summary>
    int Point(int uid) => Convert.ToInt32(site.Scalar("select point from zenravel_user_list where id=@u", ("@u", uid)));

    [Fact]
    public async Task HomePageShowsMerchantCutAboutAndListsAndCountsView()
    {
        // Raw about text longer than 200 but shorter once &nbsp; becomes a space: cut after the conversion.
        int u = Merchant(1, string.Concat(Enumerable.Repeat("Ab&nbsp;", 30)));
        Item(u, 1, "HomeProduct", "Phones");
        Item(u, 2, "HomeNews", "Press");
        var r = await site.Browser().Get($"/company/company_{u}.html");
        Assert.Equal(200, r.Status);
        Assert.Contains("Ab Ab Ab", r.Body);
        Assert.Contains("HomeProduct", r.Body);
        Assert.Contains("HomeNews", r.Body);
        // The home page links to the first page of the first product category from
        // zenravel_sort_2.
        Assert.Contains($"/company/products_{u}_Phones_1.html", r.Body);
        Assert.Contains($"/company/about_{u}.html", r.Body);
        Assert.Equal(1, Point(u));
    }

    [Fact]
    public async Task AboutPageShowsWholeAboutText()
    {
        int u = Merchant(1, "We sell<br />phones since 1999");
        var r = await site.Browser().Get($"/company/about_{u}.html");
        Assert.Contains("We sell<br />phones since 1999", r.Body);
        Assert.Equal(1, Point(u));
    }

    [Fact]
    public async Task ContactPageShowsContactDetails()
    {
        int u = Merchant(1);
        var r = await site.Browser().Get($"/company/contact_{u}.html");
        Assert.Contains("0571-1234", r.Body);
        Assert.Equal(1, Point(u));
    }

    [Fact]
    public async Task FeedbackPageListsMessagesLeft()
    {
        int u = Merchant(1);
        site.Exec("insert into zenravel_user_mess (uid, mess, msdate) values (@u, 'Great service', @d)", ("@u", u), ("@d", new DateTime(2024, 3, 5)));
        site.Exec("insert into zenravel_user_mess (uid, mess, msdate) values (@u, 'Tom & Jerry <Team>', @d)", ("@u", u), ("@d", new DateTime(2024, 3, 6)));
        var r = await site.Browser().Get($"/company/feedback_{u}.html");
        Assert.Contains("2024-03-05 Great service", r.Body);
        // Messages are HTML-encoded on output, so & and < > appear as entities; the earlier row
        // shows the date printed as yyyy-MM-dd before the text.
        Assert.Contains("Tom &amp; Jerry &lt;Team&gt;", r.Body);
        Assert.Equal(1, Point(u));
    }

    [Theory]
    [InlineData("products", 1)]
    [InlineData("news", 2)]
    public async Task ListShowsAllOrOwnCategoryPaged(string page, int messsort)
    {
        int u = Merchant(1);
        // Each messsort has one category that receives the 11 listed items and one that receives a
        // single decoy.
        string other = messsort == 1 ? "Tools" : "Events", own = messsort == 1 ? "Phones" : "Press";
        Item(u, messsort, "OtherCat", other);
        // Trailing &nbsp; become spaces, so "Item1 " matches Item1 alone and not Item10 or Item11.
        for (int i = 1; i <= 11; i++) Item(u, messsort, "Item" + i + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;", own, 0, "c" + i);
        var b = site.Browser();
        // 12 items at 10 per page: the newest ten, Item11 down to Item2, fill page 1, so the older
        // OtherCat falls to page 2 of 2.
        var all = await b.Get($"/company/{page}_{u}.html");
        Assert.Contains("第1/2页", all.Body);
        Assert.Contains("Item11 ", all.Body);
        Assert.DoesNotContain("OtherCat", all.Body);
        // Filtered to the own category there are 11 items, so page 2 of 2 holds Item1 alone.
        var p2 = await b.Get($"/company/{page}_{u}_{own}_2.html");
        Assert.Contains("第2/2页", p2.Body);
        Assert.Contains($"/company/show_{u}_", p2.Body);
        Assert.Contains("Item1 ", p2.Body);
        Assert.DoesNotContain("Item2 ", p2.Body);
        Assert.DoesNotContain("OtherCat", p2.Body);
    }

    [Fact]
    public async Task ShowPageShowsOneItem()
    {
        int u = Merchant(1);
        int id = Item(u, 1, "ShowPhone", "Phones", 99.5, "Full description");
        var r = await site.Browser().Get($"/company/show_{u}_{id}.html");
        Assert.Contains("ShowPhone", r.Body);
        Assert.Contains("Full description", r.Body);
        Assert.Contains("99.5", r.Body);
        // A style whose detail page cuts title and content: texts longer than N only before &nbsp; becomes a space.
        var gb = System.Text.Encoding.GetEncoding("GB2312");
        string tpl = Path.Combine(site.Root, "company", "template"), cut = Path.Combine(tpl, "cut");
        Directory.CreateDirectory(cut);
        foreach (var f in new[] { "top.html", "foot.html" }) File.Copy(Path.Combine(tpl, "0", f), Path.Combine(cut, f), true);
        // The style named "cut" copies top and foot from style 0 and swaps the unlimited title and
        // content fields of show.html for limits of 30 and 40 characters.
        File.WriteAllText(Path.Combine(cut, "show.html"), File.ReadAllText(Path.Combine(tpl, "0", "show.html"), gb).Replace("${pTitle,0}", "${pTitle,30}").Replace("${pContent,0}", "${pContent,40}"), gb);
        // Only this merchant switches to the new style, so other tests keep style 0.
        site.Exec("update zenravel_user_list set zenravel_page_style='cut' where id=@u", ("@u", u));
        // The raw title is 37 characters but 22 once converted, and the raw content 54 but 29, so
        // both fit their limits only after &nbsp; becomes a space.
        id = Item(u, 1, "Tom&nbsp;&amp;&nbsp;Jerry&nbsp;phones", "Phones", 0, "Fast&nbsp;phone&nbsp;with&nbsp;a&nbsp;good&nbsp;camera");
        r = await site.Browser().Get($"/company/show_{u}_{id}.html");
        Assert.Contains("<h2>Tom &amp; Jerry phones</h2>", r.Body);
        Assert.Contains("<div>Fast phone with a good camera</div>", r.Body);
    }

    [Fact]
    public async Task NonVipOrUnknownMerchantGoesToTishi()
    {
        int u = Merchant(0);
        var b = site.Browser();
        // A merchant with vip 0 and an id with no merchant both get a redirect to the notice page
        // rather than a rendered page.
        Assert.EndsWith("/tishi.htm", (await b.Get($"/company/company_{u}.html")).Location);
        Assert.EndsWith("/tishi.htm", (await b.Get("/company/products_999999.html")).Location);
    }
}
