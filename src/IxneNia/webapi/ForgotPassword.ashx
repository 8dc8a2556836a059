<%@ WebHandler Language="C#" CodeBehind="ForgotPassword.ashx.cs" Class="IxneNia.webapi.ForgotPassword" %>
