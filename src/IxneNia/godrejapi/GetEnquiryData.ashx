<%@ WebHandler Language="C#" CodeBehind="GetEnquiryData.ashx.cs" Class="IxneNia.webapi.GetEnquiryData" %>
