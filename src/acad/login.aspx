<%@ Page Language="C#" AutoEventWireup="true" CodeFile="login.aspx.cs" Inherits="acad_login" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>管理员登录</title>
</head>
<body>
<h1>管理员登录</h1>
<p style="color:red"><%= sPs %></p>
<form method="post" action="login.aspx">
<p>用户名：<input type="text" name="us" /></p>
<p>密　码：<input type="password" name="ps" /></p>
<p><input type="submit" value="登录" /></p>
</form>
</body>
</html>
