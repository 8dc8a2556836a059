<%@ WebHandler Language="C#" CodeBehind="SaveEmplContDeviceLog.ashx.cs" Class="IxneNia.webapi.SaveEmplContDeviceLog" %>
