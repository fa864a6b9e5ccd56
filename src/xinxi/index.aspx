<%@ Page Language="C#" Inherits="xinxi_index" %>
<%@ Register TagPrefix="uc" TagName="top" Src="~/inc/top.ascx" %>
<%@ Register TagPrefix="uc" TagName="foot" Src="~/inc/foot.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title><%=sWebTitle%> - <%=sWebName%></title>
<script src="/js/site.js"></script>
</head>
<body>
<uc:top ID="top" runat="server" />
<div class="ad"><%=sAd%></div>
<div class="filter">
<div class="item"><label>分类：</label><ul class="sortul"><%=sMSort%></ul><div class="clear"></div></div>
<%=sSSort%>
<div class="item"><label>地区：</label><ul class="sortul"><%=sAddressSort%></ul><div class="clear"></div></div>
<div class="item"><label>价格：</label><input id="m1" size="6" value="<%=m1%>" /> - <input id="m2" size="6" value="<%=m2%>" />
<input type="button" value="筛选" onclick="location.href='<%=sReUrl%>'.replace('MU', ($('m1').value || 0) + ',' + ($('m2').value || 0))" /></div>
<div class="item"><label>展示：</label><ul class="displaytype"><%=sDisplayTypeSort%></ul></div>
</div>
<table><tr><td id="pagelist1" runat="server"></td></tr></table>
<div id="messlist" runat="server"></div>
<table><tr><td id="pagelist" runat="server"></td></tr></table>
<div class="ad"><%=sAd9%></div>
<uc:foot ID="foot" runat="server" />
</body>
</html>
