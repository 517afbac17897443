/*
 * A version handler fixed at handler version 34935, which it passes to the base and also reports
 * as the backup file version. It exposes the base's item restore and the server database config to
 * the updater.
 */
using Caltavex.Utils.Config;

namespace Caltavex
{
	public class UpdaterVersionHandler : BaseVersionHandler
	{
        const int Handler_Version = 34935;

        public UpdaterVersionHandler() : base(Handler_Version)
        {
        }

        public override bool GetBackupFileVersion(out int version)
		{
            version = Handler_Version;
            return true;
		}

        public void FillRestoredItems()
		{
			this.FillRestoredItems_();
		}

        public IConfiguration GetDBConfig()
        {
            return GetDBConfig_(Configuration.Server);
        }
	}
}
