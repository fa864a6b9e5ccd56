<%@ Page Language="C#" AutoEventWireup="true" CodeFile="vali.aspx.cs" Inherits="register_vali" %>
