<%@ WebService Language="C#" Class="Caltavex.Backend.Server.Events.EventSinkWebService, Caltavex.Backend.Server" %>
