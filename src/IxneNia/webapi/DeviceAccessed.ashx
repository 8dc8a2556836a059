<%@ WebHandler Language="C#" CodeBehind="DeviceAccessed.ashx.cs" Class="IxneNia.webapi.DeviceAccessed" %>
