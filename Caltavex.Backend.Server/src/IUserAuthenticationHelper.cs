using System;
using Caltavex.Backend.Server.Authentication;

using Caltavex.Utils.Trace;
using Caltavex.Utils.Exceptions;

/// <summary>
/// Handles user authentication (hiding the implementation from the agent EP)
/// </summary>
public interface IUserAuthenticationHelper
{

    /// <summary>
    /// Do user authentication
    /// </summary>
    /// <param name="userName">the authenticated user name</param>
    /// <returns>true if authentication succeeded, false otherwise</returns>
    bool DoAuthentication(out string userName);

    /// <summary>
    /// Compute the token required by the server for authenticating the agent
    /// </summary>
    /// <param name="salt">the salt provided by the server</param>
    /// <param name="authenticator">the agent authenticatior</param>
    void ComputeToken(String salt, AuthenticateUser authenticator);

    /// <summary>
    /// Sets the tracer
    /// </summary>
    /// <param name="tracer">the tracer</param>
    void SetTracer(Tracer tracer);
}
