<%@ WebHandler Language="C#" CodeBehind="TrackerAPI.ashx.cs" Class="IxneNia.webapi.TrackerAPI" %>
