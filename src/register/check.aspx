<%@ Page Language="C#" AutoEventWireup="true" CodeFile="check.aspx.cs" Inherits="register_check" %><%=sPs%>
