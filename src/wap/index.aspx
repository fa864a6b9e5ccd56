<%@ Page Language="C#" AutoEventWireup="true" CodeFile="index.aspx.cs" Inherits="wap_index" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<meta name="viewport" content="width=device-width" />
<title><%=sWebTitle%> - <%=sWebName%></title>
</head>
<body>
<div class="top"><a href="/wap/"><%=sWebName%></a> <%=sWebCity%></div>
<div class="ad"><%=sAd%></div>
<ul class="sortul"><%=sMSort%></ul>
<%=sSSort%>
<ul class="sortul"><%=sAddressSort%></ul>
<ul id="messlist" runat="server"></ul>
<ul id="pagelist" runat="server"></ul>
<div class="foot"><%=sWebName%><%=sWebDomain%> <%=sStat%></div>
</body>
</html>
