    /*
     * Prepares the post form and leaves its results in public string fields. It reads site
     * settings through webinfo and may store a randomly chosen validation entry in session. It
     * then builds two groups of randomly named text inputs and a random number. It requires the s
     * query value, redirecting to postsort.aspx without it, and resolves the category ids inside
     * it. Last, it refills the form values from the zenravel cookie.
     */
    using System;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Data.SqlClient;

    public class post : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
    {
        public string title="";//需中转保存的post数据，标题
        public string content="";//需中转保存的post数据，内容
        public string name="";//需中转保存的post数据，姓名
        public string price="";//需中转保存的post数据，价格
        public string overdate="";
        public string sSort="";
        public string sRandom="";
        public string sort="";//需中转保存的post数据，类别
        public string address="";//需中转保存的post数据，用户地址
        public string address1="";//需中转保存的post数据，需求地址
        public string pic="";//需中转保存的post数据，图片地址
        public string sWebName = "";
        public string sWebCity = "";
        public string sAns = "";
        public string sWebSitesay1 = "";//论坛和友情链接公告 2017-08-08
        public string adminpassword="";//需中转保存的post数据，快捷登录密码
        public string qq="";//需中转保存的post数据，web定义的QQ
        public string tel="";//需中转保存的post数据，web定义的手机号
        public string phone="";//需中转保存的post数据，web定义的固话号
        public string bt="全部信息";
        public string s9 = "";//发布信息时初始生效计时科
        //2017-11-15新加验证修改
        public string s15 = "";//s15验证开关
        public string sVali = "";//验证问题
        //2018-10-25 新增动态表单部分
        public string sDynamicForm="";//动态表单开关
        public string sDynamicFormStr="";
        public string sDynamicFormStr1="";
        public string bt1="";//输入框开关
        public string sSort1="";//二级分类
        public string sSort2="";//城市分类
        protected inc_top top;
        protected inc_foot foot;
        /// <summary>
        /// Casts Context.Profile to DefaultProfile, so a different profile type makes the cast
        /// throw.
        /// </summary>
        protected System.Web.Profile.DefaultProfile Profile
        {
            get
            {
                return (System.Web.Profile.DefaultProfile)this.Context.Profile;
            }
        }
        protected System.Web.HttpApplication ApplicationInstance
        {
            get
            {
                return this.Context.ApplicationInstance;
            }
        }
        protected void Page_Load(object sender, System.EventArgs e){
            // A negative Expires marks the response as already expired, so browsers refetch the
            // page and each load gets new random names and a new validation pick.
            Response.Expires = -1;
            webinfo thiswebinfo = new webinfo();
            sWebName = thiswebinfo.name;
            sWebSitesay1 = thiswebinfo.sitesay1;
            sWebCity = thiswebinfo.city;
            s9=thiswebinfo.s9;
            s15=thiswebinfo.s15;
            sVali=thiswebinfo.vali;
            //2018-10-25动态表单测试部分
            Random Discern = new Random();//动态表单部分增加随机参数,一次一变
            // When s15 is "0" and vali is non-empty, one line is picked at random. The text before
            // its first colon goes into both the session and sAns; for lines "a:b" and "c:d" the
            // result is "a" or "c". A line without a colon is kept whole.
            if (sVali != "" && s15 == "0") {//随机取一条验证问题
                string[] valiLines = sVali.Split('\n');
                string[] valiParts = valiLines[Discern.Next(valiLines.Length)].Split(':');
                // The session timeout is set to 10 minutes only when an entry is stored.
                Session.Timeout = 10;
                Session["VallatroVali"] = valiParts[0];
                sAns = valiParts[0];
            }
            sDynamicForm=thiswebinfo.dynamicform;
            // Each group holds 1 to 3 inputs, because Next(3) returns 0 to 2.
            int iR=Discern.Next(3)+1;
            for(;iR>0;iR--){
                string sD="";
                // Each name has 1 to 15 letters, and Next(24)+97 gives character codes for a
                // through x. Two inputs may get the same name.
                int iL=Discern.Next(15)+1;
                for(;iL>0;iL--){
                    sD=sD+(char)(Discern.Next(24)+97);//产生a-x的字母
                }
                sDynamicFormStr+="<input type=\"text\" name=\""+sD+"\" id=\""+sD+"\" onkeyup=\"preview()\" class=\"textInput h\" value=\"\" size=\"60\" />";
            }
            iR=Discern.Next(3)+1;
            for(;iR>0;iR--){
                string sD="";
                int iL=Discern.Next(15)+1;
                for(;iL>0;iL--){
                    sD=sD+(char)(Discern.Next(24)+97);//产生a-x的字母
                }
                sDynamicFormStr1+="<input type=\"text\" name=\""+sD+"\" id=\""+sD+"\" onkeyup=\"preview()\" class=\"textInput h\" value=\"\" size=\"60\" />";
            }
            //2018-10-25动态表单测试部分
            sRandom=Discern.Next().ToString();
            sSort=tools.requestQueryString("s");//从何处跳转而来
            // Response.Redirect with one argument ends the request, so nothing below runs when s
            // is missing.
            if (sSort==""){
                Response.Redirect("postsort.aspx");
            }else{
              string[] str1=sSort.Split(',');//存在小分类时，需预备ajax处理
                // With at least two comma-separated parts, the first two are parsed as ints,
                // becoming 0 when not numeric, and passed to tool.idToName to fill sSort1 and
                // sSort2; its out value is discarded. A single value leaves both empty.
                if(str1.Length>1){
                    int iRes1=0,iRes2=0,iRes3=0;
                    int.TryParse(str1[0],out iRes1);
                    int.TryParse(str1[1],out iRes2);
                    sSort1=tool.idToName(iRes1.ToString(),out iRes3);
                    sSort2=tool.idToName(iRes2.ToString(),out iRes3);
                 }
            }
              // Each cookie subkey is URL-decoded into the field of the same purpose.
              if (Request.Cookies["zenravel"] != null){//取得cookie部分
                  title = Server.UrlDecode(Request.Cookies["zenravel"]["title"].ToString());
                  content = Server.UrlDecode(Request.Cookies["zenravel"]["content"].ToString());
                  name = Server.UrlDecode(Request.Cookies["zenravel"]["name"].ToString());
                  price = Server.UrlDecode(Request.Cookies["zenravel"]["price"].ToString());
                  sort = Server.UrlDecode(Request.Cookies["zenravel"]["sort"].ToString());
                  adminpassword = Server.UrlDecode(Request.Cookies["zenravel"]["adminpassword"].ToString());
                  qq = Server.UrlDecode(Request.Cookies["zenravel"]["qq"].ToString());
                  tel = Server.UrlDecode(Request.Cookies["zenravel"]["tel"].ToString());
                  phone = Server.UrlDecode(Request.Cookies["zenravel"]["phone"].ToString());
                  address = Server.UrlDecode(Request.Cookies["zenravel"]["address"].ToString());
                  address1 = Server.UrlDecode(Request.Cookies["zenravel"]["address1"].ToString());
                  pic = Server.UrlDecode(Request.Cookies["zenravel"]["pic"].ToString());
                  overdate = Server.UrlDecode(Request.Cookies["zenravel"]["overdate"].ToString());
              }
        }
    }
