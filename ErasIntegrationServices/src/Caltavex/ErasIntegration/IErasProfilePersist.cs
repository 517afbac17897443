/*
 * Declares a profile sink: BeginSync with a keepOldProfiles flag, StoreErasProfile for each
 * profile, and EndSync.
 */
using Wave.Eras;

namespace Caltavex.ErasIntegration
{
    public interface IErasProfilePersist
    {
        void BeginSync(bool keepOldProfiles);
        void StoreErasProfile(ErasProfile profile);
        void EndSync();
    }
}
