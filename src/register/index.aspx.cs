/*
 * Registers a member from a posted form. After the referer check and a captcha compare, the name,
 * email and passwords are validated, a zenravel_user_list row is inserted with a 16-character MD5
 * password, and the new id is read back to set the qth8User cookie before redirecting to
 * reg_ok.aspx. On any failure, jsCode holds a script that refills name and email from the qth8Reg
 * cookie and shows an alert.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

public partial class reg_index : System.Web.UI.Page
{
    string constr = ConfigurationManager.ConnectionStrings["connstr"].ToString();
	public string jsCode = "";
	public string sWebName = "";
	public string sWebDomain = "";
	public string sWebCity = "";
	public string sRandom = "";
	public string s10 = "";
	
    protected void Page_Load(object sender, EventArgs e)
    {
		Response.Expires = -1;
		Random r = new Random();
		sRandom = r.Next().ToString();
		webinfo w = new webinfo();
		sWebName = w.name;
		sWebDomain = w.domain;
		sWebCity = w.city;
		s10 = w.s10;
		if (Request.Form.Count > 0 && tools.valiRefer() == true)
		{
			startReg();
		}
    }
    protected void startReg()
    {
        string uName = tools.requestForm("qth8UserName");
		string uPass = Request.Form["qth8PassWord"].ToString().Replace("'","");
		string uPass1 = Request.Form["qth8PassWord1"].ToString().Replace("'","");
		string uEmail = tools.requestForm("qth8Email");
		string vCode = tools.requestForm("qth8Validate").ToString();
		// The entered name and email are kept in the qth8Reg cookie so the failure scripts below
		// can refill the form.
		Response.Cookies["qth8Reg"]["userName"] = uName;
		Response.Cookies["qth8Reg"]["email"] = uEmail;
		
		string sessionCode = "";
		if (Session["VallatroValidate"] != null)
		{
			sessionCode = Session["VallatroValidate"].ToString();
		}
		
		// When the site setting s10 is "1", both codes are set to the same literal, so the captcha
		// check passes.
		if (s10 == "1")
		{
			vCode = "zenravel";
			sessionCode = "zenravel";
		}
		
		// The codes are compared case-insensitively, and an empty session code fails, so a captcha
		// must have been issued in this session.
		if (vCode.ToLower() == sessionCode.ToLower() && sessionCode != "")
		{
			//检查邮箱合法性
			if(Regex.IsMatch(uEmail,@"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$") == false || checkUserName(uName) == true || uPass1 != uPass || uPass == ""
				|| Regex.IsMatch(uName,@"^[a-zA-Z0-9_]{3,16}$") == false)
			{
				// Reached when the email is malformed, the name is taken, the passwords differ or
				// are empty, or the name is not 3 to 16 letters, digits or underscores.
				// JavaScriptStringEncode keeps the echoed values inside the single-quoted script
				// strings.
				jsCode += "<script>document.regForm.qth8UserName.value='"+ HttpUtility.JavaScriptStringEncode(Response.Cookies["qth8Reg"]["userName"].ToString()) +"'\n";
				jsCode += "document.regForm.qth8Email.value='"+ HttpUtility.JavaScriptStringEncode(Response.Cookies["qth8Reg"]["email"].ToString()) +"'\n";
				jsCode += "alert(\"请正确填写注册信息！\");</script>";			
			}
			else
			{
				SqlConnection Myconn = new SqlConnection(constr);
				Myconn.Open();
				string ip = Request.ServerVariables["REMOTE_ADDR"].ToString();				
				// The same client address fills both the registration IP column and the login IP
				// column.
				string addStr = "insert into zenravel_user_list(zenravel_user_name,zenravel_pass_word,zenravel_email,zenravel_Link,zenravel_reg_ip,zenravel_login_ip) values(@userName,@passWord,@email,'',@ip,@ip)";
				SqlCommand AddCmd = new SqlCommand(addStr , Myconn);
				AddCmd.Parameters.AddWithValue("@userName", uName);
				AddCmd.Parameters.AddWithValue("@passWord", this.md5(uPass,16));
				AddCmd.Parameters.AddWithValue("@email", uEmail);
				AddCmd.Parameters.AddWithValue("@ip", ip);
				AddCmd.ExecuteNonQuery();
				
				AddCmd = new SqlCommand("select top 1 id from zenravel_user_list where zenravel_user_name=@userName", Myconn);
				AddCmd.Parameters.AddWithValue("@userName", uName);
				// The id is read back by name, which depends on checkUserName having found no row
				// with that name just before.
				string id = AddCmd.ExecuteScalar().ToString();
				tools.updateBizTemp(id, 1);
				
				Myconn.Close();
				Myconn.Dispose();
				
				Response.Cookies["qth8User"]["id"] = id;
				Response.Cookies["qth8User"]["username"] = uName;
				// key hashes the 16-character password hash again to 32 characters, in the same
				// form the login page writes.
				Response.Cookies["qth8User"]["key"] = tools.md5(tools.md5(uPass, 16), 32);
				Response.Cookies["qth8User"].Expires = System.DateTime.Now.AddDays(1);
			
				Response.Redirect("reg_ok.aspx?username="+ uName +"&email="+ Server.UrlEncode(uEmail) +"");
				Response.End();
			}
		}
		else
		{
			jsCode += "<script>document.regForm.qth8UserName.value='"+ HttpUtility.JavaScriptStringEncode(Response.Cookies["qth8Reg"]["userName"].ToString()) +"'\n";
			jsCode += "document.regForm.qth8Email.value='"+ HttpUtility.JavaScriptStringEncode(Response.Cookies["qth8Reg"]["email"].ToString()) +"'\n";
			jsCode += "alert(\"验证码错误！\");</script>";
		}
    }
	/////////////////////检测用户名是否已经存在////////////////////////////
	public bool checkUserName(string uName)
	{
		// Returns true when any row has this name; a null name is searched as empty.
		SqlConnection Myconn = new SqlConnection(constr);
		SqlCommand selectCmd = new SqlCommand("select * from zenravel_user_list where zenravel_user_name=@userName" , Myconn);
		selectCmd.Parameters.AddWithValue("@userName", uName ?? "");
		Myconn.Open();
		SqlDataReader myReader = selectCmd.ExecuteReader();
		if (myReader.Read())
		{			
			selectCmd.Dispose();
			myReader.Close();
			myReader.Dispose();
			Myconn.Close();
			Myconn.Dispose();
			return true;
		}
		else
		{
			selectCmd.Dispose();
			myReader.Close();
			myReader.Dispose();
			Myconn.Close();
			Myconn.Dispose();
			return false;
		}
	}
    /// <summary>
    /// Returns the lowercase MD5 hex; code 16 keeps characters 8 through 23, the middle 16 of the
    /// 32, and any other code returns all 32.
    /// </summary>
    public string md5(string str, int code)
    {
		if (code == 16)
		{
			return FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower().Substring(8, 16);
		}
		else
		{
			return FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower();
		}
    }
}
