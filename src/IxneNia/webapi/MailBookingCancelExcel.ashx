<%@ WebHandler Language="C#" CodeBehind="MailBookingCancelExcel.ashx.cs" Class="IxneNia.webapi.MailBookingCancelExcel" %>
