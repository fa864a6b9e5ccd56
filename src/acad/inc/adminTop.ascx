<%@ Control Language="C#" Inherits="acad_inc_adminTop" %>
<div class="adminmenu">
<a href="/acad/index.aspx">管理首页</a> |
<a href="/acad/config.aspx">网站设置</a> |
<a href="/acad/guanggao.aspx">广告管理</a> |
<a href="/acad/city.aspx">地区管理</a> |
<a href="/acad/sort.aspx">信息分类</a> |
<a href="/acad/bizsort.aspx">商家分类</a> |
<a href="/acad/action.aspx?s=updateSort" target="_blank">更新信息分类列表</a> |
<a href="/acad/vallatro/action.aspx?s=updateSort" target="_blank">更新商家分类列表</a> |
<a href="/acad/action.aspx?s=updateHotKeys" target="_blank">更新热门搜索</a> |
<a href="/" target="_blank">网站首页</a> |
<a href="/acad/action.aspx?s=quit">退出</a>
</div>
<hr />
