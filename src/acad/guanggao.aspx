<%@ Page Language="C#" AutoEventWireup="true" CodeFile="guanggao.aspx.cs" Inherits="admin_guanggao" ValidateRequest="false" %>
<%@ Register TagPrefix="uc" TagName="adminTop" Src="~/acad/inc/adminTop.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>广告管理</title>
</head>
<body>
<uc:adminTop ID="AdminTop1" runat="server" />
<h1>广告管理</h1>
<form id="form1" runat="server">
<table>
<tr><td>广告位 1</td><td><textarea id="ad1" runat="server" cols="80" rows="4"></textarea></td></tr>
<tr><td>广告位 2</td><td><textarea id="ad2" runat="server" cols="80" rows="4"></textarea></td></tr>
<tr><td>广告位 3</td><td><textarea id="ad3" runat="server" cols="80" rows="4"></textarea></td></tr>
<tr><td>广告位 4</td><td><textarea id="ad4" runat="server" cols="80" rows="4"></textarea></td></tr>
<tr><td>广告位 5</td><td><textarea id="ad5" runat="server" cols="80" rows="4"></textarea></td></tr>
<tr><td>广告位 6</td><td><textarea id="ad6" runat="server" cols="80" rows="4"></textarea></td></tr>
<tr><td>广告位 7</td><td><textarea id="ad7" runat="server" cols="80" rows="4"></textarea></td></tr>
<tr><td>广告位 8</td><td><textarea id="ad8" runat="server" cols="80" rows="4"></textarea></td></tr>
<tr><td>广告位 9</td><td><textarea id="ad9" runat="server" cols="80" rows="4"></textarea></td></tr>
<tr><td></td><td><input type="submit" id="btPost" runat="server" value="保存广告" onserverclick="btPost_ServerClick" /></td></tr>
</table>
</form>
<%= sJs %>
</body>
</html>
