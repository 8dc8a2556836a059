<%@ WebHandler Language="C#" CodeBehind="GetEnquirySummaryNew.ashx.cs" Class="IxneNia.webapi.GetEnquirySummaryNew" %>
