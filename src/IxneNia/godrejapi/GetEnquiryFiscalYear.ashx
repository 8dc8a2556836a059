<%@ WebHandler Language="C#" CodeBehind="GetEnquiryFiscalYear.ashx.cs" Class="IxneNia.webapi.GetEnquiryFiscalYear" %>
