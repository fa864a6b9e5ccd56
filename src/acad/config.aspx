<%@ Page Language="C#" AutoEventWireup="true" CodeFile="config.aspx.cs" Inherits="admin_config" ValidateRequest="false" %>
<%@ Register TagPrefix="uc" TagName="adminTop" Src="~/acad/inc/adminTop.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>网站设置</title>
</head>
<body>
<uc:adminTop ID="AdminTop1" runat="server" />
<h1>网站设置</h1>
<form id="form1" runat="server">
<table>
<tr><td>网站名称</td><td><input type="text" id="name" runat="server" size="50" /></td></tr>
<tr><td>网站域名</td><td><input type="text" id="domain" runat="server" size="50" /></td></tr>
<tr><td>所在城市</td><td><input type="text" id="city" runat="server" size="50" /></td></tr>
<tr><td>网站标题</td><td><input type="text" id="title" runat="server" size="80" /></td></tr>
<tr><td>关键词</td><td><input type="text" id="keywords" runat="server" size="80" /></td></tr>
<tr><td>网站描述</td><td><textarea id="description" runat="server" cols="80" rows="3"></textarea></td></tr>
<tr><td>网站公告</td><td><textarea id="sitesay" runat="server" cols="80" rows="4"></textarea></td></tr>
<tr><td>发布须知</td><td><textarea id="sitesay1" runat="server" cols="80" rows="4"></textarea></td></tr>
<tr><td>关于我们</td><td><textarea id="about" runat="server" cols="80" rows="6"></textarea></td></tr>
<tr><td>统计代码</td><td><textarea id="stat" runat="server" cols="80" rows="4"></textarea></td></tr>
<tr><td>联系电话</td><td><input type="text" id="tel" runat="server" /></td></tr>
<tr><td>QQ</td><td><input type="text" id="qq" runat="server" /></td></tr>
<tr><td>备案号</td><td><input type="text" id="ipc" runat="server" /></td></tr>
<tr><td>联系地址</td><td><input type="text" id="address" runat="server" size="50" /></td></tr>
<tr><td>电子邮件</td><td><input type="text" id="email" runat="server" size="50" /></td></tr>
<tr><td>每页显示条数 (s1)</td><td><input type="text" id="s1" runat="server" size="6" /></td></tr>
<tr><td>顶帖置顶票数 (s2)</td><td><input type="text" id="s2" runat="server" size="6" /></td></tr>
<tr><td>参数 s4</td><td><input type="text" id="s4" runat="server" size="6" /></td></tr>
<tr><td>参数 s6</td><td><input type="text" id="s6" runat="server" size="6" /></td></tr>
<tr><td>开关</td><td>
<label><input type="checkbox" id="cbS3" runat="server" /> 列表仅显示已审核信息 (s3)</label><br />
<label><input type="checkbox" id="cbS5" runat="server" /> 首页仅显示已审核信息 (s5)</label><br />
<label><input type="checkbox" id="cbS7" runat="server" /> 开关 s7</label><br />
<label><input type="checkbox" id="cbS14" runat="server" /> 开关 s14</label>
</td></tr>
<tr><td>信息展示方式 (s8)</td><td>
<label><input type="radio" id="rbS80" name="s8" runat="server" /> 列表</label>
<label><input type="radio" id="rbS81" name="s8" runat="server" /> 图文</label>
</td></tr>
<tr><td></td><td><input type="submit" id="btPost" runat="server" value="保存设置" onserverclick="btPost_ServerClick" /></td></tr>
</table>
</form>
<%= sJs %>
</body>
</html>
