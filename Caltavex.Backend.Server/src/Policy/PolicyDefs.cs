using System;
using System.Xml.Serialization;


using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Trace;

using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Publishing;


namespace Caltavex.Backend.Server.Policy
{
	/// <summary>
	/// Definition attributes integer enumeration
	/// </summary>
	[Flags]
	public enum DefinitionAttributes
	{
        /// <summary>
        /// No attributes
        /// </summary>
        None				= 0,

		/// <summary>
		/// Definition items have unique names
		/// </summary>
		UniqueItemNames		= 1,

		/// <summary>
		/// Definition items have unique values
		/// </summary>
		UniqueItemValues	= 2,

		/// <summary>
		/// Definition ItemPK values are pre-defined constants and are not sequential GUID values
		/// </summary>
		PreDefinedIds       = 4
	}

	/// <summary>
	/// Definition Item Actions integer emumeration
	/// </summary>
	public enum DefItemActions
	{
		/// <summary>
		/// Add an item
		/// </summary>
		ADD,

		/// <summary>
		/// Edit an item
		/// </summary>
		EDIT,

		/// <summary>
		/// Remove an item
		/// </summary>
		REMOVE
	}

	/// <summary>
	/// Represents all the ways definitions items can be nested:
	/// DefItem > PolicyDefinition, DefItem > DefItem, PolicyDefinition > DlpPolicy
	/// </summary>
	public enum DefinitionRelationTypes
	{
		/// <summary>
		/// A DefItem containing another DefItem.
		/// </summary>
		DefItem,

		/// <summary>
		/// A DefItem containing a PolicyDefinition
		/// </summary>
		PolicyDefinition,

		/// <summary>
		/// A PolicyDefinition containing a DlpPolicy
		/// </summary>
		DlpPolicy
	}
}
