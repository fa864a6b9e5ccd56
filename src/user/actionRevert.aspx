<%@ Page Language="C#" AutoEventWireup="true" CodeFile="actionRevert.aspx.cs" Inherits="user_actionRevert" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>回复评论</title>
</head>
<body>
<form id="form1" runat="server">
<div id="reviewContent" runat="server"></div>
<div><strong>回复：</strong><br /><asp:TextBox ID="reviewRevert" runat="server" TextMode="MultiLine" Columns="60" Rows="6" /></div>
<asp:Button ID="reviewSubmit" runat="server" Text="回复" OnClick="reviewSubmit_Click" />
</form>
</body>
</html>
