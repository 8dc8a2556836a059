<%@ WebHandler Language="C#" CodeBehind="MailInvoiceExcel.ashx.cs" Class="IxneNia.webapi.MailInvoiceExcel" %>
