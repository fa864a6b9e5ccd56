<%@ Control Language="C#" Inherits="inc_foot" %>
<div class="foot">
<p><a href="/about/index.aspx">关于我们</a> | <a href="/about/contact.aspx">联系我们</a> | <a href="/about/guanggao.aspx">广告服务</a> | <a href="/about/join.aspx">商家加盟</a> | <a href="/about/links.aspx">友情链接</a> | <a href="/sitemap.aspx">网站地图</a></p>
<p><%=sWebName%> <%=sWebDomain%> 电话：<%=sWebTel%> QQ：<%=sWebQq%> <%=sWebIpc%></p>
<%=sWebStat%>
</div>
