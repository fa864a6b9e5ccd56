/*
 * Guards the publish page: users who are not logged in go to /login/, and users failing the VIP
 * check go to vip.aspx; otherwise the page exposes the site name and uid to the markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Data.SqlClient;
public partial class user_fabu : Page{
    public string user_name = "";
    public string uid="";
	public string sWebName="";
    protected void Page_Load(object sender, EventArgs e){
        string jumpUrl="/login/";
        if(!tools.valiUser()){
            Response.Redirect(jumpUrl);
            Response.End();
        }else{
			webinfo webObj=new webinfo();
			sWebName=webObj.name;
            uid=tools.valiString(Request.Cookies["qth8User"]["id"].ToString());
            if(!tools.valiVip(uid)){
                Response.Redirect("vip.aspx");
                Response.End();
            }
        }
    }
    
}
