<%@ WebHandler Language="C#" CodeBehind="GetBookingCancelData.ashx.cs" Class="IxneNia.webapi.GetBookingCancelData" %>
