<%@ WebHandler Language="C#" CodeBehind="GetNotificationLog.ashx.cs" Class="IxneNia.webapi.GetNotificationLog" %>
