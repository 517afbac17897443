using System.Collections;
using Caltavex.Utils.Tasks;

namespace Caltavex.Common.Domain
{
    /// <summary>Sends a notification to many hosts in the background.</summary>
    public interface IClientNotification
    {
        /// <summary>Starts sending the message to the hosts (<see cref="IHost"/> items).</summary>
        void BeginNotificationDistribution(ClientNotifications message, IList hosts);

        /// <summary>Waits for the hosts queued so far, then stops.</summary>
        void CompleteNotificationDistribution();

        /// <summary>Stops at once, dropping the hosts not yet reached.</summary>
        void AbortNotificationDistribution();

        /// <summary>The hosts of the current distribution.</summary>
        IList GetHostDistributionList();

        /// <summary>The progress of the current distribution.</summary>
        IProgressSampler GetProgress();

        /// <summary>Whether a distribution runs.</summary>
        bool IsDistributingNotification();
    }
}
