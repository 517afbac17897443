using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Xml.XPath;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Trace;

using ErrorCode = Caltavex.Utils.Exceptions.Errors;

namespace Caltavex.Backend.Agent.Controller.TextExtraction
{
	public class ParserFactory : IParserFactory, IDisposable
	{
        private Dictionary<string, ParserConfig> _parsersConfigTable;
		private Dictionary<string, IDataParser> _parsersTable;
		private Tracer _tracer;
		private ILocalDataParserHelper _helper;

		public ParserFactory(List<ParserConfig> parsersList, System.Xml.XmlElement configEle, ILocalDataParserHelper helper, Tracer tracer)
		{
			// Parser list and config element are merged; only the case where every source present
			// is empty is rejected, while no sources at all yields an empty factory.
			_tracer = tracer.Clone(this.GetType());

			List<ParserConfig> parserList = null;
			List<ParserConfig> parserConfigList = null;

			if (configEle != null)
			{
				parserConfigList = ParserConfig.ExtractParserConfigList(configEle[ParserConfig.Xml.ParsersTypesConfigTag]);
			}

			if ((parsersList != null))
			{
				// The caller's list is extended in place with the config entries, so the caller
				// sees them too.
				parserList = parsersList;
				if (parserConfigList != null)
				{
					// we have parsers from parsersList and from the configEle
					if ((parserConfigList.Count == 0) && (parsersList.Count == 0))
					{
						// Both are empty, we'll throw an exception
						throw new ArgumentException("Parsers list are empty!", "parsersList");
					}
					// Concat parsersConfigList and the parsersList into the final parserConfigList
					parserList.AddRange(parserConfigList);
				}
				else if (parsersList.Count == 0)
				{
					// parsersConfigList is null (not in configEle) and parsersList is empty
					// we'll throw an exception 
					throw new ArgumentException("Parsers list are empty!", "parsersList");
				}
			}
			else
			{
				// parsersList is null
				if (parserConfigList != null)
				{
					// there is no parserList but there is a config from file
					if (parserConfigList.Count == 0)
					{
						// Both are empty, we'll throw an exception
						throw new ArgumentException("Parsers list are empty!", "parsersList");
					}
					parserList = parserConfigList;
				}
				else
				{
					// No config and no parsers from code
					parserList = new List<ParserConfig>();
				}
			}

			_parsersTable = new Dictionary<string, IDataParser>(parserList.Count);
			_parsersConfigTable = new Dictionary<string, ParserConfig>(parserList.Count);
			_helper = helper;
			
			foreach (ParserConfig pc in parserList)
			{
				// Duplicate names across code and config throw here, before any parser is created.
				_parsersConfigTable.Add(((pc).ParserName), pc);
			}

			// Prototypes are created once per name and kept for matching and cloning; a failed
			// creation stores null, which later breaks ignore and probe lookups for that name.
			foreach (ParserConfig pc in parserList)
			{
				if (!_parsersTable.ContainsKey(pc.ParserName))
				{
					IDataParser parserToReturn = _CreateParser(pc);
					_parsersTable.Add(pc.ParserName, parserToReturn);
				}
			}
		}		

		public IDataParser GetParser(Context dataCtx, RawBytes data)
		{
			return GetParser(dataCtx, data, null);
		}

		public IDataParser GetParser(Context dataCtx, RawBytes data, string parserToIgnore)
		{
			ParserConfig parserConf = null;
			// First try to match the parser by the parser's context conditions
			if (dataCtx != null)
			{
				// Context matching wins over data probing; the first config in dictionary order
				// whose conditions match is taken.
				parserConf = _FindParserByContext(dataCtx, parserToIgnore);
			}

			// If not successful, try to match the parser by calling the "CanParse" function of each parser in the parsers collection
			if (parserConf == null)
			{
				parserConf = _FindParserByData(data, parserToIgnore, dataCtx);
			}

			// Couldn't find any parser for the data
			if (parserConf == null)
			{
				return null;
			}

			return _CreateParser(parserConf);
		}

		public IDataParser GetParserByCtx(Context dataCtx, string parserToIgnore)
		{
			ParserConfig parserConf = null;
			// First try to match the parser by the parser's context conditions
			if (dataCtx != null)
			{
				parserConf = _FindParserByContext(dataCtx, parserToIgnore);
			}

			// Couldn't find any parser for the data
			if (parserConf == null)
			{
				return null;
			}

			return _CreateParser(parserConf);
		}

		public IDataParser GetParserByData(RawBytes data, string parserToIgnore, Context ctx)
		{
			// First try to match the parser by calling the "CanParse" function of each parser in the parsers collection
			ParserConfig parserConf = _FindParserByData(data, parserToIgnore, ctx);

			// Couldn't find any parser for the data
			if (parserConf == null)
			{
				return null;
			}

			return _CreateParser(parserConf);
		}

		public IDataParser GetParserAndStartParse(Context dataCtx, RawBytes data, string parserToIgnore)
		{
			ParserConfig parserConf = null;
			IDataParser parser = null;
			// First try to match the parser by the parser's context conditions
			if (dataCtx != null)
			{
				parserConf = _FindParserByContext(dataCtx, parserToIgnore);
				parser = (parserConf != null) ? _CreateParser(parserConf) : null;
				// A context match is accepted only if it actually starts parsing successfully;
				// otherwise all parsers are probed by data, possibly picking the same one again.
				if (parser == null || parser.StartParse(data, dataCtx) != ExtractionResult.Succeeded)
				{// Need to check other parsers
					parserConf = _FindParserByData(data, parserToIgnore, dataCtx);
				}
				else
				{
					// The returned parser has already started on the data, unlike the other paths,
					// which return unstarted parsers.
					return parser;
				}
			}
			// If not successful, try to match the parser by calling the "CanParse" function of each parser in the parsers collection
			if (parserConf == null)
			{
				parserConf = _FindParserByData(data, parserToIgnore, dataCtx);
			}

			// Couldn't find any parser for the data
			if (parserConf == null)
			{
				return null;
			}

			return _CreateParser(parserConf);
		}

		public IDataParser GetParser(string parserName)
		{
			if (_parsersConfigTable.ContainsKey(parserName))
			{
				return _CreateParser(_parsersConfigTable[parserName]);
			}
			else
			{
				_tracer.Error("No registered parser named {0}", parserName);
				return null;
			}
		}

		#region Private methods

		private ParserConfig _FindParserByContext(Context contextToMatch, string parserToIgnore)
		{
			foreach (KeyValuePair<string, ParserConfig> kvp in _parsersConfigTable)
			{
				if (parserToIgnore != null)
				{
					// Relies on every config name having a prototype; the comparison uses the
					// prototype's Name, not the config key.
					IDataParser parser = _parsersTable[kvp.Key];
					if (parser != null && parser.Name.Equals(parserToIgnore))
					{
						continue;
					}
				}

				if ((kvp.Value.ContextConditions != null))
				{
					if (_MatchParserContext(kvp.Value, contextToMatch))
					{
						return kvp.Value;
					}
				}
			}
			return null;	
		}

		private ParserConfig _FindParserByData(RawBytes data, string parserToIgnore, Context ctx)
		{
			foreach (IDataParser parser in _parsersTable.Values)
			{
				if (parser != null && (parserToIgnore == null || parser.Name != parserToIgnore))
				{
                    bool canParse = false;
					try
					{
                        // A throwing CanParse counts as "cannot parse" so one faulty parser does
                        // not stop the search.
                        canParse = parser.CanParse(data, ctx);
					}
                    catch (Exception exc)
                    {
                        _tracer.Error(exc, "Failed on CanParse");
                    }
                    finally
                    {
                        try
                        {
                            // Probing may leave state in the shared prototype, so it is reset even
                            // after failure.
                            parser.ResetState();
                        }
                        catch (Exception exc)
                        {
                            _tracer.Error(exc, "Failed to reset state");
                        }
                    }
                    if (canParse)
                    {
                        // Assumes parser.Name equals its config key; otherwise this lookup throws.
                        return _parsersConfigTable[parser.Name];
                    }
				}
			}
			return null;
		}

		private bool _MatchParserContext(ParserConfig parserConf, Context contextToMatch)
		{
			// Conditions are OR'ed across groups and AND'ed within a group. Every context value
			// must be a substring of the configured value, e.g. value "doc,docx" matches context
			// values "doc" and "docx" but not "pdf".
			foreach (var matchContext in parserConf.ContextConditions)
			{
				bool isMatchContext = true;
				foreach (string param in matchContext.Keys)
				{
					if (!contextToMatch.Contains(param))
					{
						isMatchContext = false;
						break;
					}
					string value = matchContext[param];
					string[] vals = contextToMatch[param];
					bool breakAll = false;
					foreach (string str in vals)
					{
						if (!value.Contains(str))
						{
							breakAll = true;
							isMatchContext = false;
							break;
						}
					}
					if (breakAll)
					{
						break;
					}
				}

				if (isMatchContext)
				{
					return true;
				}
			}
			return false;
		}

		private IDataParser _CreateParser(ParserConfig parserConf)
		{
			try
			{
				IDataParser parserToReturn = null;
				if (!_parsersTable.ContainsKey(parserConf.ParserName))
				{
					// RemoteParser is only built this way if its name has no prototype yet, that
					// is, during construction.
					if (parserConf.ParserType == typeof (RemoteParser).FullName)
					{
						// Special case - RemoteParser. We create this object only on demand since
						// we don't want to start a SimonConnection to the service when agent starts
						parserToReturn = new RemoteParser(parserConf.ParserName);
					}
					else
					{
						System.Runtime.Remoting.ObjectHandle parserAssembly = System.Activator.CreateInstance(parserConf.ParserAssembly, parserConf.ParserType);
						parserToReturn = (IDataParser)parserAssembly.Unwrap();
					}
					parserToReturn.Init(parserConf.ParserInitInfo, _helper, _tracer);
				}
				else
				{
					// Callers always get a clone, so the stored prototypes are never handed out
					// for parsing.
					parserToReturn = _parsersTable[parserConf.ParserName].Clone();
				}

				return parserToReturn;
			}
			catch (Exception e)
			{
				_tracer.Error(e, "Faliled to create parser: {0}", parserConf.ParserName);
				return null;
			}
		}

        public void Dispose()
        {
            foreach(IDataParser parser in _parsersTable.Values)
            {
                // Only the prototypes are disposed; clones handed to callers belong to them.
                if (parser != null)
                {
                    parser.Dispose();
                }
            }
        }
        #endregion

		#region Xml

        private abstract class Xml
		{
			public const string ParserConfTag = "parserConf";
			public const string ConfRootTag = "textExtractorConf";
			public const string ParserConfNameAttr = "name";
		}

		#endregion
	}
}
