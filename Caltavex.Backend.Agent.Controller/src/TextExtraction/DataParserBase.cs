/*
 * Defines the parser pipeline contracts: a parser is initialised with a helper, started on data
 * with StartParse and advanced with MoveNext; a factory picks parsers by context, data or name,
 * optionally skipping one; and helpers let a parser ask for another parser or for more user and
 * password info through delegates.
 */
using System;
using System.Collections.Generic;
using Caltavex.Utils.Trace;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;

namespace Caltavex.Backend.Agent.Controller.TextExtraction
{	
	public interface IDataParserHelper
	{	
		void GetMoreDataInfo(Context ctx, IDictionary<DataInfo, string> dataInfo);
		IDataParser GetNewParser(RawBytes data, Context ctx, string callingParserName);
		void UpdateParserPriority(Context ctx);
	}

	public interface ILocalDataParserHelper : IDataParserHelper
	{
		NewParserRequiredDelegate NewParserRequiredCallback {set;}
		GetMoreDataInfoDelegate GetMoreDataInfoCallback {set;}		
	}

	public interface IDataParser : IDisposable
	{
		void Init(IDictionary<string, string> initArgs, IDataParserHelper helper, Tracer tracer);
		void ResetState();		
		ExtractionResult StartParse(RawBytes data, Context initialContext);
		/// <summary>
		/// data is passed by ref so MoveNext can replace the caller's buffer, and avilableText is
		/// out, so it is assigned on every return.
		/// </summary>
		ExtractionResult MoveNext(ref RawBytes data, out string avilableText, bool extractAll);
		Context GetContext();
		RawBytes GetText();
		bool CanParse(RawBytes data, Context ctx);

		IRawBytesRepository RawBytesRepository {get;set;}
		string TempFilesFolder {get;set;}		
		IDataParser Clone();
		string Name {get;}
	}

    public interface IParserFactory
    {
        IDataParser GetParser(Context dataCtx, RawBytes data);
        IDataParser GetParser(Context dataCtx, RawBytes data, string parserToIgnore);
        IDataParser GetParser(string parserName);
        IDataParser GetParserByCtx(Context dataCtx, string parserToIgnore);
        IDataParser GetParserByData(RawBytes data, string parserToIgnore, Context ctx);            
        IDataParser GetParserAndStartParse(Context dataCtx, RawBytes data, string parserToIgnore);
    }

    public interface IRemoteParsersManager
    {
        IParserFactory RemoteFactory { set; }
        IDataParserHelper Helper { get; }
    }

	/// <summary>
	/// Succeeded is 0, and so is the default value of an unassigned ExtractionResult.
	/// </summary>
	public enum ExtractionResult
	{
		Succeeded = 0,
		ReachedEnd = 1,
		UnknownFormat = 2,
		ReachedEndWithErrors = 3,
		FailedToExtractBinary = 4,
		FailedToExtractText = 5,
		Failed = 6		
	}

	public enum DataInfo
	{
		User,
		Password,
		UserIdFile
	}

	/// <summary>
	/// Matches the signature of GetNewParser, so a helper can supply that method through this
	/// delegate.
	/// </summary>
	public delegate IDataParser NewParserRequiredDelegate(RawBytes data, Context ctx, string callingParserName);
	public delegate void GetMoreDataInfoDelegate(Context ctx, IDictionary<DataInfo, string> dataInfo);
}
