<%@ Page Language="C#" AutoEventWireup="true" CodeFile="vipcode.aspx.cs" Inherits="user_vipcode" %>
<%@ Register TagPrefix="uc" TagName="userTop" Src="~/inc/userManageTop.ascx" %>
<%@ Register TagPrefix="uc" TagName="userLeft" Src="~/inc/userManageLeft.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>VIP证书 - <%=sWebName%></title>
<script src="/js/site.js"></script>
</head>
<body>
<uc:userTop ID="userTop" runat="server" />
<uc:userLeft ID="userLeft" runat="server" selectValue="" />
<div class="userMain">
<h2>VIP证书</h2>
<table class="vipCode">
<tr><td>公司名称</td><td><%=name%></td></tr>
<tr><td>用户名</td><td><%=username%></td></tr>
<tr><td>VIP开始日期</td><td><%=vipdate1%></td></tr>
<tr><td>VIP到期日期</td><td><%=vipdate2%></td></tr>
</table>
<p><%=sWebName%> <%=sWebDomain%></p>
</div>
</body>
</html>
