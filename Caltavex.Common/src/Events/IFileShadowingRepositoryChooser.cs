using System.Collections.Generic;

namespace Caltavex.Common.Events
{
    /// <summary>Chooses the shadow repository each file goes to.</summary>
    public interface IFileShadowingRepositoryChooser
    {
        /// <summary>Sets the writable repositories to choose from.</summary>
        void Init(List<IFileShadowingRepository> repositories);

        /// <summary>The next repository to try; the context (null at first) carries the choice between tries.</summary>
        IFileShadowingRepository GetRepositoryForWrite(ref object context);

        /// <summary>The repositories old files are deleted from.</summary>
        ICollection<IFileShadowingRepository> GetRepositoriesForDelete();
    }
}
