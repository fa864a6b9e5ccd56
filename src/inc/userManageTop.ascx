<%@ Control Language="C#" AutoEventWireup="true" CodeFile="userManageTop.ascx.cs" Inherits="inc_userManageTop" %>
<div class="userTop">
<a href="/">首页</a> | <a href="/user/">会员中心</a> | 用户：<%=userName%> | 状态：<%=userState%> | 我的网站：<%=sCompanyUrl%> | <a href="/user/action.aspx?s=quit">退出</a>
</div>
