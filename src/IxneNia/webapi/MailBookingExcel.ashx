<%@ WebHandler Language="C#" CodeBehind="MailBookingExcel.ashx.cs" Class="IxneNia.webapi.MailBookingExcel" %>
