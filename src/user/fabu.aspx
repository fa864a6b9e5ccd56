<%@ Page Language="C#" AutoEventWireup="true" CodeFile="fabu.aspx.cs" Inherits="user_fabu" %>
<%@ Register TagPrefix="uc" TagName="userTop" Src="~/inc/userManageTop.ascx" %>
<%@ Register TagPrefix="uc" TagName="userLeft" Src="~/inc/userManageLeft.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>发布产品 - <%=sWebName%></title>
<script src="/js/site.js"></script>
</head>
<body>
<uc:userTop ID="userTop" runat="server" />
<uc:userLeft ID="userLeft" runat="server" selectValue="3" />
<div class="userMain">
<h2>发布产品</h2>
<form name="messForm" action="action.aspx?s=fabu" method="post">
<table>
<tr><td>标题</td><td><input type="text" name="title" size="50" value="" /></td></tr>
<tr><td>分类</td><td><select name="sort" id="sort"><%=tools.getUserSort(uid,1)%></select></td></tr>
<tr><td>推荐</td><td><input type="checkbox" name="sort2" value="1" /></td></tr>
<tr><td>图片</td><td><input type="text" name="pic_path" id="pic_path" value="" readonly="readonly" size="30" /> <span id="pic_pathStart" style="display:none">上传中…</span>
<iframe src="actionUpLoad1.aspx?n=pic_path" width="260" height="30" frameborder="0" scrolling="no"></iframe></td></tr>
<tr><td>图片</td><td><input type="text" name="pic_path1" id="pic_path1" value="" readonly="readonly" size="30" /> <span id="pic_path1Start" style="display:none">上传中…</span>
<iframe src="actionUpLoad1.aspx?n=pic_path1" width="260" height="30" frameborder="0" scrolling="no"></iframe></td></tr>
<tr><td>图片</td><td><input type="text" name="pic_path2" id="pic_path2" value="" readonly="readonly" size="30" /> <span id="pic_path2Start" style="display:none">上传中…</span>
<iframe src="actionUpLoad1.aspx?n=pic_path2" width="260" height="30" frameborder="0" scrolling="no"></iframe></td></tr>
<tr><td>图片</td><td><input type="text" name="pic_path3" id="pic_path3" value="" readonly="readonly" size="30" /> <span id="pic_path3Start" style="display:none">上传中…</span>
<iframe src="actionUpLoad1.aspx?n=pic_path3" width="260" height="30" frameborder="0" scrolling="no"></iframe></td></tr>
<tr><td>价格</td><td><input type="text" name="price" size="10" value="" /></td></tr>
<tr><td>内容</td><td><textarea name="content" cols="60" rows="10"></textarea></td></tr>
<tr><td></td><td><input type="submit" value="提交" /></td></tr>
</table>
</form>
</div>
</body>
</html>
