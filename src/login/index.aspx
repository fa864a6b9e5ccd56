<%@ Page Language="C#" AutoEventWireup="true" CodeFile="index.aspx.cs" Inherits="login_index" %>
<%@ Register TagPrefix="uc" TagName="top" Src="~/inc/top.ascx" %>
<%@ Register TagPrefix="uc" TagName="foot" Src="~/inc/foot.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>会员登录 - <%=sWebName%></title>
</head>
<body>
<uc:top ID="top" runat="server" />
<h2>会员登录</h2>
<form name="loginForm" method="post">
<p>用户名：<input type="text" name="qth8UserName" value="<%=userName%>" /></p>
<p>密码：<input type="password" name="qth8PassWord" /></p>
<p><input type="submit" value="登录" /> <a href="/register/">注册加入商家</a></p>
</form>
<uc:foot ID="foot" runat="server" />
<%=jsCode%>
</body>
</html>
