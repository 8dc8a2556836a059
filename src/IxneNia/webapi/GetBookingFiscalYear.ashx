<%@ WebHandler Language="C#" CodeBehind="GetBookingFiscalYear.ashx.cs" Class="IxneNia.webapi.GetBookingFiscalYear" %>
