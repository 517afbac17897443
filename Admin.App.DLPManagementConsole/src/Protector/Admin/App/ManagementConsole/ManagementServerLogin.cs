using System;
using System.Security.Principal;
using System.Threading;
using Caltavex.Common.Login;
using Caltavex.Protector.Admin.App.UI;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;

namespace Caltavex.Protector.Admin.App.ManagementConsole
{
    /// <summary>
    /// A login in which the autentication is done with ManagementServer.
    /// </summary>
    public class ManagementServerLogin : ILogin
    {
        /// <summary>
        /// The tracer.
        /// </summary>
        private Tracer _tracer;

        /// <summary>
        /// The config.
        /// </summary>
        private IConfiguration _config;

        /// <summary>
        /// The management server.
        /// </summary>
        private IManagementServer _managementServer;

        /// <summary>
        /// The logged in principal.
        /// </summary>
        private PrivilegedPrincipal _principal;

        /// <summary>
        /// The host name.
        /// </summary>
        private string _hostName;

        /// <summary>
        /// Constains the role name to use, to prevent cycle. If empty, will ask the user to select role.
        /// </summary>
        private string _roleName = string.Empty;

        /// <summary>
        /// The connection to management server.
        /// </summary>
        private Connection _connection;

        /// <summary>
        /// Creates a new login in which the autentication is done with ManagementServer.
        /// </summary>
        public ManagementServerLogin(Tracer tracer, IConfiguration config, IManagementServer managementServer, string hostName, Connection connection)            
        {
            if(tracer == null)
            {
                throw new ArgumentNullException("tracer");
            }

            if(config == null)
            {
                throw new ArgumentNullException("config");
            }

            if(managementServer == null)
            {
                throw new ArgumentNullException("managementServer");
            }

            if(hostName == null)
            {
                throw new ArgumentNullException("hostName");
            }

            if(connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            _tracer = tracer;
            _config = config;
            _managementServer = managementServer;
            _hostName = hostName;
            _connection = connection;
        }

        #region ILogin Members

        /// <summary>
        /// Not supported by this login.
        /// </summary>
        public bool IsInRole(string roleName)
        {
            // Role checks are not answered here; use the principal returned by
            // GetLoggedInPrincipal instead.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Assigns a role name
        /// </summary>
        public string RoleName
        {
            set
            {
                // Setting a non-empty name makes the next multiple-roles login use it without
                // asking; setting an empty string makes it ask again.
                _roleName = value;
            }

            get{ return _roleName;}
        }

        /// <summary>
        /// Not supported by this login.
        /// </summary>
        public void Login(IIdentity identity)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Asks the management server if the user is authrized against the given Windows domain.
        /// </summary>
        public void Login(string userDomain, string userName, string password)
        {
            // Starts empty so that a failure before the address is built still hands an empty
            // string, never null, to the role choice.
            string observedServerAddress = string.Empty;
            try
            {
                // The address is built before the server call because it is sent with the login
                // and reused unchanged if a role must be chosen.
                observedServerAddress = _GetObservedServerAddress();
                _principal = (PrivilegedPrincipal)_managementServer.Login(userDomain, userName, password, _hostName, LocalizationUtils.CultureInfo.Name, observedServerAddress);
            }
            catch(SOperationAbortedException e)
            {
                // Multiple roles associated with this user
                if(e.Error == Errors.ERROR_FILE_LOGIN_ROLE_PICK_REQUIRED)
                {
                    // The same credentials are sent again together with a role, either remembered
                    // or picked by the user.
                    _ChooseRole(observedServerAddress, userDomain, userName, password);
                }
                else
                {   // normal error, throw to opper layer.
                    // Only the multiple-roles error is handled here; every other failure goes to
                    // the caller and leaves the principal unchanged.
                    throw;
                }
            }
        }
        
        /// <summary>
        /// Not supported by this login.
        /// </summary>
        public void Login(string name, string password)
        {
            throw new NotSupportedException();
        }                                               
        
        /// <summary>
        /// Calls the management server for login and keeps the returned PriviligedPrincipal.
        /// </summary>
        public void Login()
        {
            string observedServerAddress = string.Empty;
            try
            {
                observedServerAddress = _GetObservedServerAddress();
                // Only the host, culture and address are sent; the server identifies the user from
                // the caller's Windows account.
                _principal = (PrivilegedPrincipal)_managementServer.Login(_hostName,  LocalizationUtils.CultureInfo.Name, observedServerAddress);                    
            }
            catch(SOperationAbortedException e)
            {
                // Multiple roles associated with this user
                if(e.Error == Errors.ERROR_FILE_LOGIN_ROLE_PICK_REQUIRED)
                {
                    // Retries the current Windows account login with a role, either remembered or
                    // picked by the user.
                    _ChooseRole(observedServerAddress);
                }
                else
                {   // normal error, throw to opper layer.
                    throw;
                }
            }
        }
        
        /// <summary>
        /// Returns the logged in principal.
        /// </summary>
        public IPrincipal GetLoggedInPrincipal()
        {
            if(_principal == null)
            {
                // Callers get this error until a login has succeeded or a principal has been set.
                throw new SOperationAbortedException(Errors.NO_LOGGED_ON_PRINCIPAL_FOUND);
            }

            return _principal;
        }
        
        /// <summary>
        /// Sets the logged in principal.
        /// </summary>
        /// <param name="principal">The principal to set.</param>
        public void SetLoggedInPrincipal(IPrincipal principal)
        {
            // A null principal also fails this check, so null is rejected here with an argument
            // error.
            if(!(principal is PrivilegedPrincipal))
            {
                throw new ArgumentException("Principal must be PriviligedPrincipal", "principal");
            }

            _principal = (PrivilegedPrincipal)principal;
        }

        /// <summary>
        /// Assigns the logged in principal as this threads principal.
        /// </summary>
        public void ApplyLoggedInIdentityToThread()
        {
            // Before any login this sets the thread principal to null.
            Thread.CurrentPrincipal = _principal;
        }

        #endregion

        /// <summary>
        /// Handles the event of multiple roles associated with user login, when login with username etc.
        /// </summary>
        /// <param name="observedServerAddress">Observed server address, if not supplied, an empty string must be set</param>
        private void _ChooseRole(string observedServerAddress, string userDomain, string userName, string password)
        {
            string selectedRoleName = string.Empty;
            // if have to ask the user about role
            if(_roleName == string.Empty)
            {
                string[] roleNames = _managementServer.GetAssociatedRoles(userDomain, userName, password);
                // Whatever the dialog returns is passed to the server as chosen, including when
                // the dialog is closed without a pick.
                selectedRoleName = _ShowChooseRoleForm(roleNames);
            }
            else  // role already selected
            {
                selectedRoleName = _roleName;
            }

            try
            {
                _principal = (PrivilegedPrincipal) _managementServer.Login(userDomain, userName, password, _hostName, LocalizationUtils.CultureInfo.Name, observedServerAddress, selectedRoleName);
                // The role is remembered only after the server accepted it, so later logins reuse
                // it without asking the user again.
                _roleName = selectedRoleName;
            }
            catch(SOperationAbortedException e)
            {
                // role association was removed while user was logged in.
                if(e.Error == Errors.ERROR_FILE_LOGIN_ROLE_PICK_REQUIRED)
                {
                    // The remembered role is no longer accepted, so it is cleared to force the
                    // role dialog on the retry; without this the same role would be sent again and
                    // the recursion would not change its input.
                    _roleName = string.Empty;
                    // Recursion ends only when a login succeeds or a different error is thrown, so
                    // each retry depends on the user picking a role the server accepts.
                    _ChooseRole(observedServerAddress, userDomain, userName, password);
                }
                else
                {   // normal error, throw to opper layer.
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles the event of multiple roles associated with user login
        /// </summary>
        /// <param name="observedServerAddress">Observed server address, if not supplied, an empty string must be set</param>
        private void _ChooseRole(string observedServerAddress)
        {
            string selectedRoleName = string.Empty;

            // if have to ask the user about role
            if(_roleName == string.Empty)
            {
                string[] roleNames = _managementServer.GetAssociatedRoles(WindowsIdentity.GetCurrent());
                selectedRoleName = _ShowChooseRoleForm(roleNames);
            }
            else  // role already selected
            {
                selectedRoleName = _roleName;
            }

            try
            {
                _principal = (PrivilegedPrincipal) _managementServer.Login(_hostName, LocalizationUtils.CultureInfo.Name, observedServerAddress, selectedRoleName);
                _roleName = selectedRoleName;
            }
            catch(SOperationAbortedException e)
            {
                // role association was removed while user was logged in.
                if(e.Error == Errors.ERROR_FILE_LOGIN_ROLE_PICK_REQUIRED)
                {
                    // Clearing the remembered role makes the retry ask the user again instead of
                    // resending the rejected role.
                    _roleName = string.Empty;
                    // Recursion ends only when a login succeeds or a different error is thrown.
                    _ChooseRole(observedServerAddress);
                }
                else
                {   // normal error, throw to opper layer.
                    throw;
                }
            }
        }

        /// <summary>
        /// Shows the choose role form.
        /// </summary>
        private string _ShowChooseRoleForm(string[] roleNames)
        {
            ChooseRoleDialog chooseRoleDialog = new ChooseRoleDialog(roleNames, true);
            // The dialog is modal, so this call blocks until it is closed, and it must run on the
            // UI thread.
            chooseRoleDialog.ShowDialog();
            return chooseRoleDialog.SelectedRole;
        }

        /// <summary>
        /// Returns the observed server address in the format [Protocol]://[Host]:[Port]
        /// </summary>
        private string _GetObservedServerAddress()
        {
            // The protocol is written back onto the shared connection each time, so the config
            // flag decides the scheme both for this address and for any later use of the
            // connection; host and port are used as already set.
            if((bool)_config["UseSecuredSSLConnection"])
            {
                _connection.Protocol = "https";
            }
            else
            {
                _connection.Protocol = "http";
            }
            return string.Format("{0}://{1}:{2}", _connection.Protocol, _connection.Host, _connection.Port);
        }
    }
}
