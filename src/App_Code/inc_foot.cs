/*
 * Footer user control that, on each load, copies the site's domain, phone, QQ, ipc, stat and name
 * from a new webinfo object into public strings for the markup.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class inc_foot : System.Web.UI.UserControl
{
    public string sWebTel = "", sWebQq = "", sWebIpc = "", sWebStat = "", sWebDomain = "",sWebName="";
    protected void Page_Load(object sender, EventArgs e)
    {
        webinfo myweb = new webinfo();
        sWebDomain = myweb.domain;
        sWebTel = myweb.tel;
        sWebQq = myweb.qq;
        sWebIpc = myweb.ipc;
        sWebStat = myweb.stat;
        sWebName = myweb.name;
    }
}
