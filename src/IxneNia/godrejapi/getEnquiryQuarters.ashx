<%@ WebHandler Language="C#" CodeBehind="getEnquiryQuarters.ashx.cs" Class="IxneNia.webapi.getEnquiryQuarters" %>
