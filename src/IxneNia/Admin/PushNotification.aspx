<%@ Page Language="C#" MasterPageFile="~/include/admin.master" Title="Push Notification" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
    <h1>Push Notification</h1>
</asp:Content>
