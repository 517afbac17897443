using Caltavex.Backend.Agent.Controller.TextExtraction;
namespace Caltavex
{
    using System;
    using System.Collections.Generic;

    using Caltavex.Common.Policy.Inspector;
    
    using Caltavex.Utils;

    using Caltavex.Utils.Trace;

    /// <summary>
    /// This class is responsible for creating parsers
    /// </summary>
    [Serializable]
    public class RemoteParserFactory : MarshalByRefObject, IParserFactory
    {
        #region Fields

        private const string TRACER_COMMON_TEXT = "RemoteParserFactory - ";

        private Dictionary<string, ParserConfig> parsersConfigTable_;
        private Dictionary<string, IDataParser> parsersTable_;
        private IDataParserHelper helper_;

        private Tracer tracer_;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Creates the factory and initializes the configured parsers
        /// </summary>
        /// <param name="tracer"></param>
        /// <param name="parsersList"></param>
        /// <param name="helper"></param>
        public RemoteParserFactory(Tracer tracer, IEnumerable<ParserConfig> parsersList, IDataParserHelper helper)
        {
            tracer_ = tracer;
            helper_ = helper;

            parsersTable_ = new Dictionary<string, IDataParser>();
            parsersConfigTable_ = new Dictionary<string, ParserConfig>();

            if (parsersList != null)
            {
                foreach (ParserConfig parserConfig in parsersList)
                {
                    // Add throws on a duplicate ParserName, so the configuration must not repeat a
                    // name.
                    parsersConfigTable_.Add(parserConfig.ParserName, parserConfig);
                }
            }

            // Called at the end of the constructor, when the config table is full and the parser
            // table still empty, so each GetParser call below creates a fresh instance.
            InitParsers_();
        }

        #endregion Constructor

        #region IParserFactory Members

        /// <summary>
        /// This method returns the parser object according to parserName
        /// </summary>
        /// <param name="parserName"></param>
        /// <returns></returns>
        public IDataParser GetParser(string parserName)
        {
            try
            {
                IDataParser parser;

                // Parsers not in the table are created from their configuration, and parsers
                // already in the table are cloned so that callers never share the template.
                if (!parsersTable_.ContainsKey(parserName))
                {
                    if (parsersConfigTable_.ContainsKey(parserName))
                    {
                        ParserConfig currParserConfig = parsersConfigTable_[parserName];

                        // Creates the type from the named assembly and unwraps the handle before
                        // use.
                        System.Runtime.Remoting.ObjectHandle handle = Activator.CreateInstance(currParserConfig.ParserAssembly, currParserConfig.ParserType);
                        // Unwrap the object
                        parser = (IDataParser)handle.Unwrap();

                        // Init is called only on newly created instances; clones must carry their
                        // state from the template.
                        parser.Init(currParserConfig.ParserInitInfo, helper_, tracer_);
                    }
                    else
                    {
                        tracer_.Error("{0} failed to find raw parser: {1}", TRACER_COMMON_TEXT, parserName);
                        return null;
                    }
                }
                else
                {
                    parser = parsersTable_[parserName].Clone();
                }

                return parser;
            }
            catch (Exception e)
            {
                // All failures return null, so callers must check the result.
                tracer_.Error(e, "{0} failed to create raw parser: {1}", TRACER_COMMON_TEXT, parserName);
                return null;
            }
        }

        /// <summary>
        /// This method is reaponsible for getting a parser according to the raw data
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IDataParser GetParser(Context dataCtx, RawBytes data) 
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This method is responsible for getting a parser according to the raw data 
        /// The method might filter certain parser type
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IDataParser GetParser(Context dataCtx, RawBytes data, string parserToIgnore)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This method get the parser by context - mime type  <paramref name="dataCtx"/> The data context.
        /// </summary>
        /// <param name="ctx">Item data context</param>
        /// <param name="parserToIgnore">Parser to ignore</param>
        /// <returns>The chosen parser according to the cotext. can be null if not parser was found</returns>
        public IDataParser GetParserByCtx(Context dataCtx, string parserToIgnore)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This method get the parser by signature checking various header <paramref name="data"/> The data.
        /// </summary>
        /// <param name="data">Data to detect the best decorator for</param>
        /// <param name="parserToIgnore">Name of parser to ignore</param>
        /// <param name="ctx">Context of the data if exists, can be null</param>
        /// <returns>The data decorator according to the data instance. can be null if not parser was found</returns>
        public IDataParser GetParserByData(RawBytes data, string parserToIgnore, Context ctx)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Get the best parser by context or signature and starts parsing
        /// </summary>
        /// <param name="dataCtx">Item data context</param>
        /// <param name="idGenerator">Id generator</param>
        /// <param name="data">Item data</param>
        /// <param name="parserToIgnore">Parser name to ignore</param>
        /// <returns>The chosen decorator</returns>
        public IDataParser GetParserAndStartParse(Context dataCtx, Context.IDGenerator idGenerator, RawBytes data, string parserToIgnore)
        {
            throw new NotSupportedException();
        }

        #endregion IParserFactory Members      

        #region Methods

        /// <summary>
        /// initialize all template instances
        /// </summary>
        private void InitParsers_()
        {
            // A parser that fails to build is stored as null, and a later GetParser call for it
            // throws on Clone, which the catch turns into null.
            foreach (string parserName in parsersConfigTable_.Keys)
            {
                if (!parsersTable_.ContainsKey(parserName))
                {
                   IDataParser parser = GetParser(parserName);
                   parsersTable_.Add(parserName, parser);
                }
            }
        }

        #endregion Methods
    }
}
