<%@ WebHandler Language="C#" CodeBehind="MailEnquiryExcel.ashx.cs" Class="IxneNia.webapi.MailEnquiryExcel" %>
