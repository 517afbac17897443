using System;
using System.Management;
using System.Web.Services.Protocols;

using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Authentication;
using Caltavex.Common.Policy;
using Caltavex.Common.Events;
using Caltavex.Common.Reporting;
using Caltavex.Common.Queries;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Backend.Server.DB;
using Caltavex.Backend.Server.Domain;
using Caltavex.Backend.Server.Authentication;
using Caltavex.Backend.Server.Events;
using Caltavex.Backend.Server.Events.Actions;
using Caltavex.Backend.Server.Cluster;

namespace Caltavex.Backend.Server.Domain
{
    #region delegates and EventArgs

    /// <summary>
    /// Called when domain synchronization is done
    /// </summary>
    /// <param name="changesDetected">true if the sync operation resulted in changes. 
    /// false to indicate that there were no changes detected (nor errors)</param>
    /// <param name="synDetails"> The Synchronization Details</param>
    public delegate void DomainSynchronizerDoneHandler(bool changesDetected, SyncDetails synDetails);
    #endregion
}
