/*
 * Page_Load copies the name, phone and QQ from a new webinfo instance into public string fields
 * and loads the left column markup from /template/aboutLeft.html via tools.getTemplate; no about
 * text, address or email is read here.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class about_guanggao : System.Web.UI.Page
{
    public string sWebName = "";
    public string sWebTel = "";
    public string sWebQq = "";
    public string sAboutLeft = "";
    protected inc_top top;
    protected inc_foot foot;
    
    protected void Page_Load(object sender, EventArgs e)
    {
        webinfo mywebinfo = new webinfo();
        sWebName = mywebinfo.name;
        sWebTel = mywebinfo.tel;
        sWebQq = mywebinfo.qq;
        /////对于左侧栏目的载入
        sAboutLeft = tools.getTemplate("/template/aboutLeft.html");
    }
}
