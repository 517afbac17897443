/*
 * Declares per-host ErasProfile lookup, a connection check, and a retrieval that one call starts
 * and another polls by operation id.
 */
using Wave.Eras;

namespace Caltavex.ErasIntegration
{
    public interface IErasDataFetcher
    {
        ErasProfile GetErasDetails(string hostName);
        void CheckConnection();
        int BeginRetrieveLatestInfo(string hostName);
        bool IsRetrieveLatestInfoFinished(int operationId, out string errorMessage);
    }
}
