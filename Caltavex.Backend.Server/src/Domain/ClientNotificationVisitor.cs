/*
 * Delivers one or more client notifications to a remote Windows host by calling methods of a WMI
 * class in that host's root\default namespace while impersonating a given Windows user.
 * VisitWinHost connects to the scope, binds a management object and sends each message in order,
 * stopping at the first one the client does not acknowledge. Ordinary messages go through a
 * generic command method as the enum's integer value. SetPolicyServer goes through
 * SetPolicyServer_, which falls back to older client methods when newer ones are not implemented.
 * Failures are logged and kept so that Error can report them afterwards.
 */
using System;
using System.Management;
using System.Threading;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Exceptions;
using Caltavex.Common.Domain;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Domain
{
	public class ClientNotificationVisitor : IHostVisitor
	{
		#region constants
		/// <summary>
		/// WMI namespace appended to the host name to form the scope path; see GetManagementPath_.
		/// </summary>
		public const string PROTECTOR_WMI_NAMESPACE = @"\root\default";
		public const string PROTECTOR_WMI_CLASS_NAME = "CaltavexProtectorClient";
		public const string PROTECTOR_WMI_COMMAND = "SendCommand";
		public const string PROTECTOR_WMI_ARG_NAME = "dCommand";
		/// <summary>
		/// Out-parameter set by a client method; CheckOutParam_ treats 1 as success.
		/// </summary>
		public const string PROTECTOR_WMI_RETURN_VALUE = "ReturnValue";
        public const string PROTECTOR_WMI_SETPOLICYSERVER_COMMAND = "SetPolicyServer";
        public const string PROTECTOR_WMI_SETPOLICYSERVER_ARG_NAME = "sPolicyServer";
        public const string PROTECTOR_WMI_SETPOLICYSERVERS_COMMAND = "SetPolicyServers";
        /// <summary>
        /// Both policy-server methods take their argument under the same parameter name.
        /// </summary>
        public const string PROTECTOR_WMI_SETPOLICYSERVERS_ARG_NAME = "sPolicyServer";
		#endregion

		private ClientNotifications[] messages_;
        private string policyServerUri_;
        private string policyServers_;
		private Tracer tracer_;
		/// <summary>
		/// Exception from the last failed visit, read by Error. It is only ever set, never cleared
		/// by a later successful visit.
		/// </summary>
		private Exception ex_;
        private WindowsUserImpersonator impersonator_;
        /// <summary>
        /// When non-empty, Error returns this text in place of any exception message.
        /// </summary>
        private readonly string genericError_;

        public ClientNotificationVisitor(ClientNotifications message, string policyServerUri, string policyServers, WindowsUserImpersonator impersonator, string genericError)
            : this(new ClientNotifications[]{message}, policyServerUri, policyServers, impersonator, genericError)
        {}
        
        public ClientNotificationVisitor(ClientNotifications[] messages, string policyServerUri, string policyServers, WindowsUserImpersonator impersonator, string genericError)
		{
			tracer_ = TracerFactory.GetTracer(typeof(ClientNotificationVisitor));
            messages_ = messages;
            policyServerUri_ = policyServerUri;
            policyServers_ = policyServers;
            impersonator_ = impersonator;
            genericError_ = genericError;
		}

		#region IHostVisitor Members

		/// <summary>
		/// Returns true only if every message was acknowledged. Each failure stops the loop, and an
		/// empty messages array never enters it, so the result is then false.
		/// </summary>
		public bool VisitWinHost(WinHost windowsHost)
		{
			bool retVal = false;

			ConnectionOptions connOptions = null;

			try
			{
				connOptions = new System.Management.ConnectionOptions();
				// Thirty-second timeout for WMI operations on this connection.
				connOptions.Timeout = TimeSpan.FromSeconds(30);
			
			    // The remote work runs under the impersonated identity. The caller's impersonator
			    // is disposed when this block ends, whether on success or on exception.
			    using (impersonator_)
			    {
                    impersonator_.Impersonate();

			        string managementPath = GetManagementPath_(windowsHost.AccessibleName);

			        ManagementScope clientScope = new ManagementScope(managementPath, connOptions);
			        clientScope.Path.ClassName = PROTECTOR_WMI_CLASS_NAME;
			   
			        try
			        {
			            clientScope.Connect();
			            tracer_.Info("Successfully connect to WMI scope '{0}'", clientScope.Path);
			        }
			        catch (Exception connEx)
			        {
			            // Rewraps connection errors so the message also carries the scope path;
			            // the outer catch then logs and stores the exception.
			            throw new Exception(string.Format("{0} ({1})", ExceptionUtils.GetMessage(connEx), clientScope.Path), connEx);
			        }
			   
			        ManagementObject managementObject= new ManagementObject();
			        managementObject.Scope = clientScope;
			   
			        managementObject.Path.Path = @"\root\default:CaltavexProtectorClient";

			        tracer_.Info("Successfully created protector WMI provider instance at path '{0}'", managementObject.Path);

			        foreach (ClientNotifications message in messages_)
			        {
			            if (ClientNotifications.SetPolicyServer == message)
			            {
			                retVal = SetPolicyServer_(managementObject, windowsHost);
			            }
			            else
			            {
			                ManagementBaseObject inParams = managementObject.GetMethodParameters(PROTECTOR_WMI_COMMAND);
			                // The generic command takes the notification as its integer enum
			                // value.
			                inParams[PROTECTOR_WMI_ARG_NAME] = (int) message;
			                ManagementBaseObject outParam = managementObject.InvokeMethod(PROTECTOR_WMI_COMMAND, inParams, null);

			                retVal = CheckOutParam_(outParam, message, windowsHost);
			            }

			            // retVal is overwritten for each message, so after a break it reports the
			            // failed message, and later messages are not sent.
			            if (!retVal)
			            {
			                //no point to continue
			                break;
			            }
			        }
			    }
			}
			catch (Exception ex)
			{
				// Any exception, including ones thrown out of SetPolicyServer_, ends the visit as
				// a failure instead of propagating.
				tracer_.Error(ex, "Failed to notify client '{0}({1})'", windowsHost.HostName, windowsHost.AccessibleName);
				retVal = false;
                ex_ = ex;
			}

			return retVal;
		}

        /// <summary>
        /// Prefers the generic error given at construction, even when the visit succeeded.
        /// Otherwise it returns the stored exception's message, or null when there is neither.
        /// </summary>
        public string Error
        {
            get
            {
                if (!String.IsNullOrEmpty(genericError_))
                {
                    return genericError_;
                }
                if (ex_ != null)
                {
                    return ExceptionUtils.GetMessage(ex_);
                }

                return null;
            }
        }

        /// <summary>
        /// Tries three client generations in turn: SetPolicyServers with the server list, then
        /// SetPolicyServer with the single URI, then UpdateGPO followed by UpdateReg through the
        /// generic command. A fallback happens only for a ManagementException whose code is
        /// MethodNotImplemented. Any other error is rethrown, and errors in the last stage
        /// propagate to VisitWinHost.
        /// </summary>
        private bool SetPolicyServer_(ManagementObject service, IHost windowsHost)
        {
            try
            {
                ManagementBaseObject inParams = service.GetMethodParameters(PROTECTOR_WMI_SETPOLICYSERVERS_COMMAND);
                inParams[PROTECTOR_WMI_SETPOLICYSERVERS_ARG_NAME] = policyServers_;
                ManagementBaseObject serversOutParam = service.InvokeMethod(PROTECTOR_WMI_SETPOLICYSERVERS_COMMAND, inParams, null);

                return CheckOutParam_(serversOutParam, ClientNotifications.SetPolicyServer, windowsHost);
            }
            catch (ManagementException serversEx)
            {
                if (ManagementStatus.MethodNotImplemented == serversEx.ErrorCode)
                {
                    tracer_.Warning("SetPolicyServers is not implemented in client, trying SetPolicyServer");
                    //old vesrion, SetPolicyServers is not implemented, trying SetPolicyServer
                    try
                    {
                        ManagementBaseObject inParams = service.GetMethodParameters(PROTECTOR_WMI_SETPOLICYSERVER_COMMAND);
                        inParams[PROTECTOR_WMI_SETPOLICYSERVER_ARG_NAME] = policyServerUri_;
                        ManagementBaseObject serverOutParam = service.InvokeMethod(PROTECTOR_WMI_SETPOLICYSERVER_COMMAND, inParams, null);
                        return CheckOutParam_(serverOutParam, ClientNotifications.SetPolicyServer, windowsHost);
                    }
                    catch (ManagementException serverEx)
                    {
                        if (ManagementStatus.MethodNotImplemented == serverEx.ErrorCode)
                        {
                            tracer_.Warning("SetPolicyServer is not implemented in client, trying UpdateGPO and UpdateReg");
                            //very old vesrion, SetPolicyServer is not implemented too, trying UpdateGPO and UpdateReg
                            ManagementBaseObject inParams = service.GetMethodParameters(PROTECTOR_WMI_COMMAND);
                            inParams[PROTECTOR_WMI_ARG_NAME] = (int)ClientNotifications.UpdateGPO;
                            ManagementBaseObject outParamGPO = service.InvokeMethod(PROTECTOR_WMI_COMMAND, inParams, null);

                            // UpdateReg is sent only if UpdateGPO was acknowledged.
                            if (!CheckOutParam_(outParamGPO, ClientNotifications.UpdateGPO, windowsHost))
                            {
                                return false;
                            }
                            inParams = service.GetMethodParameters(PROTECTOR_WMI_COMMAND);
                            inParams[PROTECTOR_WMI_ARG_NAME] = (int)ClientNotifications.UpdateReg;
                            ManagementBaseObject outParamReg = service.InvokeMethod(PROTECTOR_WMI_COMMAND, inParams, null);

                            return CheckOutParam_(outParamReg, ClientNotifications.UpdateGPO, windowsHost);

                        }
                        throw;
                    }
                }
                throw;
            }
        }

        /// <summary>
        /// A null result or a missing ReturnValue counts as failure; only a value of exactly 1
        /// counts as success. The outcome is logged with the message name and the host.
        /// </summary>
        private bool CheckOutParam_(ManagementBaseObject outParam, ClientNotifications message, IHost windowsHost)
        {
            bool retVal = false;
            if (outParam != null && outParam.Properties[PROTECTOR_WMI_RETURN_VALUE] != null)
            {
                uint ret = (uint)outParam.Properties[PROTECTOR_WMI_RETURN_VALUE].Value;
                retVal = 1 == ret;
            }

            if (!retVal)
            {
                tracer_.Warning("Failed to send message {0} to client '{1}({2})'", message, windowsHost.HostName, windowsHost.AccessibleName);
            }
            else
            {
                tracer_.Info("Successfully sent message {0} to client '{1}({2})'", message,  windowsHost.HostName, windowsHost.AccessibleName);
            }

            return retVal;
        }

        /// <summary>
        /// Example: a host path of pc01 yields \\pc01\root\default.
        /// </summary>
        private string GetManagementPath_(string hostPath)
		{
			return string.Format(@"\\{0}{1}", hostPath, PROTECTOR_WMI_NAMESPACE);
		}
		#endregion
	}
}
