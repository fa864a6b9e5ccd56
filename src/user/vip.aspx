<%@ Page Language="C#" AutoEventWireup="true" CodeFile="vip.aspx.cs" Inherits="user_vip" %>
<%@ Register TagPrefix="uc" TagName="userTop" Src="~/inc/userManageTop.ascx" %>
<%@ Register TagPrefix="uc" TagName="userLeft" Src="~/inc/userManageLeft.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>VIP会员 - <%=sWebName%></title>
<script src="/js/site.js"></script>
</head>
<body>
<uc:userTop ID="userTop" runat="server" />
<uc:userLeft ID="userLeft" runat="server" selectValue="" />
<div class="userMain">
<h2>VIP会员</h2>
<p>您使用的功能只对VIP会员开放。</p>
<p>VIP会员可以拥有自己的企业网站：发布产品和新闻、设置网站风格、管理友情链接、导航和留言，并可绑定独立域名。</p>
<p>开通VIP请与<%=sWebName%>联系：<a href="/about/contact.aspx">联系我们</a></p>
</div>
</body>
</html>
