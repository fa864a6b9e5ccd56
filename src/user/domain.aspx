<%@ Page Language="C#" AutoEventWireup="true" CodeFile="domain.aspx.cs" Inherits="user_domain" %>
<%@ Register TagPrefix="uc" TagName="userTop" Src="~/inc/userManageTop.ascx" %>
<%@ Register TagPrefix="uc" TagName="userLeft" Src="~/inc/userManageLeft.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>我的域名 - <%=sWebName%></title>
<script src="/js/site.js"></script>
</head>
<body>
<uc:userTop ID="userTop" runat="server" />
<uc:userLeft ID="userLeft" runat="server" selectValue="" />
<div class="userMain">
<h2>我的域名</h2>
<p>默认域名：<a href="http://<%=defaultDomain%>" target="_blank"><%=defaultDomain%></a>　<a href="http://<%=defaultDomain1%>" target="_blank"><%=defaultDomain1%></a></p>
<table class="messTable">
<tr><th>绑定域名</th><th>日期</th></tr>
<%=domainTableStr%>
</table>
</div>
</body>
</html>
