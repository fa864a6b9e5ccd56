<%@ Page Language="C#" AutoEventWireup="true" CodeFile="myWebsite.aspx.cs" Inherits="user_myWebsite" %>
<%@ Register TagPrefix="uc" TagName="userTop" Src="~/inc/userManageTop.ascx" %>
<%@ Register TagPrefix="uc" TagName="userLeft" Src="~/inc/userManageLeft.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>网站设置 - <%=sWebName%></title>
<script src="/js/site.js"></script>
</head>
<body>
<uc:userTop ID="userTop" runat="server" />
<uc:userLeft ID="userLeft" runat="server" selectValue="2" />
<div class="userMain">
<h2>网站设置</h2>
<form name="websiteEdit" id="websiteEdit" action="action.aspx?s=website" method="post">
<div class="tlList"><%=sTemplateSort%></div>
<script>(function(){var r=document.getElementsByName("style");for(var i=0;i<r.length;i++)if(r[i].value=="<%=style%>")r[i].checked=true;})();</script>
<table>
<tr><td>顶部横幅</td><td><input type="hidden" name="top_pic" id="top_pic" value="<%=top_pic%>" /><%if(top_pic!=""){%><img src="/<%=top_pic%>" height="60" /><%}%>
<iframe src="actionUpLoad.aspx?fn=websiteEdit&amp;tn=top_pic" width="420" height="40" frameborder="0" scrolling="no"></iframe></td></tr>
<tr><td>背景图片</td><td><input type="hidden" name="bg_pic" id="bg_pic" value="<%=bg_pic%>" /><%if(bg_pic!=""){%><img src="/<%=bg_pic%>" height="60" /><%}%>
<iframe src="actionUpLoad.aspx?fn=websiteEdit&amp;tn=bg_pic" width="420" height="40" frameborder="0" scrolling="no"></iframe></td></tr>
<tr><td>产品分类</td><td><input type="text" name="sort_2" size="60" value="<%=sort_2%>" /> 用逗号分隔</td></tr>
<tr><td>新闻分类</td><td><input type="text" name="sort_3" size="60" value="<%=sort_3%>" /> 用逗号分隔</td></tr>
<tr><td>网站简介</td><td><textarea name="about" cols="60" rows="10"><%=about%></textarea></td></tr>
<tr><td></td><td><input type="submit" value="保存" /></td></tr>
</table>
</form>
</div>
</body>
</html>
