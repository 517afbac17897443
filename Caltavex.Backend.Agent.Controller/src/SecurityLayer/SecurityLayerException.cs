using System;
using Caltavex.Common;

namespace Caltavex.Backend.Agent.Controller.SecurityLayer
{
	public class SecurityLayerException : Exception
	{
		/// <summary>
		/// The Error Code
		/// </summary>
		private ClientConstants.SSLErrorCodes _errorCode;

		/// <summary>
		/// Constructor with Message, InnerException and Error Code
		/// </summary>
		public SecurityLayerException(string message, Exception innerException, ClientConstants.SSLErrorCodes errorCode) : base(message, innerException)
		{
			this._errorCode = errorCode;
		}

		/// <summary>
		/// Get message override
		/// </summary>
		public override string Message
		{
			get
			{
				// The error code is appended to every message, including those shown through
				// ToString.
				return base.Message + " Error Code: " + ErrorCode.ToString();
			}
		}

		/// <summary>
		/// Error Code Property
		/// </summary>
		public ClientConstants.SSLErrorCodes ErrorCode
		{
			get
			{
				return this._errorCode;
			}
		}
	}
}
