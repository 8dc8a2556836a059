<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="MenuControl.ascx.cs" Inherits="IxneNia.Admin.control.MenuControl" %>
<ul>
    <li id="NotificationLi" runat="server"><a href="PushNotification.aspx">Push Notification</a></li>
    <li id="UserLi" runat="server">Users</li>
    <li id="BannerLi" runat="server">Banners</li>
    <li id="MasterLi" runat="server">Masters</li>
    <li id="ProjectsLi" runat="server">Projects</li>
    <li id="EnquiryLi" runat="server">Enquiries</li>
    <li id="EventsLi" runat="server">Events</li>
    <li id="NewsLi" runat="server">News</li>
    <li id="OffersLi" runat="server">Offers</li>
    <li id="PropertyLi" runat="server">Properties</li>
    <li id="SubAdminLi" runat="server">Sub Admins</li>
    <li id="DataDetailsLi" runat="server">Data Details</li>
</ul>
