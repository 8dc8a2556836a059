<%@ WebHandler Language="C#" CodeBehind="GetProfileData.ashx.cs" Class="IxneNia.webapi.GetProfileData" %>
