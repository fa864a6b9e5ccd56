<%@ Page Language="C#" AutoEventWireup="true" CodeFile="index.aspx.cs" Inherits="biz_index" %>
<%@ Register TagPrefix="uc" TagName="top" Src="~/inc/top.ascx" %>
<%@ Register TagPrefix="uc" TagName="foot" Src="~/inc/foot.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title><%=sWebCity%><%=bizTitle%> - <%=sWebName%></title>
</head>
<body>
<uc:top ID="siteTop" runat="server" />
<div class="ad"><%=sAd%></div>
<div class="filter">
<div class="item"><label>分类：</label><ul class="sortul"><%=sMainSort%></ul><div class="clear"></div></div>
<%=sSSort%>
<div class="item"><label>地区：</label><ul class="sortul"><%=sAddressSort%></ul><div class="clear"></div></div>
</div>
<div class="bizList"><%=bizListStr%></div>
<div class="page"><%=pageStr%></div>
<div class="ad"><%=sAd2%></div>
<uc:foot ID="siteFoot" runat="server" />
</body>
</html>
