<%@ WebHandler Language="C#" CodeBehind="GetInvoiceDownload.ashx.cs" Class="IxneNia.webapi.GetInvoiceDownload" %>
