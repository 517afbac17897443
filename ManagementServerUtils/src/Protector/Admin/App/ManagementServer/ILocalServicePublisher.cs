/*
 * Declares what a published local service exposes: its start time, its culture name, and two
 * SecuredObject members, Utilizer and MessageBroadcaster.
 */
using System;
using Caltavex.Utils;

namespace Caltavex.Protector.Admin.App.ManagementServer
{
    /// <summary>
    /// This interface describes a local service exposed to other remote objects, as well as by itself.
    /// </summary>
    public interface ILocalServicePublisher
    {
        DateTime StartTime { get; }
        SecuredObject Utilizer { get; }
        SecuredObject MessageBroadcaster { get; }
        string CultureName { get; }
    }
}
