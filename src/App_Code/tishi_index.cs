/*
 * Shows a notice page chosen by the query parameter "s": the page maps one of four fixed values to
 * a template file, and qTemplate.Fill loads that file from /template/ and replaces six ${...}
 * placeholders with site details from a new webinfo object before the page writes the result.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class tishi_index : System.Web.UI.Page, IRequiresSessionState
{
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    protected HttpApplication ApplicationInstance
    {
        get
        {
            return Context.ApplicationInstance;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        string tishireason = tools.requestQueryString("s");

        // A missing or unmatched "s" matches no case, so the response body stays empty.
        switch (tishireason)
        {
            case "NoChecked":
                Response.Write(qTemplate.Fill("NoChecked.html"));
                break;
            case "DutyFree":
                Response.Write(qTemplate.Fill("DutyFree.html"));
                break;
            case "Vip":
                Response.Write(qTemplate.Fill("Vip.html"));
                break;
            case "NotFound":
                // The status is set before the body is written so it goes out with the headers.
                Response.Status = "404 Not Found";
                Response.Write(qTemplate.Fill("NotFound.html"));
                break;
        }

        // Ends the response so nothing else is written after the template.
        Response.End();
    }
}
public class qTemplate
{
    /// <summary>
    /// 替换模板
    /// </summary>
    /// <param name="sTemplateName">模板名称</param>
    public static string Fill(string sTemplateName)
    {
        webinfo webInfo = new webinfo();
        String tishi = "/template/" + sTemplateName;
        String newtishi = tools.getTemplate(tishi);
        // Replace swaps every occurrence of each placeholder; any other ${...} text stays as it
        // is.
        newtishi = newtishi.Replace("${WebName}", webInfo.name);
        newtishi = newtishi.Replace("${WebTel}", webInfo.tel);
        newtishi = newtishi.Replace("${WebQQ}", webInfo.qq);
        newtishi = newtishi.Replace("${WebDomain}", webInfo.domain);
        newtishi = newtishi.Replace("${WebStat}", webInfo.stat);
        newtishi = newtishi.Replace("${WebIpc}", webInfo.ipc);
        return newtishi;
    }
}
