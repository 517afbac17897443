<%@ WebHandler Language="C#" Class="Caltavex.Backend.Server.Policy.DefinitionsDispatcherDataTunnelWebServer, Caltavex.Backend.Server" %>
