<%@ WebService Language="C#" Class="Caltavex.Backend.Server.Secrets.SecretWebService, Caltavex.Backend.Server" %>
