using Caltavex.Backend.Agent.Controller.AgentMain.Plugins;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;

namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins.IncidentPreProcessors
{
	/// <summary>
	/// This is a preprocessor for the <code>FTP</code> channel.
	/// <code>FolderDataItemsPreProcessor</code> has all the logic required to handle this channel.
	/// </summary>
	internal class FTPChannelPreProcessor : FolderDataItemsPreProcessor
	{
		/// <summary>
		/// Folder handling comes entirely from the base class; this class only limits it to the FTP
		/// channel.
		/// </summary>
		public FTPChannelPreProcessor( IRawBytesRepository repos )
			:
			base( repos )
		{
		}

		protected override bool ShouldProcess_( Channels channel, Context initialContext,
		                                        System.Collections.Generic.IList<DataItemBag> initialItemsList )
		{
			return (channel == Channels.FTP);
		}
	}
}
