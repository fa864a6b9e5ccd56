/*
 * Guards the publishing page in two steps. A visitor who fails tools.valiUser is sent to /login/.
 * A logged-in user whose cookie uid fails tools.valiVip is sent to vip.aspx. Anyone who passes
 * only gets sWebName set from webinfo for the page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;

public partial class user_fabu2 : System.Web.UI.Page
{
    public string user_name="";
    public string uid = "";
    public string sWebName = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        string jumpUrl = "/login/";
        if (!tools.valiUser())
        {
            Response.Redirect(jumpUrl);
            Response.End();
        }
        else
        {
         
         
            webinfo infoArray = new webinfo();
            sWebName = infoArray.name;
                         uid = tools.valiString(Request.Cookies["qth8User"]["id"].ToString());
            // This check needs the uid from the qth8User cookie, so it runs only after
            // tools.valiUser has passed.
            if (!tools.valiVip(uid))
            {
                Response.Redirect("vip.aspx");
                Response.End();
            }
        }
    }
}
