<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="IxneNia.Default" %>
<!DOCTYPE html>
<html>
<head><title>IxneNia</title></head>
<body><form id="form1" runat="server"></form></body>
</html>
