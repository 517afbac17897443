<%@ Page Language="C#" Inherits="Caltavex.ConsoleUpdaterInstallPage" %>
<%-- The page writes html, head, style and body itself (see Render). --%>
<div class="banner"><asp:Image ID="titleImage_" runat="server" ImageUrl="images/title.gif" /></div>
<div class="section">
  <asp:Image ID="prerequisiteBulletImage_" runat="server" ImageUrl="images/bullet.gif" />
  <asp:Label ID="prerequisiteBulletLabel_" runat="server" />
  <div class="item"><asp:Label ID="dotNetLabel_" runat="server" /></div>
  <div class="item"><asp:Label ID="dotNetLinkLabel_" runat="server" /> <asp:HyperLink ID="dotNetLink_" runat="server" /></div>
  <div class="item"><asp:Label ID="dotNet35LinkLabel_" runat="server" /> <asp:HyperLink ID="dotNet35Link_" runat="server" /></div>
</div>
<div class="section">
  <asp:Image ID="installationBulletImage_" runat="server" ImageUrl="images/bullet.gif" />
  <asp:Label ID="installationBulletLabel_" runat="server" />
  <div class="item"><asp:Label ID="downloadLabel_" runat="server" /></div>
  <div class="item"><asp:Label ID="downloadLinkLabel_" runat="server" /> <asp:HyperLink ID="downloadLink_" runat="server" /></div>
</div>
<div class="section">
  <asp:Image ID="serverDetailsImage_" runat="server" ImageUrl="images/bullet.gif" />
  <asp:Label ID="serverDetailsBulletLabel_" runat="server" />
  <div class="item"><asp:Label ID="connectionLabel_" runat="server" /></div>
  <div class="item"><asp:Label ID="serverHostLabel_" runat="server" /> <asp:Label ID="serverHost_" runat="server" /></div>
  <div class="item"><asp:Label ID="serverPortLabel_" runat="server" /> <asp:Label ID="serverPort_" runat="server" /></div>
</div>
