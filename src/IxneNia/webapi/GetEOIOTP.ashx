<%@ WebHandler Language="C#" CodeBehind="GetEOIOTP.ashx.cs" Class="IxneNia.webapi.GetEOIOTP" %>
