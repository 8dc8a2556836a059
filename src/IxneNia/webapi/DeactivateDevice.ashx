<%@ WebHandler Language="C#" CodeBehind="DeactivateDevice.ashx.cs" Class="IxneNia.webapi.DeactivateDevice" %>
