<%@ WebHandler Language="C#" CodeBehind="GetOTPForMenu.ashx.cs" Class="IxneNia.webapi.GetOTPForMenu" %>
