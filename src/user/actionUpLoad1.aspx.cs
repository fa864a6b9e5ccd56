/*
 * Takes one uploaded image and reports the result to the top window through script. Page_Load
 * stores the field name n in picname. If the referrer and user checks pass, it makes the file
 * input's change event click the upload button and call top.showStartUp; otherwise it ends the
 * response. actionUpLoad_Click checks size and extension and saves the file under a dated folder.
 * It then emits a call to top.valiUpPic with picname and the saved path, or with an empty path
 * when the file is rejected.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Data.SqlClient;
using System.IO;
public partial class user_actionUpLoad1 : Page{
	public string picname="";
    protected void Page_Load(object sender, EventArgs e){
		picname=tools.requestQueryString("n");
        if(tools.valiRefer() && tools.valiUser()){
            imageFileUpLoad.Attributes.Add("onchange","actionUpLoad.click(); top.showStartUp('"+HttpUtility.JavaScriptStringEncode(picname)+"');");
			imageFileUpLoad.Attributes.Add("size","1");
        }else{
			Response.End();
		}
    }

    protected void actionUpLoad_Click(object sender, EventArgs e)
    {
        if (imageFileUpLoad.FileName.ToString() != "")
        {
            int fileLength = imageFileUpLoad.FileBytes.Length;

            // Files over 2,000,000 bytes are rejected with an empty path.
            if (fileLength>2000000)
            {
				uploadps.InnerHtml="<script language=\"javascript\" type=\"text/javascript\">\r\nalert(\"图片要小于1M\")\r\ntop.valiUpPic(\""+HttpUtility.JavaScriptStringEncode(picname)+"\",\"\")</script>";
            }
            else
            {
                string fileName = imageFileUpLoad.FileName.ToString();
                // Only the last three characters are compared, so photo.JPG gives jpg and is
                // accepted, while photo.jpeg gives peg and is rejected.
                string fileType = fileName.Substring(fileName.Length - 3).ToLower();
                if (fileType == "jpg" || fileType == "gif")
                {

                    // Month and day are not zero-padded: month 3, day 5 gives /upload/<year>/3/5/.
                    string path = "/upload/" + DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString() + "/" + DateTime.Now.Day.ToString() + "/";
                    if (!Directory.Exists(Server.MapPath(path)))
                    {
                        Directory.CreateDirectory(Server.MapPath(path));
                    }

                    //保存的文件名字
                    Random r = new Random();
                    // The name is the yyyyMMdd date, then r.Next(10000) (0 to 9999, with no fixed
                    // width), then the two-digit seconds and the extension.
                    string newfileName = DateTime.Now.ToString("yyyyMMdd")+ r.Next(10000).ToString() + DateTime.Now.ToString("ss") + "." + fileType;
                    imageFileUpLoad.SaveAs(Server.MapPath(path + newfileName));

					string picPath=path+newfileName;
					// Drops the leading slash, so the parent receives a relative path such as
					// upload/<year>/3/5/<name>.jpg.
					picPath=picPath.Substring(1,picPath.Length-1);
					
					string tn=tools.requestQueryString("tn");
					string fn=tools.requestQueryString("fn");
					
					uploadps.InnerHtml="<script language=\"javascript\" type=\"text/javascript\">\r\ntop.valiUpPic(\""+HttpUtility.JavaScriptStringEncode(picname)+"\",\""+picPath+"\")</script>";

                }
				else
                {
					uploadps.InnerHtml="<script language=\"javascript\" type=\"text/javascript\">\r\nalert(\"上传图片的格式必须是.jpg或.gif\")\r\ntop.valiUpPic(\""+HttpUtility.JavaScriptStringEncode(picname)+"\",\"\")</script>";
                }
            }
        }

    }
}
