/*
 * Two IAuthenticator implementations, each holding an id and the token used to authenticate it. A
 * machine's token is either supplied by the client or derived as the SHA-256 hash of the id
 * followed by the manager's master machine key. A user authenticates through a single helper
 * passed in args. The helper checks the credentials and then writes a password-based or PKI token
 * back into the authenticator, using a salt derived from the id. Blocking replaces the stored
 * tokens with a fixed marker, and IsBlocked compares against that marker.
 */
using System;
using Caltavex.Common.Domain;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Authentication
{
	public class AuthenticateMachine : IAuthenticator
	{
		private const string Blocked = "0000";

		//
		// properties
		//
		private string _token;
		private string _id;

		public string ID
		{
			get
			{
				return _id;
			}
		}

		public string Token
		{
			get
			{
				return _token;
			}
		}

		/// <summary>
		/// With no token given, the token is derived from the id: for an id M1 it is SHA-256 of M1
		/// followed by the master machine key.
		/// </summary>
		public AuthenticateMachine(string machineID)
			: this(machineID, BasicCryptoUtils.ComputeSHA256Hash(machineID + AuthenticationManager.MasterMachineKey))
		{
		}

		/// <summary>
		/// Authenticate with machine id and the machine token that sent from the client
		/// </summary>
		/// <param name="machineId">An identifier representing the machine</param>
		/// <param name="machineToken">The machine token used for authentication</param>
		public AuthenticateMachine(string machineId, string machineToken)
		{
			_id = machineId;
			_token = machineToken;
		}

		#region IAuthenticator Members

		public bool Authenticate(IDirectoryProvider dp, out string name, params object[] args)
		{
            name = string.Empty;
            return true;
		}

		#endregion

		public override string ToString()
		{
			return string.Format("Machine ID: {0}", _id == null ? "Null" : _id);
		}

		#region IAuthenticator Members

		/// <summary>
		/// Nothing but the constructor sets _token, so once marked, this instance stays blocked.
		/// </summary>
		public void MarkAsBlocked()
		{
			_token = AuthenticateMachine.Blocked;
		}

		public bool IsBlocked()
		{
			return _token == AuthenticateMachine.Blocked;
		}
		#endregion
	}

	public class AuthenticateUser : IAuthenticator
	{
		private const string Blocked = "BLOCKED";
		private const int _EXPECTED_PARAMS_LENGTH = 1;

		//
		// properties
		//
		private string _passwordBasedToken;
		private string _pkiToken;
		private string _id;
		private UserType _userType;

		public UserType UserType
		{
			get { return _userType; }
			internal set { _userType = value; }
		}

		public string ID
		{
			get
			{
				return _id;
			}
		}

		public string Token
		{
			get
			{
				return _passwordBasedToken;
			}
			internal set
			{
				_passwordBasedToken = value;
			}
		}

		public string PkiToken
		{
			get
			{
				return _pkiToken;
			}
			internal set
			{
				_pkiToken = value;
			}
		}

		/// <summary>
		/// Defaults to an ActiveDirectory user whose two tokens are both null.
		/// </summary>
		public AuthenticateUser(string UserID)
			: this(UserID, null, null, UserType.ActiveDirectory)
		{
		}

		public AuthenticateUser(string UserID, string passwordBasedToken, string pkiToken, UserType userType)
		{
			_id = UserID;
			_passwordBasedToken = passwordBasedToken;
			_pkiToken = pkiToken;
			_userType = userType;
		}

		#region IAuthenticator Members

		/// <summary>
		/// Expects exactly one argument, the helper. Any other count returns false without
		/// throwing, while a single argument that is not a helper throws ArgumentException. Tokens
		/// are computed only after the helper reports success.
		/// </summary>
		public bool Authenticate(IDirectoryProvider dp, out string name, params object[] args)
		{
			bool res = false;
			name = string.Empty;

			if (args.Length != _EXPECTED_PARAMS_LENGTH)
			{
				return res;
			}

			IUserAuthenticationHelper helper = args[0] as IUserAuthenticationHelper;
			if (helper == null)
			{
				throw new ArgumentException("An authentication helper is missing", "args");
			}

			res = helper.DoAuthentication(out name);

			if (res)
			{
				helper.ComputeToken(GetSalt(), this);
			}

			return res;
		}
		#endregion

		/// <summary>
		/// The salt is SHA-256 of the id followed by the master user key, so it is fixed for a
		/// given user id and can be recomputed at any time.
		/// </summary>
		public string GetSalt()
		{
			return BasicCryptoUtils.ComputeSHA256Hash(_id + AuthenticationManager.MasterUserKey);
		}

		public override string ToString()
		{
			return string.Format("User ID: {0}", _id == null ? "Null" : _id);
		}

		#region IAuthenticator Members

		public void MarkAsBlocked()
		{
			Token = AuthenticateUser.Blocked;
			PkiToken = AuthenticateUser.Blocked;
		}

		/// <summary>
		/// Both tokens must carry the marker. After MarkAsBlocked, a later successful password
		/// authentication rehashes Token, and this then returns false.
		/// </summary>
		public bool IsBlocked()
		{
			return Token == Blocked && PkiToken == Blocked;
		}
		#endregion
	}
}
