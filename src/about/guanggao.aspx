<%@ Page Language="C#" Inherits="about_guanggao" %>
<%@ Register TagPrefix="uc" TagName="top" Src="~/inc/top.ascx" %>
<%@ Register TagPrefix="uc" TagName="foot" Src="~/inc/foot.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>广告服务 - <%=sWebName%></title>
</head>
<body>
<uc:top ID="top" runat="server" />
<div class="aboutLeft"><%=sAboutLeft%></div>
<div class="aboutMain">
<h1>广告服务</h1>
<p>在<%=sWebName%>投放广告，请联系：<br />电话：<%=sWebTel%><br />QQ：<%=sWebQq%></p>
</div>
<uc:foot ID="foot" runat="server" />
</body>
</html>
