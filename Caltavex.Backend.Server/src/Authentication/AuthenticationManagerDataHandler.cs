using Caltavex.Common.Authentication;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Config;
using Caltavex.Backend.Server.Authentication;
using Caltavex.Backend.Server.Domain;


namespace Caltavex.Backend.Server.Authentication
{
    /// <summary>
    /// Retrieve the data source required to initialize the authentication manager
    /// </summary>
    /// <param name="authenticatorManager">the authenticatoin manager which requests the data</param>
    /// <param name="usersDS">the users data source to retrieve</param>
    /// <param name="machinesDS">the machines data source to retrieve</param>
    /// <param name="domainDS">the domain data source to retrieve</param>
    /// <param name="authenticateUserFunction">the AuthenticateUser function to retrieve</param>
    /// <param name="getMachineGuidFunction">the GetMachineGuid function to retrieve</param>
    /// <param name="getUsernameFunction">the GetUserName function to retrieve</param>
    /// <param name="tracer">optional - a tracer to configure the authentication manager with</param>
    public delegate void AuthenticationManagerDataHandler(IAuthenticationManager authenticatorManager,
        out IAuthenticationDataSource usersDS, out IAuthenticationDataSource machinesDS, out IDomainManagerDataSource domainDS,
        out AuthenticateUserHandler authenticateUserFunction, out GetMachineGuidHandler getMachineGuidFunction, 
        out GetUsernameHandler getUsernameFunction, out Tracer tracer);

    /// <summary>
    /// Authenticate user function
    /// </summary>
    /// <param name="userId">the user id</param>
    /// <param name="password">the user password (if applicable)</param>
    /// <param name="username">the resulting user name</param>
    /// <returns>true if succeeds, false otherwise</returns>
    public delegate bool AuthenticateUserHandler(string userId, string password, out string username);

    /// <summary>
    /// Retrieves the GUID of a machine
    /// </summary>
    /// <param name="machineName">the machine name</param>
    /// <returns>the machine GUID (if known)</returns>
    /// <remarks>Networked machines GUID are the same as their names</remarks>
    public delegate string GetMachineGuidHandler(string machineName);

    /// <summary>
    /// Retrieves the name of a user
    /// </summary>
    /// <param name="userID">the given name of a user</param>
    /// <returns>the Common Name of the user (in the domain)</returns>
    /// <remarks>relevant only to domain users</remarks>
    public delegate string GetUsernameHandler(string userID);
}
