namespace Caltavex
{
	using Utils;
	using Utils.DB;
	using Utils.Trace;

	public abstract partial class ServerConfigurationUtils
	{
		/// <summary>
		/// The encrypting DB Server Configuration, with no broadcaster to notify of its updates.
		/// </summary>
		/// <param name="tracer">Common tracing service.</param>
		/// <param name="dbManager">The DB manager to use for the Configuration get/put operations.</param>
		/// <returns>The encrypting configuration.</returns>
		public static SecuredObject GetDBServerConfiguration(Tracer tracer, DBManager dbManager)
		{
			return GetDBServerConfiguration(tracer, dbManager, null);
		}
	}
}
