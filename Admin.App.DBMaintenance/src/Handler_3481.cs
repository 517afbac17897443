/*
 * Upgrades the schema for one version by running only concurrency validation and builtin query
 * insertion, and offers no backup file version of its own.
 */
using System;
using Caltavex.Utils.Exceptions;
using Caltavex.Backend.Server.DB;

namespace Caltavex
{
    public class Handler_3481 : BaseVersionHandler
    {
        public Handler_3481()
            : base(DBAdminVersions.V3481)
        {
        }

        /// <summary>
        /// Returns false with -1, so this handler reports no backup file version.
        /// </summary>
        public override bool GetBackupFileVersion(out int version)
        {
            version = -1;
            return false;
        }

        public override bool UpgradeSchema(ServiceTypes runningServices, bool validateConcurrency)
        {
            try
            {
                tracer_.Info("{0} UpgradeSchema.", version_.ToString());

                if (validateConcurrency)
                {
                    CheckConcurrency_(ServiceTypes.Console, runningServices);
                }

                VersionHandlerUtils.AddBuiltinQueries(tracer_, dbInfo_);
            }
            catch (Exception e)
            {
                // The exact-type comparison rethrows only SOperationAbortedException itself; any
                // subclass of it is wrapped like other exceptions.
                if(e.GetType().Equals(typeof(SOperationAbortedException)))
                {
                    throw;
                }

                throw new SOperationAbortedException(e, Errors.ERROR_UPGRADING_SCHEMA);
            }

            return true;
        }

        private const int Handler_Version = DBAdminVersions.V3481;
    }
}
