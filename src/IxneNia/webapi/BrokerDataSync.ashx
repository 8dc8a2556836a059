<%@ WebHandler Language="C#" CodeBehind="BrokerDataSync.ashx.cs" Class="IxneNia.webapi.BrokerDataSync" %>
