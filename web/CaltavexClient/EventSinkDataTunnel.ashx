<%@ WebHandler Language="C#" Class="Caltavex.Backend.Server.Events.EventSinkDataTunnelWebServer, Caltavex.Backend.Server" %>
