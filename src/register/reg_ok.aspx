<%@ Page Language="C#" Inherits="vallatro.reg.reg_ok" %>
<%@ Register TagPrefix="uc" TagName="top" Src="~/inc/top.ascx" %>
<%@ Register TagPrefix="uc" TagName="foot" Src="~/inc/foot.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>注册成功</title>
</head>
<body>
<uc:top ID="top" runat="server" />
<h2>注册成功</h2>
<p>用户名：<%=HttpUtility.HtmlEncode(Request.QueryString["username"])%>，电子邮箱：<%=HttpUtility.HtmlEncode(Request.QueryString["email"])%></p>
<p>您已登录，<a href="/user/">进入管理中心</a>完善企业资料。</p>
<uc:foot ID="foot" runat="server" />
</body>
</html>
