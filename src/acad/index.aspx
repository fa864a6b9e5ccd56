<%@ Page Language="C#" %>
<%@ Register TagPrefix="uc" TagName="adminTop" Src="~/acad/inc/adminTop.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>网站管理</title>
</head>
<body>
<uc:adminTop ID="AdminTop1" runat="server" />
<h1>网站管理</h1>
<p><a href="login.aspx">管理员登录</a></p>
</body>
</html>
