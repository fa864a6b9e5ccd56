/*
 * Exercises the public pages: the home page, info listings and detail pages, the WAP views, the
 * merchant directory and cards, voting, favourites, about pages, the site map and notices. Info
 * and Merchant seed zenravel_mess and zenravel_user_list plus zenravel_biztemp directly, and each
 * test reads the HTML back through a Browser, often a new one per request so that per-browser
 * cookies do not carry over. Listing URLs encode sort, area, price range and page as s_a_m_p
 * segments, and tests check both what appears and the order it appears in. The page size setting
 * is restored in a finally block because the database is shared.
 */
using Xunit;

[Collection("site")]
public class PublicTests
{
    readonly SiteFixture site;
    public PublicTests(SiteFixture site) { this.site = site; }

    [Fact]
    public async Task HomePageListsBusinessCategoriesAndInfos()
    {
        // power 1 and an overdate ten days ahead make the info show on the home page.
        site.Exec("insert into zenravel_mess (title, content, sort, sort1, sortname, sortname1, power, topstate, overdate) values (@t, 'c', 1, 2, 'a', 'b', 1, 0, @d)",
            ("@t", "HomeInfo"), ("@d", DateTime.Now.AddDays(10)));
        int id = Convert.ToInt32(site.Scalar("select max(id) from zenravel_mess where title='HomeInfo'"));
        var r = await site.Browser().Get("/");
        Assert.Equal(200, r.Status);
        // The home page links to the first page of the lowest-id business category.
        var bizSort = site.Scalar("select top 1 id from zenravel_bizsort order by id");
        Assert.Contains($"/biz/s{bizSort}_a0_p1.html", r.Body);
        Assert.Contains($"/{id}.html", r.Body);
        Assert.Contains("HomeInfo", r.Body);
    }

    // One info; returns its id. Extra columns as (name, value).
    int Info(string title, params (string, object)[] cols)
    {
        // Every info gets title, power 1 and an overdate ten days ahead appended, so callers must
        // not pass those three in cols or the column would appear twice; for ("sort", 1) the
        // statement becomes insert into zenravel_mess (sort,title,power,overdate) values
        // (@sort,@title,@power,@overdate).
        var all = cols.Concat(new (string, object)[] { ("title", title), ("power", 1), ("overdate", DateTime.Now.AddDays(10)) }).ToArray();
        site.Exec($"insert into zenravel_mess ({string.Join(",", all.Select(c => c.Item1))}) values ({string.Join(",", all.Select(c => "@" + c.Item1))})",
            all.Select(c => ("@" + c.Item1, c.Item2)).ToArray());
        // Returns the newest id with that title, so a reused title yields the latest row.
        return Convert.ToInt32(site.Scalar("select max(id) from zenravel_mess where title=@t", ("@t", title)));
    }

    // One merchant in zenravel_user_list, and its zenravel_biztemp row as tools.updateBizTemp makes it.
    int Merchant(string name, int vip, int sort1, int power = 0)
    {
        // The login name is the lower-cased display name; power 1 is the hidden case, as the
        // merchant list and notices tests show.
        site.Exec("insert into zenravel_user_list (zenravel_user_name, zenravel_name, zenravel_sort, zenravel_sort_1, zenravel_vip, power, zenravel_tel) values (@u, @n, 1, @s, @v, @p, '0571-1234')",
            ("@u", name.ToLower()), ("@n", name), ("@s", sort1), ("@v", vip), ("@p", power));
        int id = Convert.ToInt32(site.Scalar("select max(id) from zenravel_user_list where zenravel_name=@n", ("@n", name)));
        // The zenravel_biztemp row repeats the merchant's fields with zenravel_mid pointing back
        // at it and area (zenravel_address) 1; the merchant list at area 1 reads these rows.
        site.Exec("insert into zenravel_biztemp (zenravel_mid, zenravel_sort, zenravel_sort_1, zenravel_address, zenravel_vip, power, zenravel_name, zenravel_user_name) values (@m, 1, @s, 1, @v, @p, @n, @u)",
            ("@m", id), ("@s", sort1), ("@v", vip), ("@p", power), ("@n", name), ("@u", name.ToLower()));
        return id;
    }

    [Fact]
    public async Task VoteToTopCountsOncePerBrowserAndPinsAtThreshold()
    {
        int id = Info("VoteInfo");
        var b = site.Browser();
        // The query string is only the info id; a browser's second vote is refused.
        Assert.Contains("您成功支持了信息“VoteInfo”", (await b.Get($"/?{id}")).Body);
        Assert.Contains("您已经支持过了", (await b.Get($"/?{id}")).Body);
        // Two more fresh browsers bring the count to three, which pins the info with topstate 1.
        await site.Browser().Get($"/?{id}");
        Assert.Contains("已经成功置顶一周", (await site.Browser().Get($"/?{id}")).Body);   // setting s2 = 3 votes
        Assert.Equal(1, Convert.ToInt32(site.Scalar("select topstate from zenravel_mess where id=@i", ("@i", id))));
    }

    [Fact]
    public async Task ListingFiltersBySortAreaPriceWithPinnedFirstAndDisplayType()
    {
        Info("ListPlain", ("sort", 1), ("sort1", 3), ("address", 1), ("price", 500));
        Info("ListPinned", ("sort", 1), ("sort1", 3), ("address", 1), ("price", 600), ("topstate", 1));
        Info("ListDear", ("sort", 1), ("sort1", 3), ("address", 1), ("price", 50000));
        Info("ListArea2", ("sort", 1), ("sort1", 3), ("address", 2), ("price", 500));
        var b = site.Browser();
        // sort1 3, area 1 and a price of 100 to 1000 leave ListPlain and ListPinned; the pinned
        // one must appear first.
        var r = await b.Get("/s3_a1_m100,1000_p1.html");
        Assert.Equal(200, r.Status);
        Assert.True(r.Body.IndexOf("ListPinned") >= 0 && r.Body.IndexOf("ListPinned") < r.Body.IndexOf("ListPlain"));
        Assert.DoesNotContain("ListDear", r.Body);
        Assert.DoesNotContain("ListArea2", r.Body);
        // Sort 1 with no price range includes the dear info the range left out.
        Assert.Contains("ListDear", (await b.Get("/s1_a1_m0_p1.html")).Body);
        Assert.Contains("boxTitle", r.Body);
        // The displaytype cookie at 1 switches the list markup from boxTitle to mblTitle entries.
        b.SetCookie("displaytype", "1");
        Assert.Contains("mblTitle", (await b.Get("/s3_a1_m100,1000_p1.html")).Body);

        // The page size setting (s1): empty keeps the default; 6 puts the second of two
        // wide pinned infos (weight 4) across the page end, and page 2 still shows.
        Info("ListWideA", ("price", 77777), ("topstate", 4));
        Info("ListWideB", ("price", 77777), ("topstate", 4));
        // The current value is saved so that finally can put it back.
        var s1 = site.Scalar("select top 1 qth8s1 from zenravel_webconfig");
        try
        {
            site.Exec("update zenravel_webconfig set qth8s1=''");
            var empty = await site.Browser().Get("/s3_a1_m100,1000_p1.html");
            Assert.Equal(200, empty.Status);
            Assert.Contains("ListPlain", empty.Body);
            site.Exec("update zenravel_webconfig set qth8s1='6'");
            // The price range 77770 to 77780 matches only the two wide infos, and page 2 must
            // still answer 200.
            var wide = await site.Browser().Get("/s0_a0_m77770,77780_p1.html");
            Assert.Contains("ListWideA", wide.Body);
            Assert.Contains("ListWideB", wide.Body);
            Assert.Equal(200, (await site.Browser().Get("/s0_a0_m77770,77780_p2.html")).Status);
        }
        finally
        {
            site.Exec("update zenravel_webconfig set qth8s1=@s", ("@s", s1));
        }
    }

    [Fact]
    public async Task InfoPageShowsInfoAndReviewsUnknownGoesToNotFound()
    {
        // sortname and sortname1 are stored on the info itself.
        int id = Info("DetailInfo", ("content", "DetailContent"), ("sort", 1), ("sort1", 3), ("sortname", "房屋租售"), ("sortname1", "房屋出租"));
        site.Exec("insert into zenravel_review (mid, content, ip, power) values (@m, 'DetailReview', '1.2.3.4', 1)", ("@m", id));
        // The desktop and WAP detail pages must both show the info and its approved review.
        foreach (var url in new[] { $"/{id}.html", $"/wap/{id}.html" })
        {
            var r = await site.Browser().Get(url);
            Assert.Contains("DetailInfo", r.Body);
            Assert.Contains("DetailContent", r.Body);
            Assert.Contains("DetailReview", r.Body);
        }
        var miss = await site.Browser().Get("/987654.html");
        // An unknown id redirects to the not-found page, which itself replies 404.
        Assert.Equal("/notfound.aspx", miss.Location);
        var nf = await site.Browser().Get(miss.Location);
        Assert.Equal(404, nf.Status);
        Assert.Contains("页面不存在", nf.Body);
    }

    [Fact]
    public async Task WapListingShowsInfosOfASort()
    {
        int id = Info("WapInfo", ("sort", 2), ("sort1", 5));
        Info("WapOther", ("sort", 1), ("sort1", 4));
        Info("Tom & Jerry", ("sort", 2), ("sort1", 5));   // a title as the admin edit stores it
        var r = await site.Browser().Get("/wap/s5_a0_m0_p1.html");
        Assert.Contains($"/wap/{id}.html", r.Body);
        // The raw & in the stored title is HTML-encoded in the link text.
        Assert.Contains(">Tom &amp; Jerry</a>", r.Body);
        Assert.DoesNotContain("WapOther", r.Body);
        Assert.Contains("WapInfo", (await site.Browser().Get("/wap/")).Body);
    }

    [Fact]
    public async Task MerchantListShowsApprovedMerchantsOfACategoryVipFirst()
    {
        int plain = Merchant("BizPlain", 0, 3), vip = Merchant("BizVip", 1, 3);
        Merchant("BizHidden", 0, 3, power: 1);
        Merchant("BizElsewhere", 0, 4);
        var r = await site.Browser().Get("/biz/s3_a1_p1.html");
        // In category 3 at area 1 the VIP merchant is listed before the plain one; a VIP links to
        // its mini-site and a plain one to its card.
        Assert.True(r.Body.IndexOf("BizVip") >= 0 && r.Body.IndexOf("BizVip") < r.Body.IndexOf("BizPlain"));
        Assert.Contains($"/company/company_{vip}.html", r.Body);
        Assert.Contains($"/biz/show-{plain}.html", r.Body);
        Assert.DoesNotContain("BizHidden", r.Body);
        Assert.DoesNotContain("BizElsewhere", r.Body);
        // The directory root lists merchants of every category.
        Assert.Contains("BizElsewhere", (await site.Browser().Get("/biz/")).Body);
    }

    [Fact]
    public async Task MerchantCardShowsReviewsAndSimilarAndCountsOneVisitADay()
    {
        int id = Merchant("CardBiz", 0, 6);
        Merchant("CardSimilar", 0, 6);
        // reviewSort 1 is labelled as a review and 2 as a report; reviewRevert is the merchant's
        // answer shown below it.
        site.Exec("insert into zenravel_bizreview (reviewBizId, reviewContent, reviewSort, reviewRevert, power) values (@i, 'CardReview', 1, 'CardAnswer', 1)", ("@i", id));
        site.Exec("insert into zenravel_bizreview (reviewBizId, reviewContent, reviewSort, power) values (@i, 'CardReport', 2, 1)", ("@i", id));
        var b = site.Browser();
        var r = await b.Get($"/biz/show-{id}.html");
        Assert.Contains("CardBiz", r.Body);
        Assert.Contains("[评论]&nbsp;</span>CardReview", r.Body);
        Assert.Contains("商家回复：CardAnswer", r.Body);
        Assert.Contains("[举报]&nbsp;</span>CardReport", r.Body);
        Assert.Contains("CardSimilar", r.Body);
        // Three views come from two browsers, so point and today's point each rise by 2, not 3.
        await b.Get($"/biz/show-{id}.html");
        await site.Browser().Get($"/biz/show-{id}.html");
        Assert.Equal(2, Convert.ToInt32(site.Scalar("select point from zenravel_user_list where id=@i", ("@i", id))));
        Assert.Equal(2, Convert.ToInt32(site.Scalar("select zenravel_today_Point from zenravel_user_list where id=@i", ("@i", id))));
    }

    [Fact]
    public async Task AboutPagesShowSettingsAndMenu()
    {
        // Every about page shows the site name from settings and links to the advertising page in
        // its menu.
        string name = (string)site.Scalar("select top 1 qth8Name from zenravel_webconfig");
        foreach (var page in new[] { "index", "contact", "guanggao", "join", "links" })
        {
            var r = await site.Browser().Get($"/about/{page}.aspx");
            Assert.Equal(200, r.Status);
            Assert.Contains(name, r.Body);
            Assert.Contains("href=\"/about/guanggao.aspx\"", r.Body);
        }
        Assert.Contains((string)site.Scalar("select top 1 qth8about from zenravel_webconfig"), (await site.Browser().Get("/about/index.aspx")).Body);
    }

    [Fact]
    public async Task SiteMapListsCategoriesAndItsMerchantLinksFilter()
    {
        var r = await site.Browser().Get("/sitemap.aspx");
        Assert.Contains("/s3_a0_m0_p1.html", r.Body);
        Assert.Contains("房屋出租", r.Body);
        // The site map links merchant categories through the /biz/ query form, which filters by s.
        Assert.Contains("/biz/?s=5&a=", r.Body);
        Merchant("MapBiz", 0, 5);
        Merchant("MapOther", 0, 6);
        var biz = await site.Browser().Get("/biz/?s=5&a=");
        Assert.Contains("MapBiz", biz.Body);
        Assert.DoesNotContain("MapOther", biz.Body);
    }

    [Fact]
    public async Task DeleteInfoNeedsItsPassword()
    {
        // The stored delete password is the middle 16 characters of the MD5 hex, as
        // SiteFixture.Md5 with length 16 gives.
        string hash = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes("secret"))).ToLower().Substring(8, 16);
        int id = Info("DelInfo", ("adminpassword", hash), ("content", "两室一厅&nbsp;近地铁"));
        var b = site.Browser();
        var url = $"/delinfo/index.aspx?id={id}";
        var r = await b.Get(url);
        Assert.Contains("DelInfo", r.Body);
        // The content is written without re-encoding, so the stored &nbsp; stays an entity.
        Assert.Contains("<p>两室一厅&nbsp;近地铁</p>", r.Body);
        Assert.Contains("请输入密码！", r.Body);
        Assert.Contains("密码错误", (await b.Post(url, new() { ["pass"] = "wrong" })).Body);
        Assert.Contains("信息删除成功！", (await b.Post(url, new() { ["pass"] = "secret" })).Body);
        Assert.Equal(0, Convert.ToInt32(site.Scalar("select count(*) from zenravel_mess where id=@i", ("@i", id))));
    }

    [Fact]
    public async Task FavouritesListTheInfosOfTheCookie()
    {
        int a = Info("FavOne"), c = Info("FavTwo");
        var b = site.Browser();
        // The two ids are joined by a comma that is URL-encoded in the cookie value.
        b.SetCookie("favorite", $"{a}%2C{c}");
        var r = await b.Get("/favorite/");
        Assert.Contains("FavOne", r.Body);
        Assert.Contains("FavTwo", r.Body);
        // Each favourite carries a remove link that names its id.
        Assert.Contains($"fCleInfoFav('{a}')", r.Body);
    }

    [Fact]
    public async Task NoticesComeFromTheirTemplates()
    {
        string name = (string)site.Scalar("select top 1 qth8Name from zenravel_webconfig");
        foreach (var (s, text) in new[] { ("NoChecked", "信息等待审核"), ("DutyFree", "免责声明"), ("Vip", "商家网站未开通") })
        {
            var r = await site.Browser().Get($"/tishi/index.aspx?s={s}");
            Assert.Equal(200, r.Status);
            Assert.Contains(text, r.Body);
            Assert.Contains(name, r.Body);
        }
        Assert.Contains("商家网站未开通", (await site.Browser().Get("/tishi.htm")).Body);
        // An unknown notice name gives 404, and a merchant with power 1 gets its own notice
        // instead of a card.
        Assert.Equal(404, (await site.Browser().Get("/tishi/index.aspx?s=NotFound")).Status);
        int locked = Merchant("LockedBiz", 0, 3, power: 1);
        Assert.Contains("商家未通过审核", (await site.Browser().Get($"/biz/show-{locked}.html")).Body);
    }
}
