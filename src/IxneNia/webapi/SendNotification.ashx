<%@ WebHandler Language="C#" CodeBehind="SendNotification.ashx.cs" Class="IxneNia.webapi.SendNotification" %>
