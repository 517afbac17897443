using System;
using System.Collections.Generic;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy;

namespace Caltavex.Backend.Agent.Controller.Policy
{  
    /// <summary>
    /// Defining node inner contexts for dataCtx and appCtx
    /// </summary>
    public static class AgentContextParameters
	{
		//DataCtx properties definitions
		public const string ProcessIdInt32 = "ProcessIdInt32";
		/// <summary>
		/// These keys are string names looked up in a context. Renaming one breaks every reader
		/// that uses the old text.
		/// </summary>
		public const string WindowHandleInt32 = "WindowHandleInt32";
		public const string WindowsSessionIdInt32 = "WindowsSessionIdInt32";
		public const string InspectionPriority = "InspectionPriority";
		// data Extractors properties
		public const string FilePropertiesRequired = "FilePropertiesRequired";
		public const string ShowOneDataItemOnly = "ShowOneDataItemOnly";
		public const string TextualDataItem = "TextualDataItem";
		// Internal Properties
		public const string LastInspectionResult = "LastInspectionResult";
		public const string QuarantineLocation = "QuarantineLocation";
		public const string DestinationStorageEncrypted = "DestinationStorageEncrypted";
		public const string CommandLineArguments = "CommandLineArguments";
		// Internal Properties for Spooling
		public const string Spooling = "Spooling";



    }

#region Enums

	public enum RepositoryStatus
	{
		Active,
		Full,
		Err
	}

	/// <summary>
	/// The Compress and Encrypt bits combine, so Compress|Encrypt is 0x3.
	/// </summary>
	[Flags]
	public enum DataFileOptions : ulong
	{
		None = 0ul,
		Compress = 0x0001ul,
		Encrypt = 0x0002ul
	}

	/// <summary>
	/// Each segment is one bit, so a set of segments fits in one int. For example,
	/// Settings|Definitions is 0x3.
	/// </summary>
	[Flags]
	internal enum PolicySegments
	{
		None					= 0x00000000,
		Settings				= 0x00000001,
		Definitions				= 0x00000002,
		TokenizationRules		= 0x00000004,
		ClassificationRules		= 0x00000008,
		DataSecurityRules		= 0x00000010,
		AppSecurityRules		= 0x00000020
	}
#endregion

	/// <summary>
	/// Writing error for the DataBase callback event
	/// </summary>
	/// <param name="sessionID">Event body id</param>
	public delegate void RepositoryWriteErrorDelegate(int sessionID, Exception error);

	/// <summary>
	/// Writing completion for the DataBase callback event
	/// </summary>
	public delegate void RepositoryWriteCompletionDelegate(int sessionId);

	/// <summary>
	/// Fired when a policy update fails
	/// </summary>
	public delegate void PolicyUpdateFailedHandler();

	/// <summary>
	/// Fired when new policies[Core&User] are arrived and written to the def file
	/// </summary>
	public delegate void NewPoliciesArrivedHandler(ICollection<string> updatedBodies);

	/// <summary>
	/// Fired when new policies are applied
	/// </summary>
	public delegate void PolicyAppliedHandler();

	/// <summary>
	/// updatedBodies lists the policy bodies that were changed by the update in sessionContext.
	/// </summary>
	public delegate void PolicyUpdaterCompletedOperationEventHandler(PolicyUpdaterSessionContext sessionContext, ICollection<string> updatedBodies);

	public delegate void PolicyUpdaterFailedOperationEventHandler();
}
