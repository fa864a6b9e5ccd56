<%@ Page Language="C#" %>
<%@ Register TagPrefix="uc" TagName="top" Src="~/inc/top.ascx" %>
<%@ Register TagPrefix="uc" TagName="foot" Src="~/inc/foot.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>发布信息 - 选择分类</title>
</head>
<body>
<uc:top ID="top" runat="server" />
<h2>发布信息：请选择分类</h2>
<form method="get" action="/post.aspx">
<% tool.showSort("s"); %>
<input type="submit" value="下一步" />
</form>
<uc:foot ID="foot" runat="server" />
</body>
</html>
