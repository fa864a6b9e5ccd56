<%@ Page Language="C#" AutoEventWireup="true" CodeFile="postaction.aspx.cs" Inherits="postaction" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>发布信息</title></head>
<body>
<script>alert("<%=HttpUtility.JavaScriptStringEncode(alertStr)%>");location.replace("<%=HttpUtility.JavaScriptStringEncode(replaceStr)%>");</script>
</body>
</html>
