<%@ WebHandler Language="C#" CodeBehind="InsertEmpanelment.ashx.cs" Class="IxneNia.webapi.InsertEmpanelment" %>
