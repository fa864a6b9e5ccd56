/*
 * Header user control that loads site settings from webinfo and fills the /template/top.html
 * template with them. It exposes the filled template and the settings as public strings for the
 * markup.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class inc_top : System.Web.UI.UserControl
{
    public string keysword = "", hotKey = "热门搜索：";
    public string sWebName = "", sTop = "";
    public string sWebDomain = "", sWebQq = "", sWebTel = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        webinfo information = new webinfo();
        sWebName = information.name;
        sWebDomain = information.domain;
        sWebQq = information.qq;
        sWebTel = information.tel;
        // Each ${...} placeholder is replaced literally; a placeholder that is missing from the
        // template is simply skipped.
        sTop = tools.getTemplate("/template/top.html").Replace("${webtel}", sWebTel).Replace("${webqq}", sWebQq).Replace("${webdomain}", sWebDomain).Replace("${webname}", sWebName);
    }
}
