/*
 * Image upload control. The button click checks the posted file's size and extension, saves the
 * file under a folder for the current day, and then writes a script. That script puts the saved
 * path into a field of the top window's form and submits that form. The form name comes from the
 * fn query value and the field name from tn, and jsString escapes both.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Drawing.Imaging;
using System.IO;

public partial class inc_fileUpLoad : System.Web.UI.UserControl
{

    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs the client function showDiv('startUp') when the button is clicked, before the
        // postback.
        actionUpLoad.Attributes.Add("onclick","showDiv('startUp')");
    }
    
    protected void actionUpLoad_Click(object sender, EventArgs e)
    {
        if (imageFileUpLoad.FileName.ToString() != "")
        {
            int itempSize = imageFileUpLoad.FileBytes.Length;
            if (itempSize > 2000000) uploadps.InnerHtml = "图片要小于1M";
            else
            {
                string sourcefileName = imageFileUpLoad.FileName.ToString();

                // Only the last three characters are taken, so "photo.JPG" gives "jpg", while
                // "a.jpeg" gives "peg" and is rejected.
                string ext = sourcefileName.Substring(sourcefileName.Length - 3).ToLower();
                if (ext == "jpg" || ext == "gif")
                {
                    string datepath = "/upload/" + DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString() + "/" + DateTime.Now.Day.ToString() + "/";
                    if (!Directory.Exists(Server.MapPath(datepath))) Directory.CreateDirectory(Server.MapPath(datepath));
                    Random randomtemp = new Random();
                    // The name is yyyyMMdd, then a random number from 0 to 9999, then the current
                    // seconds; for example, random 437 at second 05 gives <yyyyMMdd>43705.jpg.
                    string fileName = System.DateTime.Now.ToString("yyyyMMdd") + randomtemp.Next(10000) + System.DateTime.Now.ToString("ss") + "." + ext;
                    
                    imageFileUpLoad.SaveAs(Server.MapPath(datepath + fileName));
                    string filepath = datepath + fileName;
                    // Drops the leading slash, so the path handed to the form is relative, e.g.
                    // "upload/...".
                    filepath = filepath.Substring(1, filepath.Length - 1);
                    string targetName = tools.requestQueryString("tn");
                    string formName = tools.requestQueryString("fn");
                    uploadps.InnerHtml = "<script type=\"text/javascript\" language=\"javascript\">\ntop.document['" + jsString(formName) + "']['" + jsString(targetName) + "'].value='" + filepath + "'\ntop.document['" + jsString(formName) + "'].submit()</script>";
                }
                else
                {
                    uploadps.InnerHtml = "上传图片的格式必须是.jpg或.gif";
                }
            }
        }
        else
        {
            uploadps.InnerHtml = "请选择文件";
        }
    }

    private static string jsString(string s)
    {
        if (s == null) return "";
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (char c in s)
        {
            if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '_') sb.Append(c);
            else sb.AppendFormat("\\u{0:x4}", (int)c);
        }
        return sb.ToString();
    }
}
