<%@ Page Language="C#" Inherits="Sitemap" %>
<%@ Register TagPrefix="uc" TagName="top" Src="~/inc/top.ascx" %>
<%@ Register TagPrefix="uc" TagName="foot" Src="~/inc/foot.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>网站地图 - <%=sWebName%></title>
</head>
<body>
<uc:top ID="top" runat="server" />
<div class="aboutLeft"><%=sAboutLeft%></div>
<div class="aboutMain">
<h1><%=sWebCity%>网站地图</h1>
<div id="sitemap" runat="server"></div>
</div>
<uc:foot ID="foot" runat="server" />
</body>
</html>
