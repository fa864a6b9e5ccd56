/*
 * Writes a 64×24 PNG with four characters over five random silver lines and ends the response
 * after sending it. The session value is set before drawing, so every request for the image
 * replaces the code that will be checked.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;

// Captcha image of the registration form: draws a random code and keeps it in
// Session["VallatroValidate"], which reg_index compares with the typed qth8Validate.
public partial class register_vali : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Expires = -1;
        Random r = new Random();
        string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        string code = "";
        for (int i = 0; i < 4; i++)
        {
            code += chars[r.Next(chars.Length)];
        }
        Session["VallatroValidate"] = code;
        using (Bitmap bmp = new Bitmap(64, 24))
        using (Graphics g = Graphics.FromImage(bmp))
        using (Font font = new Font(FontFamily.GenericSansSerif, 13, FontStyle.Bold, GraphicsUnit.Pixel))
        using (MemoryStream ms = new MemoryStream())
        {
            g.Clear(Color.White);
            for (int i = 0; i < 5; i++)
            {
                g.DrawLine(Pens.Silver, r.Next(64), r.Next(24), r.Next(64), r.Next(24));
            }
            g.DrawString(code, font, Brushes.DarkBlue, 6, 4);
            bmp.Save(ms, ImageFormat.Png);
            Response.ClearContent();
            Response.ContentType = "image/png";
            Response.BinaryWrite(ms.ToArray());
            Response.End();
        }
    }
}
