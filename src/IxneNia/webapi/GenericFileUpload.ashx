<%@ WebHandler Language="C#" CodeBehind="GenericFileUpload.ashx.cs" Class="IxneNia.webapi.GenericFileUpload" %>
