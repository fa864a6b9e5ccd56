/*
 * Fills page-level strings for a contact page: Page_Load copies the about text, QQ, phone, name,
 * address and email from a new webinfo instance into public fields, then loads the left column
 * from /template/aboutLeft.html through tools.getTemplate.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
/// <summary>
///关于网站 - 联系我们文件
/// </summary>
public partial class about_contact : System.Web.UI.Page
{
    /// <summary>
    /// Each field starts empty and keeps that value until Page_Load assigns it.
    /// </summary>
    public string sWebAbout = "";
    public string sWebTel = "";
    public string sWebQq = "";
    public string sWebName = "";
    public string sWebAddress = "";
    public string sWebEmail = "";
    public string sAboutLeft = "";
    protected inc_top top;
    protected inc_foot foot;
    
    protected void Page_Load(object sender, EventArgs e)
    {
        webinfo mywebinfo = new webinfo();
        sWebAbout = mywebinfo.about;
        sWebQq = mywebinfo.qq;
        sWebTel = mywebinfo.tel;
        sWebName = mywebinfo.name;
        sWebAddress = mywebinfo.address;
        sWebEmail = mywebinfo.email;
        /////对于左侧栏目的载入
        sAboutLeft = tools.getTemplate("/template/aboutLeft.html");

    }
}
