<%@ Page Language="C#" Inherits="tishi_index" %>
