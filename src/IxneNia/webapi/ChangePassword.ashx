<%@ WebHandler Language="C#" CodeBehind="ChangePassword.ashx.cs" Class="IxneNia.webapi.ChangePassword" %>
