<%@ Page Language="C#" AutoEventWireup="true" CodeFile="action.aspx.cs" Inherits="vallatro_action" %>
