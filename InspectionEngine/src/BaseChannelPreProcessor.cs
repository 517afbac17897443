using System;
using System.Collections.Generic;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Inspector.Managers;
using Caltavex.Common.DataInspector;
using Caltavex.Common.Policy;
using Caltavex.Utils;
using Caltavex.Utils.Trace;
using Caltavex.Common.Policy.Inspector.Context;
using Caltavex.Common.Policy.Inspector.Context.Channel;
using System.IO;
using Caltavex.Utils.Resources;

namespace Caltavex
{
    /// <summary>
    /// MetaDataHints class defines the <see cref="BaseChannelPreProcessor"/> for
    /// the <see cref="Channels.MetaData">MetaData Channel</see>
    /// </summary>
    public static class MetaDataHints
    {
        public const string Author    = "Author";
        public const string Size      = "Size";

        public const string Company   = "Company";
        public const string Title     = "Title";
        public const string Template  = "Template";
        public const string Subject   = "Subject";

        /// <summary>
        /// <para>
        /// When adding new property to the meta-data channel be sure to register
        /// the new hint string to context parameter value at this method!
        /// </para>
        /// <para>
        /// This method is probably never changed after the first version release,
        /// so don't be too afraid about code fragility here...
        /// </para>
        /// </summary>
        /// <param name="hint">Hint string to convert</param>
        /// <returns>the context parameter string matching the hint that was given</returns>
        public static string ToContextParam(string hint)
        {
            // Unknown hints pass through unchanged, so each new metadata hint needs a case here
            // unless its context parameter has the same name.
            switch (hint)
            {
                case Author:
                    return "AuthorUserName";
                case Size:
                    return "DataSize";

                case Company:
                    return "FileCompany";                    
                case Title:
                    return "FileTitle";
                case Template:
                    return "FileTemplate";
                case Subject:
                    return "FileSubject";
                default:
                    //return hint and hope that the meta-data property
                    // is tokenized by it's own name...
                    return hint;
            }
        }
    }

    /// <summary>
    /// DefaultlChannelPreProcessor - Pre-processor that is passes the initial context and item's are-stuff
    /// without going to the extractor.
    /// It is required for the "arrow" channels like even handler where there is nothing to extracts
    /// (only Context), or the meta data channels where the hints can be passed on as Context parameters and
    /// the "empty" item for the sake of passing stuff along.
    /// </summary>
    public class DefaultlChannelPreProcessor : BaseChannelPreProcessor
    {
        #region 'structors

        public DefaultlChannelPreProcessor()
            : base(SchedulerPriority.Normal) { }

        #endregion

        #region Inherited Members
        protected override bool ShouldProcess_(Channels channel,
                                Context.Context initialContext,
                                IList<DataItemBag> initialItemsList)
        {
            switch (channel)
            {
                case Channels.ApplicationHandler:
                case Channels.FileHandlerData:
                case Channels.MetaData:
                    return true;
                default:
                    return false;
            }
        }

        protected override ItemData InternalProcess_(Context.Context initialContext,
                                                    Context.IDGenerator idGenerator,
                                                    IRawBytesRepository rawBytesRepos,
                                                    IList<DataItemBag> initialItemsList)
        {
            // The item carries no data, only the initial context with its id and parent id, so
            // these channels skip extraction.
            return new ItemData(initialContext.Id, initialContext.ParentId, 
                                                    null, initialContext);
        }

        #endregion
    }

    public abstract class IncidentDataWriter
    {
        #region Consts

        private const string IncidentDataFolderName = "incident_data";
        private const char ColumnChar = ':';
        private const char UnderscoreChar = '_';
        private const string UnderscoreStr = "_";
        private const string DTFormat = "o";
        private const string IncidentXmlName = "incident.xml";

        #endregion

        private Tracer tracer_;

        protected abstract string ConvertIncidentDataToString_(object incident);
        protected abstract System.Collections.Generic.Dictionary<int, string> RetrieveIncidentFileNames_(object incident);

        public void Process(object incident)
        {
            #region Save incidet as XML in CaltavexData folder

            try
            {
                // The folder name is built from the current time, so each call writes to a new
                // folder under the common incident folder.
                string stringCurrIncFolder = Path.Combine(CommonIncFolderName_, CurrentIncidentFolderName_);

                bool bRes = CreateIncidentFolder_(stringCurrIncFolder);
                if (!bRes)
                {
                    return;
                }

                // Any failed step stops the save: with no folder no XML is written, and with no
                // XML no files are copied.
                bRes = WriteIncidentXml_(
                                        Path.Combine(stringCurrIncFolder, IncidentXmlName),
                                        incident);
                if (!bRes)
                {
                    return;
                }

                System.Collections.Generic.Dictionary<int, string> dictFileNames = RetrieveIncidentFileNames_(incident);
                if (null == dictFileNames)
                {
                    return;
                }

                SaveAdditionalFiles_(stringCurrIncFolder, dictFileNames);

            }
            catch (Exception e)
            {
                tracer_.Warning(e, "Could not save incident, continuing...");
            }
            #endregion
        }


        protected IncidentDataWriter(Tracer tracer)
        {
            tracer_ = tracer;
        }

        protected void SaveAdditionalFiles_(string stringCurrIncFolder, System.Collections.Generic.Dictionary<int, string> dictFileNames)
        {
            //copy all original files
            foreach (System.Collections.Generic.KeyValuePair<int, string> kvp in dictFileNames)
            {
                string fileName = kvp.Key.ToString();
                fileName += UnderscoreStr;
                // Copies are named by key, not by original name, e.g. key 3 and "c:\x\doc.pdf"
                // give "3_.pdf". Only the extension is kept.
                fileName += Path.GetExtension(kvp.Value);
                bool bRes = Caltavex.Utils.FileUtils.CopyFile(
                                                kvp.Value,
                                                Path.Combine(stringCurrIncFolder, fileName));
                if (!bRes)
                {
                    // The first failed copy ends the loop, and later files are not saved.
                    return;
                }
            }

        }

        protected bool CreateIncidentFolder_(string folderPath)
        {
            //first create folder    
            if (!Directory.Exists(folderPath))
            {
                try
                {
                    Directory.CreateDirectory(folderPath);
                }
                catch (Exception e)
                {
                    tracer_.Error(e, "Failed to create incident data directory: {0}", folderPath);
                    return false;
                }
            }
            return true;
        }

        protected bool WriteIncidentXml_(string fPath, object incident)
        {
            // The writer is made outside the try, so an error opening the file goes to Process's
            // catch as a warning.
            using (StreamWriter sw = new StreamWriter(fPath))
            {
                try
                {
                    sw.Write(ConvertIncidentDataToString_(incident));
                    return true;
                }
                catch (Exception e)
                {
                    tracer_.Error(e, "Given message is an invalid XML!");
                    return false;
                }
            }
        }

        protected string CommonIncFolderName_
        {
            get
            {
               return  Path.Combine(BrandingUtils.GetApplicationDataFolder(),IncidentDataFolderName);
            }
        }

        protected string CurrentIncidentFolderName_
        {
            get
            {
                // DateTime.Now is read twice; near midnight the date may belong to the next day
                // and ts can be negative.
                DateTime nowDT = DateTime.Now;
                DateTime nowDate = DateTime.Now.Date;
                TimeSpan ts = nowDT - nowDate;
                string nowStr = nowDT.ToString(DTFormat);
                // Colons in the round-trip "o" format are not allowed in Windows paths, so they
                // become underscores.
                string fullname = nowStr.Replace(ColumnChar, UnderscoreChar);
                // The ticks since midnight are added to the timestamp, e.g. 10:00 adds
                // 360000000000.
                string stringCurrIncFolder = fullname + UnderscoreChar + ts.Ticks.ToString();

                tracer_.Debug(stringCurrIncFolder);
                return stringCurrIncFolder;
            }
        }
    }


    public class TokenDictionaryFetcher
    {
        // Internal max size of a chunk when fetching a dictionary from the policy
        // store (guess)
        private const ulong MAX_CHUNK_SIZE = 100000;

        private static readonly object lock_ = new object();
        private static Dictionary<long, TokenDictionary> dictionaries_;
        private static IReadOnlyPolicyRepository repository_;
        private static Tracer tracer_;

        public static void Initialize(IReadOnlyPolicyRepository repository, Tracer tracer)
        {
            lock (lock_)
            {
                tracer.Info("initializing/invalidating TokenDictionaryFetcher");
                // A new map drops every cached dictionary; callers must add them again through
                // AddFromTokenPredicate.
                dictionaries_ = new Dictionary<long, TokenDictionary>();
                repository_ = repository;
                tracer_ = tracer;
            }
        }

        public static void AddFromTokenPredicate(TokenPredicate pred)
        {
            lock (lock_)
            {
                for (int ii = 0; ii < pred.TokenRule.DictionaryCount; ++ii)
                {
                    long dictId = Convert.ToInt64(pred.TokenRule.GetDictionary(ii).Id);
                    // The first predicate to add a dictionary id fixes its predicate id and case
                    // sensitivity; later predicates with the same id change nothing.
                    if (!dictionaries_.ContainsKey(dictId))
                    {
                        dictionaries_.Add(dictId, new TokenDictionary(
                        dictId, Convert.ToInt64(pred.Id), IsCaseSensitive_(pred.TokenRule)));
                    }
                }                
            }
        }

        public static TokenDictionary GetDictionary(object dictionaryId, object tokenRuleId)
        {
            // Initialize must run first; until then tracer_ and dictionaries_ are null.
            tracer_.Info("Getting dictionary {0} for inspection", dictionaryId);
            long lDefId = Convert.ToInt64(dictionaryId);
            long lTokenRuleId = Convert.ToInt64(tokenRuleId);

            TokenDictionary dic;

            // synchronized access
            lock (lock_)
            {
                dic = InternalGetDictionary_(lDefId);
                // An empty dictionary counts as not fetched, so a dictionary with no items in the
                // store is fetched again on each call.
                if (dic.Count > 0)
                {
                    // already fetched
                    return dic;
                }
            }

            tracer_.Info("Dictionary {0} is not populated - fetching.", dictionaryId);

            // There are 2 reasons why this code is not within the lock above:
            // a) The dictionary can be replaced with another instance while fetching
            // b) The dictionary can contain a lot of items, we don't want to hang
            //    other threads while fetching it
            var tmpDic = new List<DefItem>();

            bool hasMore = true;
            uint chunkStart = 0;
            while (hasMore == true)
            {
                // chunkStart is a chunk index, not an item offset: it goes up by one per call, and
                // the loop runs until the store reports no more.
                tmpDic.AddRange(repository_.GetAllDictionaryItems(lDefId, chunkStart++, MAX_CHUNK_SIZE, out hasMore));
            }

            // synchronized access
            lock (lock_)
            {
                // Initialize may have swapped the map while fetching, so the dictionary is looked
                // up again and throws if it was not added back.
                dic = InternalGetDictionary_(lDefId);
                if (dic.Count > 0)
                {
                    // already fetched by another thread
                    return dic;
                }

                // fill the empty dictionary
                foreach (DefItem defItem in tmpDic)
                {
                    dic.Add(new TokenPatternData(defItem.Value, Convert.ToInt64(defItem.Id), defItem.PublicInfo,
                        lTokenRuleId, dic.TokenPredicateId));
                }

                return dic;
            }
        }

        private static TokenDictionary InternalGetDictionary_(long lDefId)
        {
            if (!dictionaries_.ContainsKey(lDefId))
            {
                throw new ArgumentException("dictionaryId does not map to a dictionary. GetDictionary is supposed to be called after the dictionary was added");
            }
            TokenDictionary dic = dictionaries_[lDefId];
            return dic;
        }

        private static Boolean IsCaseSensitive_(TokenizationRule tokenizationRule)
        {
            // The match is a plain substring test on the search provider args, spelled as the
            // store stores it.
            return tokenizationRule.SearchProviderArgs.Contains(
                "CaseSensetive" + "=" + "Y");
        }
    }
}
