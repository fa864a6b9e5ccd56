<%@ Page Language="C#" AutoEventWireup="true" CodeFile="index.aspx.cs" Inherits="user_index" %>
<%@ Register TagPrefix="uc" TagName="userTop" Src="~/inc/userManageTop.ascx" %>
<%@ Register TagPrefix="uc" TagName="userLeft" Src="~/inc/userManageLeft.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>企业资料 - <%=sWebName%></title>
<script src="/js/site.js"></script>
</head>
<body>
<uc:userTop ID="userTop" runat="server" />
<uc:userLeft ID="userLeft" runat="server" selectValue="1" />
<div class="userMain">
<h2>企业资料</h2>
<form name="userMess" id="userMess" action="action.aspx?s=usermess" method="post">
<table>
<tr><td>形象图片</td><td><input type="hidden" name="pic" id="pic" value="<%=pic%>" /><%if(pic!=""){%><img src="/<%=pic%>" height="60" /><%}%>
<iframe src="actionUpLoad.aspx?fn=userMess&amp;tn=pic" width="420" height="40" frameborder="0" scrolling="no"></iframe></td></tr>
<tr><td>行业分类</td><td><%=tools.showSortSelect("sort","sort_1")%> 当前：<%=sort%> <%=sort_1%></td></tr>
<tr><td>所在地区</td><td><%tools.vShowAddressSelect("address");%><script>var f=document.userMess;f.address.value="<%=address%>";f.sort.value="<%=HttpUtility.JavaScriptStringEncode(sort)%>";if(f.sort.onchange)f.sort.onchange();f.sort_1.value="<%=HttpUtility.JavaScriptStringEncode(sort_1)%>";</script> 城市 <input type="text" name="city" value="<%=city%>" /></td></tr>
<tr><td>公司名称</td><td><input type="text" name="name" size="40" value="<%=name%>" /></td></tr>
<tr><td>QQ</td><td><input type="text" name="qq" size="40" value="<%=qq%>" /></td></tr>
<tr><td>手机</td><td><input type="text" name="phone" size="40" value="<%=phone%>" /></td></tr>
<tr><td>传真</td><td><input type="text" name="faxes" size="40" value="<%=faxes%>" /></td></tr>
<tr><td>电话</td><td><input type="text" name="tel" size="40" value="<%=tel%>" /></td></tr>
<tr><td>详细地址</td><td><input type="text" name="address_1" size="40" value="<%=address_1%>" /></td></tr>
<tr><td>营业时间</td><td><input type="text" name="businesshours" size="40" value="<%=businesshours%>" /></td></tr>
<tr><td>关键字</td><td><input type="text" name="keysword" size="40" value="<%=keysword%>" /></td></tr>
<tr><td>邮箱</td><td><%=email%></td></tr>
<tr><td>公司简介</td><td><textarea name="about" cols="60" rows="10"><%=about%></textarea></td></tr>
<tr><td></td><td><input type="submit" value="保存" /></td></tr>
</table>
</form>
</div>
</body>
</html>
