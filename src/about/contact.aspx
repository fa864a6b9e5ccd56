<%@ Page Language="C#" Inherits="about_contact" %>
<%@ Register TagPrefix="uc" TagName="top" Src="~/inc/top.ascx" %>
<%@ Register TagPrefix="uc" TagName="foot" Src="~/inc/foot.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>联系我们 - <%=sWebName%></title>
</head>
<body>
<uc:top ID="top" runat="server" />
<div class="aboutLeft"><%=sAboutLeft%></div>
<div class="aboutMain">
<h1>联系我们</h1>
<p>网站：<%=sWebName%><br />电话：<%=sWebTel%><br />QQ：<%=sWebQq%><br />地址：<%=sWebAddress%><br />邮箱：<%=sWebEmail%></p>
</div>
<uc:foot ID="foot" runat="server" />
</body>
</html>
