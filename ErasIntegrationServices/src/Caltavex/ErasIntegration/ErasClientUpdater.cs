using System;
using System.Linq;
using System.Threading;
using Caltavex.Common.Domain;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;

namespace Caltavex.ErasIntegration
{
	//
	// This 'IHostVisitor' implementation is used to update ERAS information in the
	// server DB
	//
	public class ErasClientUpdater: IHostVisitor
	{
		private readonly string genericError_;

		private Tracer tracer_;

		private string error_;
		private IErasDataFetcher erasDataFetcher_;
        private IErasProfilePersist erasProfilePersist_;
		private WindowsUserImpersonator impersonator_;

		/// <param name="message">
		/// The message that carries the event that fires this visitor (i.e, will trigger this
		/// visitor's 'VisitXXX' implementation. A message with events about hosts of various
		/// types may reach this point (depends on how the implementation will distribute the
		/// hosts).
		///
		/// This object is not const that may be useful for some passed events (so this class may
		/// keep a reference to that object if needed).
		///
		/// The implementation will process only the events it is interested in.
		/// </param>
		/// <param name="erasDataFetcher">Used to fetch ERAS information</param>
		/// <param name="erasProfilePersist">Used to persist ERAS information</param>
		/// <param name="impersonator">An already constructed impersonator</param>
		/// <param name="genericError">Used when 'ExceptionUtils.GetMessage' is not descriptive enough</param>
		public ErasClientUpdater(
			ClientNotifications message,
			IErasDataFetcher erasDataFetcher,
            IErasProfilePersist erasProfilePersist,
            WindowsUserImpersonator impersonator,
			string genericError){
			
			tracer_ = TracerFactory.GetTracer(typeof(ErasClientUpdater));

			erasDataFetcher_ = erasDataFetcher;
            erasProfilePersist_ = erasProfilePersist;
			impersonator_ = impersonator;
			genericError_ = genericError;
		}

		/// <summary>
		/// Updates the computer's specific data from ERAS
		/// </summary>
		public bool VisitWinHost(WinHost windowsHost){
			try{
				// The using disposes the shared impersonator after one visit. The same instance is
				// passed to every updater the creator makes.
				using(WindowsUserImpersonator ignored = impersonator_) {
					impersonator_.Impersonate();
					//
					// Impersonated context
					// 1. Get computer ERAS information with retries
					//
					ErasProfile profile = null;
					int RequestInvocationNumber = erasDataFetcher_.BeginRetrieveLatestInfo(windowsHost.AccessibleName);
					string requestErrorResult = string.Empty;

					// 600 polls 500 ms apart allow about 300 seconds before giving up.
					int numberOfAttempts = 600;
					bool isOperationFinished = false;
					while (!(isOperationFinished = erasDataFetcher_.IsRetrieveLatestInfoFinished(RequestInvocationNumber, out requestErrorResult)))
					{
						Thread.Sleep(500);
						// On timeout the counter reaches 0. That is how the check below tells a
						// timeout apart from a finished request.
						if ((--numberOfAttempts) == 0)
							break;
					}

					// A request that finished with an error message falls through and returns
					// false without setting Error.
					if ((isOperationFinished) && (numberOfAttempts > 0) && string.IsNullOrEmpty(requestErrorResult))
					{
						profile = erasDataFetcher_.GetErasDetails(windowsHost.AccessibleName);
						// A null profile still counts as success but stores nothing. EndSync may
						// then delete that host's row.
						if (profile != null)
						{
							//
							// 2.0
							// Persist and return
							//
							erasProfilePersist_.StoreErasProfile(profile);
						}
						// The return happens inside the using, so the impersonator is disposed
						// first.
						return(true);
					}
				}
			}
			catch(Exception e){
				tracer_.Error(e, "Failed updating information for {0}", windowsHost.AccessibleName);
				// When a generic error is configured it replaces the exception message. An empty
				// generic error means the message is used.
				error_ = string.IsNullOrEmpty(genericError_) ? ExceptionUtils.GetMessage(e) : genericError_;
			}

			return(false);
		}

		/// <summary>
		/// Returns any error encountered during processing an event
		/// </summary>
		public string Error{
			get{ return(error_); }
		}
	}
}
