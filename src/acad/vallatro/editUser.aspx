<%@ Page Language="C#" AutoEventWireup="true" CodeFile="editUser.aspx.cs" Inherits="vallatro_editUser" %>
<%@ Register TagPrefix="uc" TagName="adminTop" Src="~/acad/inc/adminTop.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>修改商家：<%=user_name%></title>
</head>
<body>
<uc:adminTop ID="adminTop" runat="server" />
<h2>修改商家：<%=user_name%> <%=power%></h2>
<p>注册时间：<%=date%>　到期时间：<%=over_date%>　注册IP：<%=regIp%>　登录IP：<%=loginIp%></p>
<form name="delUser" method="post" action="action.aspx?s=delUser">
<input type="hidden" name="id" value="<%=id%>" />
<button type="submit" name="a" value="1">审核通过</button>
<button type="submit" name="a" value="0" onclick="return confirm('删除这个商家和它的全部产品、评论、留言？')">删除商家</button>
</form>
<form name="editUser" id="editUser" method="post" action="action.aspx?s=editUser&amp;id=<%=id%>">
<table>
<tr><td>企业名称</td><td><input type="text" name="name" value="<%=name%>" size="50" /></td></tr>
<tr><td>行业分类</td><td><%=tools.showSortSelect("sort", "sort_1")%></td></tr>
<tr><td>产品分类</td><td><input type="text" name="sort_2" value="<%=sort_2%>" size="50" /> (用逗号分开)</td></tr>
<tr><td>电子邮件</td><td><input type="text" name="email" value="<%=email%>" /></td></tr>
<tr><td>电话</td><td><input type="text" name="tel" value="<%=tel%>" /></td></tr>
<tr><td>手机</td><td><input type="text" name="phone" value="<%=phone%>" /></td></tr>
<tr><td>传真</td><td><input type="text" name="faxes" value="<%=faxes%>" /></td></tr>
<tr><td>QQ</td><td><input type="text" name="qq" value="<%=qq%>" /></td></tr>
<tr><td>城市</td><td><input type="text" name="city" value="<%=city%>" /></td></tr>
<tr><td>地区编号</td><td><input type="text" name="address" value="<%=address%>" /></td></tr>
<tr><td>详细地址</td><td><input type="text" name="address_1" value="<%=address_1%>" size="50" /></td></tr>
<tr><td>网址</td><td><input type="text" name="url" value="<%=url%>" size="50" /></td></tr>
<tr><td>关键词</td><td><input type="text" name="keysWord" value="<%=keysword%>" size="50" /></td></tr>
<tr><td>企业简介</td><td><textarea name="about" rows="8" cols="60"><%=about%></textarea></td></tr>
<tr><td>友情链接</td><td><textarea name="link" rows="4" cols="60"><%=link%></textarea></td></tr>
<tr><td>标志图片</td><td><input type="text" name="pic" value="<%=pic%>" size="50" /></td></tr>
<tr><td>顶部图片</td><td><input type="text" name="top_pic" value="<%=top_pic%>" size="50" /></td></tr>
<tr><td>背景图片</td><td><input type="text" name="bg_pic" value="<%=bg_pic%>" size="50" /></td></tr>
<tr><td>视频</td><td><input type="text" name="video" value="<%=video%>" size="50" /></td></tr>
<tr><td>VIP</td><td><select name="vip"><option value="0">否</option><option value="1"<%=vip=="1" ? " selected=\"selected\"" : ""%>>是</option></select>
 开始 <input type="text" name="vstartdate" value="<%=vstartdate%>" /> 结束 <input type="text" name="voverdate" value="<%=voverdate%>" /></td></tr>
<tr><td>域名</td><td><input type="text" name="domain" value="<%=domain%>" /> 到期 <input type="text" name="domainDate" value="<%=domainDate%>" /></td></tr>
<tr><td>编号</td><td><input type="text" name="num" value="<%=num%>" /></td></tr>
<tr><td>访问量</td><td><input type="text" name="point" value="<%=point%>" /> 今日 <input type="text" name="todayPoint" value="<%=todayPoint%>" /></td></tr>
<tr><td>好评</td><td><input type="text" name="reviewCount" value="<%=reviewCount%>" /> 差评 <input type="text" name="kill" value="<%=kill%>" /></td></tr>
<tr><td>模板 (<%=page_style%>)</td><td><%=sTemplateSort%></td></tr>
</table>
<input type="submit" value="修改" />
</form>
<script type="text/javascript">
(function () {
    var f = document.editUser;
    f.sort.value = "<%=HttpUtility.JavaScriptStringEncode(sort)%>";
    if (f.sort.onchange) f.sort.onchange();
    f.sort_1.value = "<%=HttpUtility.JavaScriptStringEncode(sort_1)%>";
    var r = document.getElementsByName("page_style");
    for (var i = 0; i < r.length; i++) r[i].checked = (r[i].value == "<%=HttpUtility.JavaScriptStringEncode(page_style)%>");
})();
</script>
<form name="editPass" method="post" action="action.aspx?s=editPass&amp;id=<%=id%>">
新密码：<input type="password" name="password" /> <input type="submit" value="修改密码" />
</form>
</body>
</html>
