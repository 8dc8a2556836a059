<%@ WebHandler Language="C#" CodeBehind="GetEnquirySummary.ashx.cs" Class="IxneNia.webapi.GetEnquirySummary" %>
