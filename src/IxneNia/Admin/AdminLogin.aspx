<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AdminLogin.aspx.cs" Inherits="IxneNia.Admin.AdminLogin" %>
<!DOCTYPE html>
<html>
<head><title>Admin Login</title></head>
<body>
    <form id="form1" runat="server">
        <asp:TextBox ID="txtUserName" runat="server" placeholder="User Name" />
        <asp:TextBox ID="txtPwd" runat="server" TextMode="Password" placeholder="Password" />
        <asp:CheckBox ID="idchkRemeber" runat="server" Text="Remember me" />
        <asp:Label ID="lbl" runat="server" />
        <asp:Button ID="btnLogin" runat="server" Text="Login" OnClick="btnLogin_Click" />
    </form>
</body>
</html>
