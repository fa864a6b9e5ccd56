<%@ Page Language="C#" Inherits="favorite_index" %>
<%@ Register TagPrefix="uc" TagName="top" Src="~/inc/top.ascx" %>
<%@ Register TagPrefix="uc" TagName="foot" Src="~/inc/foot.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>收藏夹 - <%=sWebCity%>分类信息 - <%=sWebName%></title>
<script src="/js/site.js"></script>
</head>
<body>
<uc:top ID="top" runat="server" />
<h1>收藏夹</h1>
<p>在信息列表中双击一条信息即可收藏；在这里双击一条信息即可移出收藏夹。</p>
<div class="favoriteList"><%=sFavoriteList%></div>
<div class="clear"></div>
<uc:foot ID="foot" runat="server" />
</body>
</html>
