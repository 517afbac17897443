<%@ WebService Language="C#" Class="Caltavex.Backend.Server.OTP.OTPWebService, Caltavex.Backend.Server" %>
