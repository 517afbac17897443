<%@ WebService Language="C#" Class="Caltavex.Backend.Server.Policy.PolicyWebService, Caltavex.Backend.Server" %>
