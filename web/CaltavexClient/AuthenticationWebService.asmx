<%@ WebService Language="C#" Class="Caltavex.Backend.Server.Authentication.AuthenticationWebService, Caltavex.Backend.Server" %>
