<%@ WebHandler Language="C#" CodeBehind="EmplLogout.ashx.cs" Class="IxneNia.webapi.EmplLogout" %>
