<%@ Page Language="C#" AutoEventWireup="true" CodeFile="index.aspx.cs" Inherits="delinfo_index" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>删除信息 - <%=sWebName%></title>
</head>
<body>
<h1>删除信息</h1>
<% if (title != "") { %>
<div class="info"><h2><%=HttpUtility.HtmlEncode(title)%></h2><p><%=content%></p>
<p>手机：<%=HttpUtility.HtmlEncode(tel)%> 电话：<%=HttpUtility.HtmlEncode(phone)%> QQ：<%=HttpUtility.HtmlEncode(qq)%></p></div>
<form method="post" action="/delinfo/index.aspx?id=<%=HttpUtility.UrlEncode(id)%>">
管理密码：<input type="password" name="pass" /> <input type="submit" value="删除" />
<span class="ps"><%=sDelInfoPs%></span>
</form>
<% } %>
<p><a href="/"><%=sWebName%>首页</a></p>
</body>
</html>
