/*
 * Serves parsers by name only, as a MarshalByRefObject for use across a remoting boundary. The
 * constructor indexes the configurations by name and then builds one prototype parser per
 * configuration. Later name lookups return clones of those prototypes, and every context- or
 * data-based lookup throws NotSupportedException.
 */
using System;
using System.Collections.Generic;

using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.TextExtraction
{
	[Serializable]
	public class RemoteParserFactory : MarshalByRefObject, IParserFactory
	{
		private const string TRACER_COMMON_TEXT = "RemoteParserFactory - ";

		private Dictionary<string, ParserConfig> _parsersConfigTable;
		private Dictionary<string, IDataParser> _parsersTable;
		private IDataParserHelper _helper;

		private Tracer _tracer;

		public RemoteParserFactory(Tracer tracer, List<ParserConfig> parsersList, IDataParserHelper helper)
		{
			_tracer = tracer;
			_helper = helper;

			_parsersTable = new Dictionary<string, IDataParser>();
			_parsersConfigTable = new Dictionary<string, ParserConfig>();

			if (parsersList != null)
			{
				foreach (ParserConfig pc in parsersList)
				{
					// Dictionary.Add throws on a duplicate parser name, so names must be unique.
					_parsersConfigTable.Add(((pc).ParserName), pc);
				}
			}

			// Has to follow the table fill above, since prototypes are created only for registered
			// names.
			_InitParsers();
		}

		public IDataParser GetParser(string parserName)
		{
			try
			{
				IDataParser parserToReturn = null;
				// During _InitParsers the name is not yet in _parsersTable, so this branch
				// instantiates the type from its assembly and initializes it; after that, the
				// stored prototype is cloned instead.
				if (!_parsersTable.ContainsKey(parserName))
				{
					if (_parsersConfigTable.ContainsKey(parserName))
					{
						ParserConfig parserToCreate = _parsersConfigTable[parserName];
						System.Runtime.Remoting.ObjectHandle parserAssembly = System.Activator.CreateInstance(parserToCreate.ParserAssembly, parserToCreate.ParserType);
						parserToReturn = (IDataParser)parserAssembly.Unwrap();
						parserToReturn.Init(parserToCreate.ParserInitInfo, _helper, _tracer);
					}
					else
					{
						_tracer.Error("{0} failed to find raw parser: {1}", TRACER_COMMON_TEXT, parserName);
						return null;
					}
				}
				else
				{
					parserToReturn = _parsersTable[parserName].Clone();
				}

				return parserToReturn;
			}
			catch(Exception e)
			{
				// Any failure in creation or in Clone is logged and turned into a null result, so
				// callers get null rather than an exception.
				_tracer.Error(e, "{0} failed to create raw parser: {1}", TRACER_COMMON_TEXT, parserName);
				return null;
			}
		}

		public IDataParser GetParser(Context dataCtx, RawBytes data)
		{
			throw new NotSupportedException();
		}

		public IDataParser GetParser(Context dataCtx, RawBytes data, string parserToIgnore)
		{
			throw new NotSupportedException();
		}

		public IDataParser GetParserByCtx(Context dataCtx, string parserToIgnore)
		{
			throw new NotSupportedException();
		}

		public IDataParser GetParserByData(RawBytes data, string parserToIgnore, Context ctx)
		{
			throw new NotSupportedException();
		}

		public IDataParser GetParserAndStartParse(Context dataCtx, RawBytes data, string parserToIgnore)
		{
			throw new NotSupportedException();
		}

		private void _InitParsers()
		{
			IDataParser parserToReturn = null;
			foreach (string parserName in _parsersConfigTable.Keys)
			{
				if (!_parsersTable.ContainsKey(parserName))
				{
					parserToReturn = GetParser(parserName);
					// A failed creation stores null as the prototype, so later lookups of that
					// name land in the catch and return null.
					_parsersTable.Add(parserName, parserToReturn);
				}
			}
		}
	}
}
