<%@ WebHandler Language="C#" CodeBehind="getBookingQuarters.ashx.cs" Class="IxneNia.webapi.getBookingQuarters" %>
