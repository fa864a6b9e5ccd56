<%@ Application Language="C#" %>
<%@ Import Namespace="System.Text.RegularExpressions" %>
<script runat="server">
    // URL rewriting: each public URL pattern the pages emit, and the page that serves it.
    static readonly string[,] rules = {
        { @"^/s(\d+)_a(\d+)_m([^_/]*)_p(\d+)\.html$", "/xinxi/index.aspx?s=$1&a=$2&m=$3&p=$4" },
        { @"^/wap/s(\d+)_a(\d+)_m([^_/]*)_p(\d+)\.html$", "/wap/index.aspx?s=$1&a=$2&m=$3&p=$4" },
        { @"^(?:/wap)?/(\d+)\.html$", "/wap/info.aspx?id=$1" },
        { @"^/biz/s(\d+)_a(\d+)_p(\d+)\.html$", "/biz/index.aspx?s=$1&a=$2&p=$3" },
        { @"^/biz/show-(\d+)\.html$", "/biz/show/index.aspx?id=$1" },
        { @"^/company/company_(\d+)\.html$", "/company/index.aspx?u=$1" },
        { @"^/company/(about|contact|feedback|products|news)_(\d+)\.html$", "/company/$1.aspx?u=$2" },
        { @"^/company/(products|news)_(\d+)_(.+)_(\d+)\.html$", "/company/$1.aspx?u=$2&s=$3&p=$4" },
        { @"^/company/show_(\d+)_(\d+)\.html$", "/company/show.aspx?u=$1&mid=$2" },
        { @"^/tishi\.htm$", "/tishi/index.aspx?s=Vip" },
        { @"^/notfound\.aspx$", "/tishi/index.aspx?s=NotFound" },
        { @"^(.*/)$", "$1index.aspx" },
    };

    void Application_BeginRequest(object sender, EventArgs e)
    {
        Response.Charset = "utf-8";
        string raw = Request.RawUrl, path = raw, query = "";
        int q = raw.IndexOf('?');
        if (q >= 0) { path = raw.Substring(0, q); query = raw.Substring(q + 1); }
        for (int i = 0; i < rules.GetLength(0); i++)
        {
            Match m = Regex.Match(path, rules[i, 0], RegexOptions.IgnoreCase);
            if (!m.Success) continue;
            string target = m.Result(rules[i, 1]);
            if (query != "") target += (target.Contains("?") ? "&" : "?") + query;
            Context.RewritePath(target);
            return;
        }
    }
</script>
