<%@ Control Language="C#" Inherits="inc_top" %>
<%=sTop%>
