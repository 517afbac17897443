/*
 * Picks a file shadowing repository for a write and lists all repositories for deletion. Init must
 * be called once with a non-empty list before any other method, or they throw. A write starts at a
 * randomly chosen repository. Each further call with the same context moves to the next repository
 * in list order, wrapping at the end, until every repository has been offered once, and then
 * returns null. One lock guards both the shared Random and the list.
 */
using System;
using System.Collections.Generic;
using Caltavex.Common.Events;
using System.Security.Cryptography;

namespace Caltavex.Backend.Server.Events
{
    public class RandomFileShadowingRepositoryChooser : IFileShadowingRepositoryChooser
    {
        private List<IFileShadowingRepository> repositories_;
        private readonly Random rnd_;
        private readonly object repositoriesLock_;

        public RandomFileShadowingRepositoryChooser()
        {
            rnd_ = new Random((Int32)DateTime.Now.Ticks);
            repositoriesLock_ = new Object();
        }

        public void Init(List<IFileShadowingRepository> repositories)
        {
            if (repositories_ != null)
            {
                throw new InvalidOperationException("Instance already initialized");
            }
            if (repositories == null)
            {
                throw new ArgumentNullException("repositories");
            }
            if (repositories.Count == 0)
            {
                throw new InvalidOperationException("Repositories are not defined");
            }
            lock(repositoriesLock_)
            {
                // The caller's list object itself is stored, not a copy.
                repositories_ = repositories;
            }
        }

        /// <summary>
        /// Pass null on the first attempt and afterwards the object this method stored in context;
        /// any other type makes the cast throw. Example with three repositories: the first call
        /// picks, say, index 2 and stores a count of 1. Later calls give index 0 (count 2), then
        /// index 1 (count 3), then null because the count now equals the number of repositories.
        /// </summary>
        public IFileShadowingRepository GetRepositoryForWrite(ref Object context)
        {
            CheckIfInitialized_();
            IFileShadowingRepository repo = null;
            Int32 repositoryIndex;
            Context ctx;
            if (context == null)
            {
                lock(repositoriesLock_)
                {
                    repositoryIndex = rnd_.Next(repositories_.Count);
                    repo = repositories_[repositoryIndex];
                }
                context = new Context(repositoryIndex, 1);
            }
            else
            {
                ctx = (Context)context;
                lock(repositoriesLock_)
                {
                    if (ctx.UsedRepositoriesCount < repositories_.Count)
                    {
                        if (ctx.RepositoryIndex == repositories_.Count - 1)
                        {
                            ctx.RepositoryIndex = 0;
                        } else
                        {
                            ctx.RepositoryIndex += 1;
                        }
                        repo = repositories_[ctx.RepositoryIndex];
                        ctx.UsedRepositoriesCount += 1;
                    }
                }
            }
            return repo;
        }

        public System.Collections.Generic.ICollection<IFileShadowingRepository> GetRepositoriesForDelete()
        {
            CheckIfInitialized_();
            ICollection<IFileShadowingRepository> result;
            lock(repositoriesLock_)
            {
                // Callers receive a snapshot taken under the lock and cannot alter the stored list
                // through it.
                result = new List<IFileShadowingRepository>(repositories_);                
            }
            return result;
        }


        private void CheckIfInitialized_()
        {
            if (repositories_ == null)
            {
                throw new InvalidOperationException("Instance must be initialized");
            }
        }

        /// <summary>
        /// Per-write state carried in the opaque context: the last index handed out and how many
        /// repositories have been offered so far.
        /// </summary>
        private class Context
        {
            private Int32 repositoryIndex_;
            private Int32 usedRepositoriesCount_;

            public Context(Int32 repositoryIndex, Int32 usedRepositoriesCount)
            {
                repositoryIndex_ = repositoryIndex;
                usedRepositoriesCount_ = usedRepositoriesCount;
            }

            public Int32 RepositoryIndex
            {
                get { return repositoryIndex_; }
                set { repositoryIndex_ = value; }
            }

            public Int32 UsedRepositoriesCount
            {
                get { return usedRepositoriesCount_; }
                set { usedRepositoriesCount_ = value; }
            }
        }
    }
}
