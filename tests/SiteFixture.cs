/*
 * Starts one copy of the site for the whole test run and gives tests database access and an HTTP
 * client. The constructor copies src/ into a temporary directory, launches run.sh with that copy
 * and a database path in the environment, and polls the home page until it answers 200 or four
 * minutes pass. Exec and Scalar open a new SQL Server connection per call with parameters from
 * name-value pairs. Browser keeps its own cookies, does not follow redirects and decodes bodies by
 * the reply's charset. The SiteCollection definition makes xUnit share a single SiteFixture across
 * all classes in the "site" collection, and Dispose stops the process tree and removes the
 * temporary directory.
 */
using System.Data.SqlClient;
using System.Diagnostics;
using System.Net;
using System.Text;
using Xunit;

// Starts the site as the README does (run.sh), on a copy of src/ and a fresh database, for all tests.
public class SiteFixture : IDisposable
{
    public const string Base = "http://localhost";
    const string ConnStr = "Data Source=127.0.0.1,1433;Initial Catalog=site;User ID=sa;Password=sa;Encrypt=false;Pooling=false";
    /// <summary>
    /// Every file the site or the tests write, such as templates and the database, goes under this
    /// directory, so the repository stays untouched.
    /// </summary>
    readonly string temp = Directory.CreateTempSubdirectory("site-test.").FullName;
    readonly Process run;
    public string Root { get; }

    public SiteFixture()
    {
        // Registering code pages makes GB2312 available both to template reads and to decoding
        // replies that declare it.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        string repo = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(repo, "run.sh"))) repo = Path.GetDirectoryName(repo);
        Root = Path.Combine(temp, "src");
        Process.Start("cp", new[] { "-r", Path.Combine(repo, "src"), Root }).WaitForExit();
        var start = new ProcessStartInfo("bash", new[] { Path.Combine(repo, "run.sh") }) { RedirectStandardOutput = true, RedirectStandardError = true };
        start.Environment["SITE_ROOT"] = Root;
        start.Environment["SITE_DB"] = Path.Combine(temp, "site.db");
        run = Process.Start(start);
        // Both output streams are read and discarded so a full pipe cannot block the server
        // process.
        run.OutputDataReceived += (_, e) => { }; run.BeginOutputReadLine();
        run.ErrorDataReceived += (_, e) => { }; run.BeginErrorReadLine();
        var until = DateTime.Now.AddMinutes(4);
        while (true)
        {
            // Connection errors while the server starts are ignored, and the loop retries once a
            // second.
            try { if (Browser().Get("/").Result.Status == 200) break; } catch (Exception) { }
            // Gives up at once if run.sh has exited, otherwise after four minutes.
            if (run.HasExited || DateTime.Now > until) throw new Exception("the site did not start");
            Thread.Sleep(1000);
        }
    }

    public Browser Browser() => new Browser();

    // tools.md5: the lower-case MD5 hex of a text, or its 16 middle characters.
    public static string Md5(string text, int length)
    {
        string hash = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLower();
        // For length 16 returns characters 8 to 23 of the 32-character hex; any other length
        // returns all 32.
        return length == 16 ? hash.Substring(8, 16) : hash;
    }

    /// <summary>
    /// Returns the affected row count; the connection closes when the call ends.
    /// </summary>
    public int Exec(string sql, params (string, object)[] args)
    {
        using var con = new SqlConnection(ConnStr);
        using var cmd = Command(con, sql, args);
        return cmd.ExecuteNonQuery();
    }

    public object Scalar(string sql, params (string, object)[] args)
    {
        using var con = new SqlConnection(ConnStr);
        using var cmd = Command(con, sql, args);
        return cmd.ExecuteScalar();
    }

    static SqlCommand Command(SqlConnection con, string sql, (string, object)[] args)
    {
        con.Open();
        var cmd = new SqlCommand(sql, con);
        // A null value is sent as DBNull, since a parameter with a null value would not be sent.
        foreach (var (name, value) in args) cmd.Parameters.AddWithValue(name, value ?? DBNull.Value);
        return cmd;
    }

    public void Dispose()
    {
        // Kills the whole process tree started by run.sh, not only bash; errors during shutdown
        // and cleanup are ignored.
        try { run.Kill(true); run.WaitForExit(10000); } catch (Exception) { }
        try { Directory.Delete(temp, true); } catch (Exception) { }
    }
}

[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<SiteFixture> { }

/// <summary>
/// Location is null when the reply has no Location header, which is how tests tell redirects from
/// pages.
/// </summary>
public record Reply(int Status, string Location, string Body, string ContentType = null);

// A browser: its own cookies, no automatic redirects, an optional Referer.
public class Browser
{
    readonly CookieContainer cookies = new CookieContainer();
    readonly HttpClient http;

    public Browser()
    {
        // Redirects are not followed, so tests can read a 302 and its Location.
        http = new HttpClient(new HttpClientHandler { CookieContainer = cookies, AllowAutoRedirect = false }) { Timeout = TimeSpan.FromMinutes(3) };
    }

    public Task<Reply> Get(string url, string referer = null) => Send(new HttpRequestMessage(HttpMethod.Get, SiteFixture.Base + url), referer);

    public Task<Reply> Post(string url, Dictionary<string, string> form, string referer = null) =>
        Send(new HttpRequestMessage(HttpMethod.Post, SiteFixture.Base + url) { Content = new FormUrlEncodedContent(form) }, referer);

    public Task<Reply> Upload(string url, string field, string fileName, byte[] data, Dictionary<string, string> form = null, string referer = null)
    {
        var content = new MultipartFormDataContent();
        foreach (var pair in form ?? new()) content.Add(new StringContent(pair.Value), pair.Key);
        content.Add(new ByteArrayContent(data), field, fileName);
        return Send(new HttpRequestMessage(HttpMethod.Post, SiteFixture.Base + url) { Content = content }, referer);
    }

    public void SetCookie(string name, string value) => cookies.Add(new Uri(SiteFixture.Base), new Cookie(name, value, "/"));

    public string Cookie(string name) => cookies.GetCookies(new Uri(SiteFixture.Base))[name]?.Value;

    async Task<Reply> Send(HttpRequestMessage request, string referer)
    {
        // A referer beginning with "/" is joined to Base; any other is used as a full URL.
        if (referer != null) request.Headers.Referrer = new Uri(referer.StartsWith("/") ? SiteFixture.Base + referer : referer);
        using var response = await http.SendAsync(request);
        var bytes = await response.Content.ReadAsByteArrayAsync();
        var charset = response.Content.Headers.ContentType?.CharSet;
        // Bodies are decoded by the declared charset, so GB2312 pages compare correctly with
        // Chinese literals; without a charset UTF-8 is used.
        var body = Encoding.GetEncoding(string.IsNullOrEmpty(charset) ? "utf-8" : charset).GetString(bytes);
        // OriginalString keeps a relative Location exactly as the server sent it, which the
        // equality checks rely on.
        return new Reply((int)response.StatusCode, response.Headers.Location?.OriginalString, body, response.Content.Headers.ContentType?.ToString());
    }
}
