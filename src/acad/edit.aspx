<%@ Page Language="C#" AutoEventWireup="true" CodeFile="edit.aspx.cs" Inherits="acad_edit" ValidateRequest="false" %>
<%@ Register TagPrefix="uc" TagName="adminTop" Src="~/acad/inc/adminTop.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>修改信息</title>
<script src="/js/site.js"></script>
<script>
function upDone(fr) {
    var t = fr.contentWindow.document.body.textContent;
    if (!t) return;
    var r = JSON.parse(t);
    if (r.error == 0) {
        document.getElementById("tbPic").value = r.url.replace(/^\//, "");
        document.getElementById("picView").src = r.url;
    } else {
        alert(r.message);
    }
}
</script>
</head>
<body>
<uc:adminTop ID="AdminTop1" runat="server" />
<h1>修改信息</h1>
<form id="form1" runat="server">
<table>
<tr><td>审核</td><td><asp:RadioButton ID="rbPowerTrue" runat="server" GroupName="power" Text="已审核" /> <asp:RadioButton ID="rbPowerFalse" runat="server" GroupName="power" Text="未审核" /></td></tr>
<tr><td>置顶</td><td><asp:RadioButton ID="rbTopFalse" runat="server" GroupName="top" Text="不置顶" /> <asp:RadioButton ID="rbTopTrue" runat="server" GroupName="top" Text="置顶(1)" /> <asp:RadioButton ID="rbTopTrue2" runat="server" GroupName="top" Text="置顶(2)" /> <asp:RadioButton ID="rbTopTrue4" runat="server" GroupName="top" Text="置顶(4)" /></td></tr>
<tr><td>置顶到期</td><td><asp:TextBox ID="tbTopOverDate" runat="server" /></td></tr>
<tr><td>标题</td><td><asp:TextBox ID="tbTitle" runat="server" Columns="60" /></td></tr>
<tr><td>分类</td><td><asp:TextBox ID="tbSort" runat="server" /><div id="msort" runat="server" style="display:none"></div></td></tr>
<tr><td>所在地</td><td><asp:TextBox ID="tbAddress" runat="server" /><div id="divAddress" runat="server" style="display:none"></div></td></tr>
<tr><td>内容</td><td><asp:TextBox ID="tbContent" runat="server" TextMode="MultiLine" Columns="80" Rows="12" /></td></tr>
<tr><td>联系人</td><td><asp:TextBox ID="tbName" runat="server" /></td></tr>
<tr><td>价格</td><td><asp:TextBox ID="tbPrice" runat="server" /></td></tr>
<tr><td>图片</td><td><asp:TextBox ID="tbPic" runat="server" Columns="50" /> <img id="picView" src="<%= sPicPath == "" ? "" : "/" + HttpUtility.HtmlAttributeEncode(sPicPath) %>" alt="" style="max-height:80px" /></td></tr>
<tr><td>电话</td><td><asp:TextBox ID="tbTel" runat="server" /></td></tr>
<tr><td>手机</td><td><asp:TextBox ID="tbPhone" runat="server" /></td></tr>
<tr><td>QQ</td><td><asp:TextBox ID="tbQq" runat="server" /></td></tr>
<tr><td>发布日期</td><td><asp:TextBox ID="tbDate" runat="server" /></td></tr>
<tr><td>过期日期</td><td><asp:TextBox ID="tbOverDate" runat="server" /></td></tr>
<tr><td>顶帖数</td><td><asp:TextBox ID="tbTpoint" runat="server" /></td></tr>
<tr><td>网址</td><td><asp:TextBox ID="tbUrl" runat="server" Columns="50" /></td></tr>
<tr><td></td><td><asp:Button ID="btEdit" runat="server" Text="保存修改" OnClick="btEdit_Click" /></td></tr>
</table>
</form>
<form method="post" action="edit/QTH8Uploada9.aspx" enctype="multipart/form-data" target="upframe">
上传图片：<input type="file" name="imgFile" /> <input type="submit" value="上传" />
</form>
<iframe name="upframe" style="display:none" onload="upDone(this)"></iframe>
<%= sJs %>
</body>
</html>
