<%@ Page Language="C#" AutoEventWireup="true" CodeFile="index.aspx.cs" Inherits="reg_index" %>
<%@ Register TagPrefix="uc" TagName="top" Src="~/inc/top.ascx" %>
<%@ Register TagPrefix="uc" TagName="foot" Src="~/inc/foot.ascx" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>注册加入商家 - <%=sWebName%></title>
<script>
function checkName(v) {
  var x = new XMLHttpRequest();
  x.open("GET", "check.aspx?a=" + encodeURIComponent(v));
  x.onload = function () { document.getElementById("checkName").innerHTML = x.responseText; };
  x.send();
}
</script>
</head>
<body>
<uc:top ID="top" runat="server" />
<h2>注册加入<%=sWebCity%><%=sWebName%></h2>
<form name="regForm" method="post" action="index.aspx">
<p>用户名：<input type="text" name="qth8UserName" maxlength="16" onblur="checkName(this.value)" /> 3-16位字母、数字或下划线 <span id="checkName"></span></p>
<p>密码：<input type="password" name="qth8PassWord" /></p>
<p>确认密码：<input type="password" name="qth8PassWord1" /></p>
<p>电子邮箱：<input type="text" name="qth8Email" /></p>
<% if (s10 != "1") { %>
<p>验证码：<input type="text" name="qth8Validate" size="6" /> <img src="vali.aspx?<%=sRandom%>" alt="验证码" onclick="this.src='vali.aspx?'+Math.random()" /></p>
<% } %>
<p><input type="submit" value="注册" /> 已有账号？<a href="/login/">登录</a></p>
</form>
<uc:foot ID="foot" runat="server" />
<%=jsCode%>
</body>
</html>
