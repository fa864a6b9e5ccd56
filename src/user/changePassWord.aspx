<%@ Page Language="C#" AutoEventWireup="true" CodeFile="changePassWord.aspx.cs" Inherits="user_changePassWord" %>
<%@ Register TagPrefix="uc" TagName="userTop" Src="~/inc/userManageTop.ascx" %>
<%@ Register TagPrefix="uc" TagName="userLeft" Src="~/inc/userManageLeft.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>修改密码 - <%=sWebName%></title>
<script src="/js/site.js"></script>
</head>
<body>
<uc:userTop ID="userTop" runat="server" />
<uc:userLeft ID="userLeft" runat="server" selectValue="11" />
<div class="userMain">
<h2>修改密码</h2>
<form id="form1" runat="server">
<table>
<tr><td>旧密码</td><td><asp:TextBox ID="oldPassword" runat="server" TextMode="Password" /></td></tr>
<tr><td>新密码</td><td><asp:TextBox ID="newPassword" runat="server" TextMode="Password" /> 6-16位</td></tr>
<tr><td>确认密码</td><td><asp:TextBox ID="newPassword1" runat="server" TextMode="Password" /></td></tr>
<tr><td></td><td><asp:Button ID="changeButton" runat="server" Text="修改" OnClick="action_change_Click" /> <span id="changePs" runat="server" class="color1"></span></td></tr>
</table>
</form>
</div>
</body>
</html>
