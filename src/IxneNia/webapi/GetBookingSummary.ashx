<%@ WebHandler Language="C#" CodeBehind="GetBookingSummary.ashx.cs" Class="IxneNia.webapi.GetBookingCancelSummary" %>
