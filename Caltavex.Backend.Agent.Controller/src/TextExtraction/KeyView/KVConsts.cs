/*
 * Holds the interface revision that is stamped into every native struct header.
 */
namespace Caltavex.Backend.Agent.Controller.TextExtraction.KeyView
{
    public abstract class KVConsts
    {
        public const int KVFLTINTERFACE_REVISION = 6;
    }
}
