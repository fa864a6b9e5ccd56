<%@ Page Language="C#" AutoEventWireup="true" CodeFile="action.aspx.cs" Inherits="user_action" ValidateRequest="false" %>
<script>var a="<%=HttpUtility.JavaScriptStringEncode(alertStr)%>",r="<%=HttpUtility.JavaScriptStringEncode(replaceStr)%>";if(a!="")alert(a);if(r!="")location.replace(r);</script>
