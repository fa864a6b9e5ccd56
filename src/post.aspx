<%@ Page Language="C#" Inherits="post" %>
<%@ Register TagPrefix="uc" TagName="top" Src="~/inc/top.ascx" %>
<%@ Register TagPrefix="uc" TagName="foot" Src="~/inc/foot.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>发布信息 - <%=sWebCity%><%=sWebName%></title>
<script src="/js/site.js"></script>
<style>.h{display:none}</style>
</head>
<body>
<uc:top ID="top" runat="server" />
<div class="sitesay"><%=sWebSitesay1%></div>
<p><a href="/s0_a0_m0_p1.html"><%=bt%></a> &gt; <%=sSort1%> &gt; <%=sSort2%> <a href="/postsort.aspx">重选分类</a></p>
<form name="postForm" method="post" action="/postaction.aspx">
<input type="hidden" name="s" value="<%=sSort%>" />
<p>标题：<input type="text" name="title" value="<%=title%>" size="60" onkeyup="preview()" /><%=sDynamicFormStr%></p>
<div id="preview"></div>
<p>内容：<textarea name="content" rows="8" cols="60"><%=content%></textarea></p>
<p>联系人：<input type="text" name="name" value="<%=name%>" /></p>
<p>价格：<input type="text" name="price" value="<%=price%>" size="10" /> 元（0为面议）</p>
<p>电话：<input type="text" name="phone" value="<%=phone%>" /> 手机：<input type="text" name="tel" value="<%=tel%>" /> QQ：<input type="text" name="qq" value="<%=qq%>" /></p>
<p>地区：<% tools.vShowAddressSelect("address"); %><% if (address != "") { %><script>document.postForm.address.value = "<%=address%>";</script><% } %>
 地址：<input type="text" name="address1" value="<%=address1%>" size="40" /></p>
<p>图片：<input type="text" name="pic" value="<%=pic%>" size="40" /></p>
<p>有效天数：<input type="text" name="overdate" value="<%=overdate == "" ? s9 : overdate%>" size="4" /> 天</p>
<p>删除密码：<input type="text" name="adminpassword" value="<%=adminpassword%>" /> 删除信息时使用<%=sDynamicFormStr1%></p>
<% if (sAns != "") { %>
<p>验证问题：<%=sAns%> 答案：<input type="text" name="vali" /></p>
<% } %>
<p><input type="submit" value="发布信息" /></p>
</form>
<uc:foot ID="foot" runat="server" />
</body>
</html>
