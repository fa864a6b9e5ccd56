<%@ Page Language="C#" Inherits="about_join" %>
<%@ Register TagPrefix="uc" TagName="top" Src="~/inc/top.ascx" %>
<%@ Register TagPrefix="uc" TagName="foot" Src="~/inc/foot.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>商家加盟 - <%=sWebName%></title>
</head>
<body>
<uc:top ID="top" runat="server" />
<div class="aboutLeft"><%=sAboutLeft%></div>
<div class="aboutMain">
<h1>商家加盟</h1>
<p>欢迎商家加入<%=sWebName%>，<a href="/register/">注册成为商家</a>。</p>
<p>网站：<%=sWebName%><br />电话：<%=sWebTel%><br />QQ：<%=sWebQq%><br />地址：<%=sWebAddress%><br />邮箱：<%=sWebEmail%></p>
</div>
<uc:foot ID="foot" runat="server" />
</body>
</html>
