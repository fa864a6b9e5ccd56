/*
 * Loads data for a links page: Page_Load copies about text, QQ, phone, name, address and email
 * from a new webinfo into public fields, plus link1 into sLink1, then loads
 * /template/aboutLeft.html through tools.getTemplate.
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
///关于网站 - 友情链接文件
/// </summary>
public partial class about_links : System.Web.UI.Page
{
    public string sWebAbout = "";
    public string sWebTel = "";
    public string sWebQq = "";
    public string sWebName = "";
    public string sWebAddress = "";
    public string sWebEmail = "";
    public string sAboutLeft = "";
    /// <summary>
    /// sLink1 takes webinfo.link1 on load and stays empty before then.
    /// </summary>
    public string sLink1 = "";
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
        sLink1 = mywebinfo.link1;
        /////对于左侧栏目的载入
        sAboutLeft = tools.getTemplate("/template/aboutLeft.html");
    }
}
