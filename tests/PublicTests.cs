using Xunit;

[Collection("site")]
public class PublicTests
{
    readonly SiteFixture site;
    public PublicTests(SiteFixture site) { this.site = site; }

    [Fact]
    public async Task HomePageListsBusinessCategoriesAndInfos()
    {
        site.Exec("insert into zenravel_mess (title, content, sort, sort1, sortname, sortname1, power, topstate, overdate) values (@t, 'c', 1, 2, 'a', 'b', 1, 0, @d)",
            ("@t", "HomeInfoTitle"), ("@d", DateTime.Now.AddDays(10)));
        int id = Convert.ToInt32(site.Scalar("select max(id) from zenravel_mess where title='HomeInfoTitle'"));
        var r = await site.Browser().Get("/");
        Assert.Equal(200, r.Status);
        var bizSort = site.Scalar("select top 1 id from zenravel_bizsort order by id");
        Assert.Contains($"/biz/s{bizSort}_a0_p1.html", r.Body);
        Assert.Contains($"/{id}.html", r.Body);
        Assert.Contains("HomeInfoTitle", r.Body);
    }
}
