/*
 * Provides the three credential checks that AuthenticateUser.Authenticate drives: local users,
 * domain users checked through a callback, and users presenting an X.509 certificate.
 * DoAuthentication is called first and yields the user name; ComputeToken is called only on
 * success and writes a token into the AuthenticateUser. The two password helpers set Token to the
 * SHA-256 hash of the salt followed by the password. The certificate helper instead sets PkiToken
 * to fresh random bytes and ignores the salt. Each helper starts with a tracer for its own type,
 * which SetTracer can replace.
 */
using System;
using System.Security.Principal;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Trace;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using Caltavex.Backend.Server.Authentication;
using Caltavex.Utils;

#region LocalUsersHelper

public class LocalUsersHelper : IUserAuthenticationHelper
{
	//
	// data members
	//
	string _userId;
	string _password;
	Tracer _tracer = TracerFactory.GetTracer(typeof(LocalUsersHelper));

	public LocalUsersHelper(string userId, string password)
	{
		ArgumentGuard.NotNullOrEmpty(userId);
		ArgumentGuard.NotNullOrEmpty(password);

		_userId = userId;
		_password = password;
	}

	#region IUserAuthenticationHelper Members

	public bool DoAuthentication(out string userName)
	{
		//
		// authentication of a local user was already done in the AuthenticationManager, so all 
		// in this method is to extract the username needed for salt token computation and the authentication
		// to opresponding agent
		//
		userName = _userId;

		_tracer.Info("Authentication of {0} finished successfully.", _userId);
		return true;
	}

	/// <summary>
	/// With salt S and password P the token is SHA-256 of S followed by P. The same id and password
	/// therefore give the same token on every call, and DomainUserHelper computes it in exactly the
	/// same way.
	/// </summary>
	public void ComputeToken(string salt, AuthenticateUser authenticator)
	{
		authenticator.Token = salt + _password;
		authenticator.Token = BasicCryptoUtils.ComputeSHA256Hash(authenticator.Token);
	}

	public void SetTracer(Tracer tracer)
	{
		// 
		// parameters checks
		//
		ArgumentGuard.NotNull(tracer);

		//
		// data intialization
		//
		_tracer = tracer;
	}
	#endregion
}
#endregion

#region DomainUser

/// <summary>
/// Authenticate user against the domain server
/// </summary>
public class DomainUserHelper : IUserAuthenticationHelper
{
	//
	// data members
	//
	string _userId;
	string _password;
	AuthenticateUserHandler _authenticationCallback;
	Tracer _tracer = TracerFactory.GetTracer(typeof(DomainUserHelper));

	public DomainUserHelper(string userId, string password, AuthenticateUserHandler authenticationCallback)
	{
		ArgumentGuard.NotNullOrEmpty(userId);
		ArgumentGuard.NotNullOrEmpty(password);
		ArgumentGuard.NotNull(authenticationCallback);

		_userId = userId;
		_password = password;
		_authenticationCallback = authenticationCallback;
	}

	#region IUserAuthenticationHelper Members

	public bool DoAuthentication(out string userName)
	{
		// The callback both checks the password and supplies the user name, which the log lines
		// below use on success and on failure alike.
		if (!_authenticationCallback(_userId, _password, out userName))
		{
			_tracer.Warning("Failed to authenticate user: {0}, id: {1} with password", userName, _userId);
			return false;
		}

		_tracer.Info("Successfully authenticated user: {0}, id: {1} with password", userName, _userId);
		return true;
	}

	public void ComputeToken(string salt, AuthenticateUser authenticator)
	{
		authenticator.Token = salt + _password;
		authenticator.Token = BasicCryptoUtils.ComputeSHA256Hash(authenticator.Token);
	}

	public void SetTracer(Tracer tracer)
	{
		// 
		// parameters checks
		//
		ArgumentGuard.NotNull(tracer);

		//
		// data intialization
		//
		_tracer = tracer;
	}
	#endregion
}
#endregion

#region PkiUser

public class PkiHelper : IUserAuthenticationHelper
{
	//
	// consts
	//
	private const int _NUM_OF_TOKEN_BYTES = 32;

	//
	// data members
	//
	X509Certificate2 _cert;
	X509Chain _validationChain;
	Tracer _tracer = TracerFactory.GetTracer(typeof(PkiHelper));

	public PkiHelper(X509Certificate2 cert, X509Chain validationChain)
	{
		ArgumentGuard.NotNull(cert);
		ArgumentGuard.NotNull(validationChain);

		_cert = cert;
		_validationChain = validationChain;
	}

	#region IUserAuthenticationHelper Members

	public bool DoAuthentication(out string userName)
	{
		// Read before validation so that the log lines below can name the certificate even when
		// building the chain fails or throws.
		userName = _cert.Subject;

		//
		// validate the certificate
		//
		try
		{
			// A false Build result is a rejection: every chain status entry is logged and false is
			// returned. An exception is logged and rethrown instead, so the caller sees it rather
			// than a false result.
			if (!_validationChain.Build(_cert))
			{
				_tracer.Warning("Certificate validation of {0} failed. Please read following traces for more info.", userName);

				for (int i = 0; i < _validationChain.ChainStatus.Length; i++)
				{
					_tracer.Info("Chain status number {0}: Status flags: {1}, Status Message: {2}.", i,
						_validationChain.ChainStatus[i].Status, _validationChain.ChainStatus[i].StatusInformation);
				}

				return false;
			}
		}
		catch (Exception ex)
		{
			_tracer.Error(ex, "Certificate validation of {0} failed with the following error", userName);
			throw;
		}

		_tracer.Info("Successfully validated {0}'s certificate.", userName);
		return true;
	}

	public void ComputeToken(string salt, AuthenticateUser authenticator)
	{
		// The 32 random bytes encode to a 44-character Base64 string. The salt is not used and
		// Token is left as it was, so each successful authentication produces a different
		// PkiToken.
		byte[] bytes = new byte[_NUM_OF_TOKEN_BYTES];
		RNGCryptoServiceProvider rand = new RNGCryptoServiceProvider();
		rand.GetBytes(bytes);
		authenticator.PkiToken = Convert.ToBase64String(bytes);
	}

	/// <summary>
	/// Replaces the default per-type tracer; the argument is passed through ArgumentGuard.NotNull
	/// before it is stored.
	/// </summary>
	public void SetTracer(Tracer tracer)
	{
		// 
		// parameters checks
		//
		ArgumentGuard.NotNull(tracer);

		//
		// data intialization
		//
		_tracer = tracer;
	}
	#endregion
}
#endregion
