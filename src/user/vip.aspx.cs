/*
 * Requires only a login, not tools.valiVip, so non-VIP users sent here by other pages can view it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class user_vip : System.Web.UI.Page
{
    public string sWebName = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        string jumpUrl = "/login/";
        if (!tools.valiUser())
        {
            Response.Redirect(jumpUrl);
            Response.End();
        }
        else {

            webinfo infoArray = new webinfo();
            sWebName = infoArray.name;
        }
    }
}
