/*
 * Before a policy is written out, splits each body part's definitions into those sent in full and
 * those sent inline as modification lists, and stores the policy's plain-text form. Publish walks
 * every policy type. CalculateDefinitions_ resets the shared detectedDefs_ map, ProcessItems_ and
 * ProcessItem_ fill it recursively from the data source, and the map is then split by
 * FullDownloadHint. When registry publishing is enabled, the full definitions are also exported
 * into one Definitions XML document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Config;
using static Caltavex.Utils.TextUtils;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Publishing;

namespace Caltavex.Backend.Server.Policy.Publishing
{
	/// <summary>
	/// Writes a plain text version of the policy in the publish artifacts
	/// </summary>
	public class PlainTextSink : IPublishSink
	{
		#region Fields
		/// <summary>
		/// Keyed by definition ID; shared by the helper methods and rebuilt on every
		/// CalculateDefinitions_ call.
		/// </summary>
		private Dictionary<ulong, PolicyDefinition> detectedDefs_;
		private IPolicyDataSource policyDS_;
		#endregion

		#region Constructor
		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="policyDataSource"></param>
		public PlainTextSink(IPolicyDataSource policyDataSource)
		{
			policyDS_ = policyDataSource;
		}
		#endregion

		#region Public Members
		/// <summary>
		/// Name
		/// </summary>
		public string Name
		{
			get { return this.GetType().Name; }
		}

		/// <summary>
		/// IsMandatory
		/// </summary>
		public bool IsMandatory
		{
			get { return true; }
		}

		/// <summary>
		/// Publish
		/// </summary>
		public void Publish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, System.Globalization.CultureInfo targetColture, IConfiguration persist)
		{
			bool enabled = PublishSinkUtils.RegistryPublishingEnabled(master, config);
			foreach (KeyValuePair<PolicyTypes, PublishedPolicy> pair in policies)
			{
				try
				{
					XmlDocument defsDoc = new XmlDocument();
					PublishedPolicy publishedPolicy = pair.Value;
					// The Definitions root only exists when enabled, so every later use of
					// defsDoc.DocumentElement is guarded by the same flag.
					if (enabled)
					{
						XmlElement defsElem = defsDoc.CreateElement("Definitions");
						defsDoc.AppendChild(defsElem);
					}

					List<PolicyDefinition> requiredDefs = null;
					List<PolicyDefinition> inlineDefs = null;
					foreach (BasePolicyBody bodyPart in publishedPolicy.Policy)
					{
						CalculateDefinitions_(bodyPart.Definitions.Values, out inlineDefs, out requiredDefs, enabled);
						bodyPart.InlineDefinitions.Clear();
						bodyPart.InlineDefinitions.AddRange(inlineDefs);
						foreach (PolicyDefinition def in requiredDefs)
						{
							// Required definitions are keyed by name, replacing any entry with the
							// same name in the body part.
							bodyPart.Definitions[def.Name] = def;
							if (enabled)
							{
								XmlElement defEel = def.ExportDefinition().DocumentElement;
								System.Xml.XmlNode node = defsDoc.ImportNode(defEel, true);
								defsDoc.DocumentElement.AppendChild(node);
							}
						}
					}
					publishedPolicy.PlainText = publishedPolicy.Policy.ToString(false, true);
					if (enabled)
					{
						publishedPolicy.DefinitionsPlainText = defsDoc.DocumentElement.OuterXml;
					}
				}
				catch (Exception ex)
				{
					// A failure for any policy type aborts the whole publish, wrapped as
					// PublishingFailed with the failing type's key.
					throw SOperationAbortedException.WithFormat(ex, Errors.PublishingFailed, "Failed to read {0}", pair.Key);
				}
			}
		}

		/// <summary>
		/// Unpublish
		/// </summary>
		public void Unpublish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, IConfiguration persist)
		{
		}

		/// <summary>
		/// Dispose
		/// </summary>
		public void Dispose()
		{
		}
		#endregion

		#region Private Methods
		private void CalculateDefinitions_(IEnumerable<PolicyDefinition> rootDefs, out List<PolicyDefinition> inlineDefs, out List<PolicyDefinition> requiredDefs, bool fullDefinitions)
		{
			detectedDefs_ = new Dictionary<ulong, PolicyDefinition>();
			inlineDefs = new List<PolicyDefinition>();
			requiredDefs = new List<PolicyDefinition>();

			foreach (PolicyDefinition rootDef in rootDefs)
			{
				ProcessItems_(rootDef, fullDefinitions);
			}

			//Special handling for DEF_DOMAIN_ADMIN_NODE
			if (detectedDefs_.ContainsKey((ulong)ReservedDefinitions.DEF_DOMAIN_ADMIN_NODE))
			{
				// The domain admin node definition is always sent whole with an empty modification
				// list, and it brings the attributes definition along, loaded from the data source
				// when nothing referenced it.
				detectedDefs_[(ulong)ReservedDefinitions.DEF_DOMAIN_ADMIN_NODE].FullDownloadHint = true;
				detectedDefs_[(ulong)ReservedDefinitions.DEF_DOMAIN_ADMIN_NODE].ModificationsDescriptor.Clear();

				//Always full publish def 1073741848 (attributes drop down)
				if (!detectedDefs_.ContainsKey((ulong)ReservedDefinitions.DEF_ATTRIBUTES))
				{
					PolicyDefinition def = policyDS_.GetDefMetadata(null, ReservedDefinitions.DEF_ATTRIBUTES, null, false, true);
					detectedDefs_[(ulong)ReservedDefinitions.DEF_ATTRIBUTES] = def;
				}
				detectedDefs_[(ulong)ReservedDefinitions.DEF_ATTRIBUTES].FullDownloadHint = true;				
			}

			foreach (PolicyDefinition def in detectedDefs_.Values)
			{
				if (def.FullDownloadHint)
					requiredDefs.Add(def);
				else
					inlineDefs.Add(def);
			}
		}

		private void ProcessItems_(PolicyDefinition rootDef, bool fullDefinitions)
		{
			bool cacheHit;
			uint ignoreOS;
			IList<DefItem> items = this.policyDS_.GetAllDefItems(rootDef.Id, 100, 0, null, false, true, true, null, out cacheHit, out ignoreOS);
			// A definition without items is never recorded by this method.
			if (items.Count == 0)
				return;
			
			// The entry stored is the definition object carried by the first item, not rootDef;
			// storing it replaces any earlier entry for that ID with a fresh modification list and
			// a cleared hint.
			PolicyDefinition actualRootDef = items[0].Definition;
			actualRootDef.ModificationsDescriptor = new DefModifications(actualRootDef.Revision);
			actualRootDef.FullDownloadHint = false;
			detectedDefs_[Convert.ToUInt64(actualRootDef.Id)] = actualRootDef;
			foreach (DefItem item in items)
			{
				actualRootDef.ModificationsDescriptor.AddItem(item);
				this.ProcessItem_(item, fullDefinitions);
			}
		}

		private void ProcessItem_(DefItem parent, bool fullDefinitions)
		{
			foreach (IDefItemNode child in parent.Children.Values)
			{
				if (child.ObjType == DefObjType.DEF_POLICY_DEFINITION)
				{
					PolicyDefinition def = child as PolicyDefinition;
					ulong defId = Convert.ToUInt64(def.Id);
					if (fullDefinitions)
					{
						// In full mode the nested definition is expanded first, so the hint set
						// below lands on whatever entry ProcessItems_ stored; set earlier, it
						// would be cleared when ProcessItems_ replaces the entry.
						ProcessItems_(def, true);
						if (!detectedDefs_.ContainsKey(defId))
							detectedDefs_[defId] = def;
					}
					else
					{
						// Without full mode the nested definition is recorded as is, and its items
						// are not expanded.
						detectedDefs_[defId] = def;
					}
					detectedDefs_[defId].FullDownloadHint = true;
				}
				else
				{
					DefItem defItem = child as DefItem;
					ulong key = Convert.ToUInt64(defItem.Definition.Id);
					// The first item seen for a definition registers that definition as inline;
					// later items only append to its modification list, and a hint already set to
					// true stays.
					if (!detectedDefs_.ContainsKey(key))
					{
						defItem.Definition.FullDownloadHint = false;
						detectedDefs_.Add(key, defItem.Definition);
					}
					detectedDefs_[key].ModificationsDescriptor.AddItem(defItem);
					this.ProcessItem_(defItem, fullDefinitions); //recurse
				}
			}
		}
		#endregion
	}
}
