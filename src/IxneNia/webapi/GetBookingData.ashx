<%@ WebHandler Language="C#" CodeBehind="GetBookingData.ashx.cs" Class="IxneNia.webapi.GetBookingData" %>
