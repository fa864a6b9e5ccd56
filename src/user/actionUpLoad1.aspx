<%@ Page Language="C#" AutoEventWireup="true" CodeFile="actionUpLoad1.aspx.cs" Inherits="user_actionUpLoad1" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
</head>
<body style="margin:0">
<form id="form1" runat="server" enctype="multipart/form-data">
<asp:FileUpload ID="imageFileUpLoad" runat="server" />
<asp:Button ID="actionUpLoad" runat="server" Text="上传" OnClick="actionUpLoad_Click" style="display:none" />
<span id="uploadps" runat="server"></span>
</form>
</body>
</html>
