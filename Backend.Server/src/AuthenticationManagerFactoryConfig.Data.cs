using Caltavex.Backend.Server.Authentication;
using Caltavex.Backend.Server.Domain;
using Caltavex.Common.Authentication;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;

namespace Caltavex
{
    public partial class AuthenticationManagerFactoryConfig
    {
        /// <summary>
        /// Hands the authentication manager its data: the users' and machines' authenticators of
        /// the server database (behind caches when asked for), the domain data source and this
        /// tracer. Users and machines are looked up in the directory provider (no functions of our
        /// own). The manager's machine failures and unregistrations come to this configuration.
        /// </summary>
        private void AuthenticationManagerInitilizeData(IAuthenticationManager authenticatorManager,
            out IAuthenticationDataSource usersDS, out IAuthenticationDataSource machinesDS, out IDomainManagerDataSource domainDS,
            out AuthenticateUserHandler authenticateUserFunction, out GetMachineGuidHandler getMachineGuidFunction,
            out GetUsernameHandler getUsernameFunction, out Tracer tracer)
        {
            IDBManagerFactory factory = (IDBManagerFactory)ServerConfigurationUtils.GetPooledDBManagerFactory(tracer_).Unwrap();
            string key = (string)dbConfig_["AuthenticationSymKey"];
            usersDS = new DBAuthenticationDataSource(tracer_, factory, key, AuthenticatorType.Users);
            machinesDS = new DBAuthenticationDataSource(tracer_, factory, key, AuthenticatorType.Machine);
            if (createCache_)
            {
                usersDS = usersCacheDS_ = new CachedAuthenticationDataSource(usersDS, tracer_);
                machinesDS = machinesCacheDS_ = new CachedAuthenticationDataSource(machinesDS, tracer_);
            }
            domainDS = new DBDomainManagerDataSource(tracer_, factory);
            authenticateUserFunction = null;
            getMachineGuidFunction = null;
            getUsernameFunction = null;
            tracer = tracer_;

            AuthenticationManager manager = authenticatorManager as AuthenticationManager;
            if (manager != null)
            {
                manager.AuthenticationMachineFailed += authenticationMng_AuthenticationMachineFailed_;
                manager.ClientUnregistered += authenticationMng_ClientUnregistered_;
            }
        }
    }
}
