<%@ Page Language="C#" AutoEventWireup="true" CodeFile="sort.aspx.cs" Inherits="admin_sort" %>
<%@ Register TagPrefix="uc" TagName="adminTop" Src="~/acad/inc/adminTop.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>信息分类管理</title>
<script>
function edit(id) {
    var f = document.createElement("form");
    f.method = "post";
    f.action = "action.aspx?s=sortedit";
    f.innerHTML = '<input type="hidden" name="id" /><input type="hidden" name="name" />';
    f.elements["id"].value = id;
    f.elements["name"].value = document.getElementById("i" + id).value;
    document.body.appendChild(f);
    f.submit();
}
function del(id) {
    if (confirm("删除后其下级分类也一并删除，确定吗？")) window.location.href = "action.aspx?s=sortdel&id=" + id;
}
</script>
</head>
<body>
<uc:adminTop ID="AdminTop1" runat="server" />
<h1>信息分类管理</h1>
<table>
<tr><th>名称</th><th>排序</th><th>操作</th></tr>
<%= sSortList %>
</table>
<h2>添加</h2>
<form method="post" action="action.aspx?s=sortadd">
<select name="topid"><option value="0">顶级</option><%= sSelect %></select>
<input type="text" name="name" />
<input type="submit" value="添加" />
</form>
</body>
</html>
