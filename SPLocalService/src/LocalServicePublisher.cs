/*
 * Exposes one long-lived remote entry point for a LocalService. Construction records the start
 * time, wraps the service in a LocalServiceUtilizer and registers that utilizer as immortal. The
 * properties then hand out the utilizer and the service's broadcaster, each wrapped in a
 * SecuredObject. Returning null from InitializeLifetimeService gives this object an infinite
 * remoting lease.
 */
using System;
using Caltavex.Utils;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Remoting;

namespace Caltavex
{
	/// <summary>
	/// This class encapsulates the marshaled reference for LocalService.
	/// Instances of this class are registered immortal,
	/// </summary>
	public class LocalServicePublisher :
		MarshalByRefObject,
		ILocalServicePublisher
	{
		// members
		private Tracer tracer_;

		private LocalService localService_;
		private LocalServiceUtilizer localServiceUtilizer_;

		private DateTime startTime_;

		public LocalServicePublisher(Tracer tracer,
			LocalService localService)
		{
			if (tracer == null) throw new ArgumentNullException("tracer");
			if (localService == null) throw new ArgumentNullException("localService");

			this.tracer_ = tracer;
			this.localService_ = localService;
			// Local time captured once at construction; StartTime returns this same value for the
			// life of the object.
			this.startTime_ = DateTime.Now;
			this.localServiceUtilizer_ = new LocalServiceUtilizer(localService);
			// The sponsor gets its own tracer, cloned from ours and named after the utilizer type.
			RemotingUtils.RegisterImmortalRemotingInstance(tracer_.Clone(string.Format("ImmortalitySponsor({0})",
				typeof(LocalServiceUtilizer).Name)), localServiceUtilizer_);
		}
		#region ILocalServicePublisher implementation
		/// <summary>
		/// Server side start time
		/// </summary>
		public DateTime StartTime
		{
			get
			{
				return this.startTime_;
			}
		}

		/// <summary>
		/// Gets the name of the culture on the server side.
		/// </summary>
		public string CultureName
		{
			get
			{
				return Utils.Resources.LocalizationUtils.CultureInfo.Name;
			}
		}

		public SecuredObject Utilizer
		{
			get
			{
				// A new wrapper is built on every get, always around the single utilizer made in
				// the constructor.
				return new SecuredObject(this.localServiceUtilizer_, true, false);
			}
		}

		public SecuredObject MessageBroadcaster
		{
			get
			{
				return new SecuredObject(this.localService_.BroadcasterServer, true, false);
			}
		}
		#endregion

		#region MarshalByRefObject implementation
		public override object InitializeLifetimeService()
		{
			// This object is infinite lifetime.
			return null;
		}
	  #endregion
	}
}
