/*
 * Accepts one image posted in the form field "imgFile", rejects it when missing, over 2 MB or not
 * a jpg, gif, png or bmp, saves it under a per-day folder below /upload, and answers with a small
 * JSON object: error 0 with the site-relative url on success, error 1 with a message otherwise.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class admin_edit_QTH8Uploada9 : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        HttpPostedFile uploadFile = Request.Files["imgFile"];
        if (uploadFile != null && uploadFile.FileName.ToString() != "")
        {
            int sFileSize = uploadFile.ContentLength;
            // 2097152 is 2 × 1024 × 1024 bytes, so a file of exactly that size still passes.
            if (sFileSize > 2097152)
            {
                Response.Write("{\"error\":1,\"message\":\"上传图片请小于2M!\"}");
            }
            else
            {
                string sFileFullName = uploadFile.FileName.ToString();
                // The extension is the last three characters lowercased, so "Photo.PNG" gives
                // "png"; Math.Max keeps Substring in range for names shorter than three
                // characters.
                string sFileEXT = sFileFullName.Substring(Math.Max(0, sFileFullName.Length - 3)).ToLower();
                if (sFileEXT == "jpg" || sFileEXT == "gif" || sFileEXT == "png" || sFileEXT == "bmp")
                {
                    DateTime _dtNow = DateTime.Now;
                    string _sYear = _dtNow.Year.ToString();
                    string _sMonth = _dtNow.Month.ToString();
                    // Year, month and day are not zero-padded, so month 3 and day 5 give a folder
                    // ending in "/3/5/".
                    string _sUploadFolder = "/upload/" + _sYear + "/" + _sMonth + "/" + _dtNow.Day.ToString() + "/";
                    if (!System.IO.Directory.Exists(Server.MapPath(_sUploadFolder)))
                    {
                        System.IO.Directory.CreateDirectory(Server.MapPath(_sUploadFolder));
                    }
                    Random r = new Random();
                    
                    // The name is the date as yyyyMMdd, then r.Next(10000) (0 to 9999), then the
                    // current second as two digits, then the extension.
                    string sFileName = System.DateTime.Now.ToString("yyyyMMdd") + r.Next(10000) + System.DateTime.Now.ToString("ss") + "." + sFileEXT;
                    uploadFile.SaveAs(Server.MapPath(_sUploadFolder + sFileName));

                    string sFilePath = _sUploadFolder + sFileName;
                    Response.Write("{\"error\":0,\"url\":\"" + sFilePath + "\"}");
                }
                else
                {
                    Response.Write("{\"error\":1,\"message\":\"图片支持格式：jpg、gif、png、bmp!\"}");
                }
            }
        }
        else
        {
            Response.Write("{\"error\":1,\"message\":\"请选择上传文件！\"}");
        }
    }
}
