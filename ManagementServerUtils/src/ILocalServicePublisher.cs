/*
 * Exposes a local service's start time, culture name and two SecuredObject members.
 */
using System;
using Caltavex.Utils.Trace;
using Caltavex.Utils;

namespace Caltavex
{
	public interface ILocalServicePublisher
	{
		DateTime StartTime { get; }
		SecuredObject Utilizer { get; }
		SecuredObject MessageBroadcaster { get; }
		string CultureName { get; }
	}
}
