<%@ Page Language="C#" Inherits="about_links" %>
<%@ Register TagPrefix="uc" TagName="top" Src="~/inc/top.ascx" %>
<%@ Register TagPrefix="uc" TagName="foot" Src="~/inc/foot.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>友情链接 - <%=sWebName%></title>
</head>
<body>
<uc:top ID="top" runat="server" />
<div class="aboutLeft"><%=sAboutLeft%></div>
<div class="aboutMain">
<h1>友情链接</h1>
<div class="links"><%=sLink1%></div>
<p>交换链接请联系：电话：<%=sWebTel%> QQ：<%=sWebQq%> 邮箱：<%=sWebEmail%></p>
</div>
<uc:foot ID="foot" runat="server" />
</body>
</html>
