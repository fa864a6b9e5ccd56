<%@ Page Language="C#" Inherits="wap_info" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<meta name="viewport" content="width=device-width" />
<meta name="description" content="<%=sDescription%>" />
<title><%=sTitle%> - <%=sWebCity%><%=sSort2Name%> - <%=sWebName%></title>
</head>
<body>
<div class="infolink"><%=infolink%>
<h1><%=sTitle%></h1>
<% if (!bState) { %><p class="overdate">此信息已过期</p><% } %>
<div class="info">价&nbsp;&nbsp;格：<%=sPrice%><br />联系人：<%=sName%><br /><%=sTel%><%=sPhone%><%=sQq%>日&nbsp;&nbsp;期：<%=sDate%><%=sPic%></div>
<div class="content"><%=sContent%></div>
<div class="s11"><%=s11%></div>
<p><a href="<%=aboutLink%>">更多<%=sSort2Name%>信息</a> | <a href="/delinfo/index.aspx?id=<%=id%>">删除信息</a></p>
<h2>评论</h2>
<div class="review"><%=reviewStr%></div>
<div class="foot"><a href="http://<%=sWebDomain%>"><%=sWebName%></a> <%=sStat%></div>
</body>
</html>
