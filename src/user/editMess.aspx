<%@ Page Language="C#" AutoEventWireup="true" CodeFile="editMess.aspx.cs" Inherits="user_editMess" %>
<%@ Register TagPrefix="uc" TagName="userTop" Src="~/inc/userManageTop.ascx" %>
<%@ Register TagPrefix="uc" TagName="userLeft" Src="~/inc/userManageLeft.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>修改产品 - <%=sWebName%></title>
<script src="/js/site.js"></script>
</head>
<body>
<uc:userTop ID="userTop" runat="server" />
<uc:userLeft ID="userLeft" runat="server" selectValue="4" />
<div class="userMain">
<h2>修改产品</h2>
<form name="messForm" action="action.aspx?s=edit" method="post">
<input type="hidden" name="id" value="<%=id%>" />
<table>
<tr><td>标题</td><td><input type="text" name="title" size="50" value="<%=title%>" /></td></tr>
<tr><td>分类</td><td><select name="sort" id="sort"><%=tools.getUserSort(uid,1)%></select> <script>document.getElementById("sort").value="<%=sort%>";</script></td></tr>
<tr><td>推荐</td><td><input type="checkbox" name="sort2" value="1" <%=sort2%>/></td></tr>
<tr><td>图片</td><td><input type="text" name="pic_path" id="pic_path" value="<%=pic_path%>" readonly="readonly" size="30" /> <span id="pic_pathStart" style="display:none">上传中…</span>
<iframe src="actionUpLoad1.aspx?n=pic_path" width="260" height="30" frameborder="0" scrolling="no"></iframe></td></tr>
<tr><td>图片</td><td><input type="text" name="pic_path1" id="pic_path1" value="<%=pic_path1%>" readonly="readonly" size="30" /> <span id="pic_path1Start" style="display:none">上传中…</span>
<iframe src="actionUpLoad1.aspx?n=pic_path1" width="260" height="30" frameborder="0" scrolling="no"></iframe></td></tr>
<tr><td>图片</td><td><input type="text" name="pic_path2" id="pic_path2" value="<%=pic_path2%>" readonly="readonly" size="30" /> <span id="pic_path2Start" style="display:none">上传中…</span>
<iframe src="actionUpLoad1.aspx?n=pic_path2" width="260" height="30" frameborder="0" scrolling="no"></iframe></td></tr>
<tr><td>图片</td><td><input type="text" name="pic_path3" id="pic_path3" value="<%=pic_path3%>" readonly="readonly" size="30" /> <span id="pic_path3Start" style="display:none">上传中…</span>
<iframe src="actionUpLoad1.aspx?n=pic_path3" width="260" height="30" frameborder="0" scrolling="no"></iframe></td></tr>
<tr><td>价格</td><td><input type="text" name="price" size="10" value="<%=price%>" /></td></tr>
<tr><td>内容</td><td><textarea name="content" cols="60" rows="10"><%=content%></textarea></td></tr>
<tr><td></td><td><input type="submit" value="提交" /></td></tr>
</table>
</form>
</div>
</body>
</html>
