<%@ Page Language="C#" AutoEventWireup="true" CodeFile="index.aspx.cs" Inherits="biz_show_index" %>
<%@ Register TagPrefix="uc" TagName="top" Src="~/inc/top.ascx" %>
<%@ Register TagPrefix="uc" TagName="foot" Src="~/inc/foot.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title><%=sTitle%> - <%=sWebName%></title>
<script src="/js/site.js"></script>
</head>
<body>
<uc:top ID="siteTop" runat="server" />
<div class="infolink"><%=sInfoLink%></div>
<h1><%=sTitle%><% if (sVip == "1") { %> <img src="/biz/images/vip.gif" alt="vip" /><% } %></h1>
<div class="bizpic"><%=sPic%></div>
<div class="bizmess">
手&nbsp;&nbsp;机：<%=sPhone%><br />
电&nbsp;&nbsp;话：<%=sTel%><br />
Ｑ&nbsp;&nbsp;Ｑ：<%=sQq%><br />
营业时间：<%=sBusinesshours%><br />
地&nbsp;&nbsp;址：<%=sAddress%><br />
网&nbsp;&nbsp;站：<a href="<%=sUrl%>" target="_blank"><%=sUrl%></a>
</div>
<div class="ad"><%=sAd%></div>
<h2>商家介绍</h2>
<div class="about"><%=sAbout%></div>
<h2>评论与举报</h2>
<div class="review"><%=sReviewMess%></div>
<div class="s12"><%=s12%></div>
<h2>类似商家</h2>
<ul class="aboutBiz"><%=aboutBiz%></ul>
<uc:foot ID="siteFoot" runat="server" />
</body>
</html>
