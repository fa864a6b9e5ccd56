<%@ Control Language="C#" AutoEventWireup="true" CodeFile="fileUpLoad.ascx.cs" Inherits="inc_fileUpLoad" %>
<asp:FileUpload ID="imageFileUpLoad" runat="server" />
<asp:Button ID="actionUpLoad" runat="server" Text="上传" OnClick="actionUpLoad_Click" />
<span id="uploadps" runat="server"></span>
