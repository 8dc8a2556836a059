<%@ WebHandler Language="C#" CodeBehind="verifyOTP.ashx.cs" Class="IxneNia.webapi.verifyOTP" %>
