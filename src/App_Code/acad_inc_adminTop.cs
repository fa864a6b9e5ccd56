using System.Web.UI;

/// <summary>
/// The admin menu control of /acad/inc/adminTop.ascx (the menu is in its markup)
/// </summary>
public class acad_inc_adminTop : UserControl
{
}
