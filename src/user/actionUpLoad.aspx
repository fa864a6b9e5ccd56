<%@ Page Language="C#" AutoEventWireup="true" CodeFile="actionUpLoad.aspx.cs" Inherits="user_actionUpLoad" %>
<%@ Register TagPrefix="uc" TagName="fileUpLoad" Src="~/inc/fileUpLoad.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<script src="/js/site.js"></script>
</head>
<body style="margin:0">
<form id="form1" runat="server" enctype="multipart/form-data">
<uc:fileUpLoad ID="fileUpLoad" runat="server" />
<span id="startUp" style="display:none">上传中…</span>
</form>
</body>
</html>
