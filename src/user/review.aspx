<%@ Page Language="C#" AutoEventWireup="true" CodeFile="review.aspx.cs" Inherits="user_review" %>
<%@ Register TagPrefix="uc" TagName="userTop" Src="~/inc/userManageTop.ascx" %>
<%@ Register TagPrefix="uc" TagName="userLeft" Src="~/inc/userManageLeft.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>评论管理 - <%=sWebName%></title>
<script src="/js/site.js"></script>
</head>
<body>
<uc:userTop ID="userTop" runat="server" />
<uc:userLeft ID="userLeft" runat="server" selectValue="10" />
<div class="userMain">
<h2>评论管理</h2>
<%=reviewStr%>
<div class="page"><%=pageStr%></div>
</div>
</body>
</html>
