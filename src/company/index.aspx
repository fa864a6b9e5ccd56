<%@ Page Language="C#" AutoEventWireup="true" CodeFile="index.aspx.cs" Inherits="company_index" %>
