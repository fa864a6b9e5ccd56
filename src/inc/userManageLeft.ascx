<%@ Control Language="C#" AutoEventWireup="true" CodeFile="userManageLeft.ascx.cs" Inherits="inc_userManageLeft" %>
<ul class="userLeft">
<li class="<%=sort1%>"><a href="/user/index.aspx">企业资料</a></li>
<li class="<%=sort2%>"><a href="/user/myWebsite.aspx">网站设置</a></li>
<li class="<%=sort3%>"><a href="/user/fabu.aspx">发布产品</a></li>
<li class="<%=sort4%>"><a href="/user/messManage.aspx">产品管理</a></li>
<li class="<%=sort5%>"><a href="/user/fabu1.aspx">发布新闻</a></li>
<li class="<%=sort6%>"><a href="/user/newsManage.aspx">新闻管理</a></li>
<li class="<%=sort7%>"><a href="/user/link.aspx">友情链接</a></li>
<li class="<%=sort8%>"><a href="/user/webIndex.aspx">网站导航</a></li>
<li class="<%=sort9%>"><a href="/user/liuyan.aspx">留言管理</a></li>
<li class="<%=sort10%>"><a href="/user/review.aspx">评论管理</a></li>
<li class="<%=sort11%>"><a href="/user/changePassWord.aspx">修改密码</a></li>
<li><a href="/user/domain.aspx">我的域名</a></li>
<li><a href="/user/vipcode.aspx">VIP证书</a></li>
</ul>
