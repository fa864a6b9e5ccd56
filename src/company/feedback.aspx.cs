/*
 * Renders a company's feedback page. tools.domainToUid returns the company id and sets the page
 * style and vip flag. template.action then builds feedback.html for that id and style, and the
 * result is written straight to the response. The redirect checks run before any template work, so
 * a redirected request never builds the page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

public partial class company_feedback : System.Web.UI.Page
{
    /// <summary>
    /// Serves feedback.html for the company resolved from the domain. An empty uid writes nothing,
    /// while "-1" or vip "0" redirects to tishi.htm.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        string uid;
        string pageStyle;
        string vip;
        uid = tools.domainToUid(out pageStyle, out vip);
        if (uid != "")
        {
            if (uid == "-1")
            {
                System.Web.HttpContext.Current.Response.Redirect("http://" + HttpContext.Current.Request.ServerVariables["server_name"].ToString()+"/tishi.htm"); 
                System.Web.HttpContext.Current.Response.End();
                return;
            }
            if (vip == "0")
            {
                System.Web.HttpContext.Current.Response.Redirect("http://" + HttpContext.Current.Request.ServerVariables["server_name"].ToString()+"/tishi.htm"); 
                System.Web.HttpContext.Current.Response.End();
                return;
            }
            // Response.End after the write stops the page's own markup from being appended to the
            // template output.
            string Html = template.action(uid,pageStyle, "feedback.html");
            Response.Write(Html);
            Response.End();
        }    
    }
}
