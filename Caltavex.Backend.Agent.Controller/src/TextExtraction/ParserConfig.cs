/*
 * Holds the settings for one text parser: a name, an assembly and a type to instantiate, optional
 * init key/value pairs, and optional lists of context conditions. ExtractParserConfigList reads
 * every parser element under a configuration element and builds one instance per element through
 * the XML constructor, which fills the fields from attributes and nested elements. The
 * parameterless constructor together with the setters lets code build a configuration directly.
 * ParserFactory matches incoming context against ContextConditions and creates parsers from
 * ParserAssembly and ParserType.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Trace;

using ErrorCode = Caltavex.Utils.Exceptions.Errors;

namespace Caltavex.Backend.Agent.Controller.TextExtraction
{
    public class ParserConfig
    {
		#region Members

        /// <summary>
        /// Each dictionary is one alternative set of param/value conditions; the XML constructor
        /// leaves this null, not empty, when there are none.
        /// </summary>
        private List<Dictionary<string, string>> _contextConditions;
        /// <summary>
        /// Init arguments handed to the parser's Init; null when the XML has no init elements.
        /// </summary>
        private Dictionary<string, string> _parserInitInfo;
        
        private string _parserName;
        private string _parserAssembly;
        private string _parserType;

		#endregion

		#region Constructors

		public ParserConfig(XmlElement xmlEle)
		{
			_XmlToFields(xmlEle);
		}

		/// <summary>
		/// Leaves every field null until the setters assign them.
		/// </summary>
		public ParserConfig()
		{

		}

		#endregion

		#region Properties

        public Dictionary<string, string> ParserInitInfo
        {
            get
            {
                return _parserInitInfo;
            }
            set
            {
                _parserInitInfo = value;
            }
        }
        public List<Dictionary<string, string>> ContextConditions
        {
            get
            {
                return _contextConditions;
            }
            set
            {
                _contextConditions = value;
            }
        }

        public string ParserType
        {
            get
            {
                return _parserType;
            }
            set
            {
                _parserType = value;
            }
        }
        public string ParserAssembly
        {
            get
            {
                return _parserAssembly;
            }
            set
            {
                _parserAssembly = value;
            }
        }
        public string ParserName
        {
            get
            {
                return _parserName;
            }
            set
            {
                _parserName = value;
            }
        }

        #endregion

		#region Public methods

		[Throws(ErrorCode.OperationAborted, "Thrown when the method failed to read the Xml")]
		public static List<ParserConfig> ExtractParserConfigList(System.Xml.XmlElement xmlEle)
		{
			// Returns null, not an empty list, both for a missing section and for a section with
			// no parser children, so callers must check for null.
			if (xmlEle == null)
			{
				return null;    // there is no section in configuration with parsers
			}
			XmlNodeList confList = xmlEle.SelectNodes(Xml.ParserRootTag);
			if (confList.Count == 0)
			{
				return null;
			}
			List<ParserConfig> confObjects = new List<ParserConfig>(confList.Count);
			// Any exception while reading one parser element, such as a duplicate init key, aborts
			// the whole list with an SOperationAbortedException that wraps the cause.
			foreach (XmlElement confEle in confList)
			{
				try
				{
					ParserConfig pc = new ParserConfig(confEle);
					confObjects.Add(pc);
				}
				catch (Exception exc)
				{
					throw SOperationAbortedException.WithFormat(exc, ErrorCode.OperationAborted, "Failed to parse the Xml configuration of the parsers!");
				}
			}
			return confObjects;
		}


		#endregion

		#region Private methods

		private void _XmlToFields(System.Xml.XmlElement confEle)
		{
			_parserName = XmlUtils.GetAttributeValue(confEle, Xml.ParserNameAttr, XmlUtils.NonNullable);
			_parserAssembly = XmlUtils.GetAttributeValue(confEle, Xml.ParserAssemblyAttr, XmlUtils.NonNullable);
			_parserType = XmlUtils.GetAttributeValue(confEle, Xml.ParserTypeAttr, XmlUtils.NonNullable);

			// Init pairs come from initArgs/init children, e.g. <initArgs><init key='k'
			// value='v'/></initArgs> yields {k: v}.
			XmlNodeList initNodesList = confEle.SelectNodes(Xml.InitItemXPath);
			
			if(initNodesList.Count > 0)
			{
				Dictionary<string, string> parserInitInfo = new Dictionary<string, string>(initNodesList.Count);
                string param;
                string param_val;
                
				foreach (XmlElement initEle in initNodesList)
				{
                    param = XmlUtils.GetAttributeValue(initEle, Xml.InitKeyAttr, XmlUtils.NonNullable);
                    param_val = XmlUtils.GetAttributeValue(initEle, Xml.InitValueAttr, XmlUtils.NonNullable);

                    // Dictionary.Add throws on a repeated key, so two init elements with the same
                    // key make the configuration fail.
                    parserInitInfo.Add(param, param_val);
				}
				_parserInitInfo = parserInitInfo;
			}

			XmlNodeList contextNodesList = confEle.SelectNodes(Xml.ContextConditionXPath);
			if (contextNodesList.Count > 0)
			{
				var matchingContexts = new List<Dictionary<string, string>>(contextNodesList.Count);

				foreach (XmlElement matchingContextEle in contextNodesList)
				{
					if (matchingContextEle == null || contextNodesList.Count == 0)
					{
						continue;
					}

					// The param and value of each condition child become one entry, and a repeated
					// param throws here too.
					var matchingContext = new Dictionary<string, string>(matchingContextEle.ChildNodes.Count);
					foreach (XmlElement conditionEle in matchingContextEle.ChildNodes)
					{
						string param;
						string value;

						param = XmlUtils.GetAttributeValue(conditionEle, Xml.ConditionParamAttr, XmlUtils.NonNullable);
						value = XmlUtils.GetAttributeValue(conditionEle, Xml.ConditionValueAttr, XmlUtils.NonNullable);						

						matchingContext.Add(param, value);
					}
					// Condition groups with no children are dropped, and the field is only
					// assigned when at least one group remains.
					if (matchingContext.Count > 0)
					{
						matchingContexts.Add(matchingContext);
					}
				}
				if (matchingContexts.Count > 0)
				{
					_contextConditions = matchingContexts;
				}
			}
		}

		#endregion

		#region XML

		/// <summary>
		/// Tag and attribute names of the expected layout: parser(name, assembly, type) containing
		/// initArgs/init(key, value) and matchingContext/contextCondition/condition(param, value);
		/// ParsersTypesConfigTag names the parent section that ParserFactory reads.
		/// </summary>
		public abstract class Xml
        {
			public const string ParsersTypesConfigTag = "parserTypesConf";
            public const string ParserRootTag = "parser";
            public const string ParserNameAttr = "name";
            public const string ParserAssemblyAttr = "assembly";
            public const string ParserTypeAttr = "type";

            public const string InitArgsRootTag = "initArgs";
            public const string InitArgTag = "init";
            public const string InitItemXPath = InitArgsRootTag + "/" + InitArgTag;

            public const string InitKeyAttr = "key";
            public const string InitValueAttr = "value";

            public const string MacthingContextTag = "matchingContext";
            public const string ContextConditionTag = "contextCondition";
            public const string ContextConditionXPath = MacthingContextTag + "/" + ContextConditionTag;

            public const string ConditionTag = "condition";
            public const string ConditionParamAttr = "param";
            public const string ConditionValueAttr = "value";
        }

		#endregion
    }
}
