/*
 * Left menu control for user management. The page sets selectValue to a number given as text, and
 * on load the matching sortN field becomes "check", which the markup can use to mark the current
 * item.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class inc_userManageLeft : System.Web.UI.UserControl
{
    public string sortValue = "";
    public string sort1 = "", sort2 = "", sort3 = "", sort4 = "", sort5 = "", sort6 = "", sort7 = "", sort8 = "", sort9 = "", sort10 = "", sort11 = "";
    public string selectValue
    {
        set { sortValue = value; }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // Only "1" to "11" match. Any other value, including the empty default, leaves every sortN
        // field empty.
        switch (sortValue)
        {
            case "1":   sort1 = "check";break;
            case "2":   sort2 = "check";break;
            case "3":   sort3 = "check";break;
            case "4":   sort4 = "check";break;
            case "5":   sort5 = "check";break;
            case "6":   sort6 = "check";break;
            case "7":   sort7 = "check";break;
            case "8":   sort8 = "check";break;
            case "9":   sort9 = "check";break;
            case "10":   sort10 = "check";break;
            case "11":   sort11 = "check";break;
        }
    }
}
