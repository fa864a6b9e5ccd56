<%@ Page Language="C#" AutoEventWireup="true" CodeFile="fabu2.aspx.cs" Inherits="user_fabu2" %>
<%@ Register TagPrefix="uc" TagName="userTop" Src="~/inc/userManageTop.ascx" %>
<%@ Register TagPrefix="uc" TagName="userLeft" Src="~/inc/userManageLeft.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>发布信息 - <%=sWebName%></title>
<script src="/js/site.js"></script>
</head>
<body>
<uc:userTop ID="userTop" runat="server" />
<uc:userLeft ID="userLeft" runat="server" selectValue="3" />
<div class="userMain">
<h2>发布信息</h2>
<ul>
<li><a href="fabu.aspx">发布产品</a></li>
<li><a href="fabu1.aspx">发布新闻</a></li>
</ul>
</div>
</body>
</html>
