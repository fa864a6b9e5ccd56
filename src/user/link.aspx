<%@ Page Language="C#" AutoEventWireup="true" CodeFile="link.aspx.cs" Inherits="user_link" %>
<%@ Register TagPrefix="uc" TagName="userTop" Src="~/inc/userManageTop.ascx" %>
<%@ Register TagPrefix="uc" TagName="userLeft" Src="~/inc/userManageLeft.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>友情链接 - <%=sWebName%></title>
<script src="/js/site.js"></script>
</head>
<body>
<uc:userTop ID="userTop" runat="server" />
<uc:userLeft ID="userLeft" runat="server" selectValue="7" />
<div class="userMain">
<h2>友情链接</h2>
<table class="messTable">
<tr><th>名称</th><th>网址</th><th>排序</th><th>操作</th></tr>
<%=linkTableStr%>
</table>
<form name="addLink" action="action.aspx?s=addLink" method="post">
名称 <input type="text" name="linkName" /> 网址 <input type="text" name="linkUrl" value="http://" size="40" /> <input type="submit" value="添加" />
</form>
</div>
</body>
</html>
