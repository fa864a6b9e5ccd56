<%@ Page Language="C#" AutoEventWireup="true" CodeFile="messManage.aspx.cs" Inherits="user_messManage" %>
<%@ Register TagPrefix="uc" TagName="userTop" Src="~/inc/userManageTop.ascx" %>
<%@ Register TagPrefix="uc" TagName="userLeft" Src="~/inc/userManageLeft.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>产品管理 - <%=sWebName%></title>
<script src="/js/site.js"></script>
</head>
<body>
<uc:userTop ID="userTop" runat="server" />
<uc:userLeft ID="userLeft" runat="server" selectValue="4" />
<div class="userMain">
<h2>产品管理</h2>
<p><a href="fabu.aspx">发布产品</a></p>
<table class="messTable">
<tr><th>分类</th><th>标题</th><th>排序</th><th>价格</th><th>操作</th></tr>
<%=messStr%>
</table>
<div class="page"><%=pageStr%></div>
</div>
</body>
</html>
