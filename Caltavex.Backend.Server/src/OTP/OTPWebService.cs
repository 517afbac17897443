/*
 * Exposes OTP initialization as web methods that are thin wrappers over OTPWebServiceLogic. Each
 * call opens a trace context scope for its duration and creates a new logic object. It then
 * forwards every argument and out value unchanged and returns the WebServiceStatus result cast to
 * int. The logic constructor performs one-time configuration, so the first request in an
 * application domain carries that cost, or fails with its exception.
 */
using System.Web.Services;

namespace Caltavex.Backend.Server.OTP {

	/// <summary>
	/// A web service handling OTP generation and verification
	/// </summary>
	public class OTPWebService {

		/// <summary>
		/// Generates new set of password hashes for OTP password-sequence
		/// </summary>
		/// <param name="clientId">GuId of client</param>
		/// <param name="period1PwdHash">Password number #1 hash</param>
		///<param name="period2PwdHash">Password number #2 hash</param>
		///<param name="period3PwdHash">Password number #3 hash</param>
		///<param name="period4PwdHash">Password number #4 hash</param>
		///<param name="period5PwdHash">Password number #5 hash</param>
		///<param name="sequenceLength">Sequence (password) generation period in Hours</param>
		///<param name="reInit">Specifies whether OTP was generated, or references existing one (two generation by same computer )</param>
		[WebMethod(Description = "Initialize Client one-time deactivation password")]
		public int InitOTP( string clientId,
			out byte[] period1PwdHash,
			out byte[] period2PwdHash,
			out byte[] period3PwdHash,
			out byte[] period4PwdHash,
			out byte[] period5PwdHash,
			out int sequenceLength,
			out int reInit) {

			using( new Caltavex.Utils.Trace.TraceContextScope( "WebService", typeof(OTPWebService).Name)) {
            // Constructing the logic object runs its one-time initialization, which throws if
            // configuration cannot be loaded; in that case the method ends with the exception and
            // no status.
            return (int)(new OTPWebServiceLogic().InitOTP(clientId, out period1PwdHash, out period2PwdHash, out period3PwdHash, out period4PwdHash, out period5PwdHash, out sequenceLength, out reInit));
			}
		}

		[WebMethod(Description = "Initialize Client one-time deactivation password")]
		public int InitOTPAuthenticated(
			string clientId,
			string clientToken,
			out byte[] period1PwdHash,
			out byte[] period2PwdHash,
			out byte[] period3PwdHash,
			out byte[] period4PwdHash,
			out byte[] period5PwdHash,
			out int sequenceLength,
			out int reInit) {

			// Same wrapping as InitOTP; the client token goes to the logic's authenticated entry
			// point.
			using (new Caltavex.Utils.Trace.TraceContextScope("WebService", typeof(OTPWebService).Name)) {
				return (int)(new OTPWebServiceLogic().InitOTPAuthenticated(clientId, clientToken, out period1PwdHash, out period2PwdHash, out period3PwdHash, out period4PwdHash, out period5PwdHash, out sequenceLength, out reInit));
			}
		}
	}
}
