<%@ Page Language="C#" Inherits="index" %>
<%@ Register TagPrefix="uc" TagName="top" Src="~/inc/top.ascx" %>
<%@ Register TagPrefix="uc" TagName="foot" Src="~/inc/foot.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title><%=sWebTitle%></title>
<meta name="keywords" content="<%=sWebKeywords%>" />
<meta name="description" content="<%=sWebDescription%>" />
<script src="/js/site.js"></script>
<script><%=sJS%></script>
</head>
<body>
<uc:top ID="top" runat="server" />
<div class="sitesay"><%=sWebSitesay%></div>
<div class="ad"><%=sAd%></div>
<ul class="bizsort"><%=sBizSortLi%></ul>
<table class="bizlist"><tr><%=sBizDiv%></tr></table>
<div class="comments"><%=sComment%></div>
<div class="ad"><%=sAd1%></div>
<div id="messlist" runat="server"></div>
<table><tr><td id="pagelist" runat="server"></td></tr></table>
<div class="ad"><%=sAd9%></div>
<div id="link" runat="server"></div>
<uc:foot ID="foot" runat="server" />
</body>
</html>
