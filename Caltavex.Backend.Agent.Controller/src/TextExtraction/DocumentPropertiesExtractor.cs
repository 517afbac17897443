/*
 * Reads a file's document properties through DSOFileWrapper and copies them into a policy Context
 * under the context's own names. GetFileMetadata starts a worker thread in a single-threaded
 * apartment, hands it the tracer, file name and context packed in one container object, and waits
 * for it. The worker fetches the property dictionary and passes it to AddMetadataToContext_, which
 * renames each key with GetParameterNameFromKey_. A static lock lets only one extraction run at a
 * time in the process.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Caltavex.Utils.Trace;
using Caltavex.Common.Policy.Inspector;
using Caltavex.DSOWrapper;

namespace Caltavex.Backend.Agent.Controller.TextExtraction
{
	public class DocumentPropertiesExtractor
	{
		#region consts

		/// <summary>
		/// Held for the whole of GetFileMetadata, including the wait, so a second caller blocks
		/// until the first worker ends or is aborted.
		/// </summary>
		private static object _lock = new object();

		private const int PROPERTIES_EXTRACTOR_TIMEOUT = 5000; //ms

		#endregion consts

		#region private fields

		private class PropertiesExtractorContainer
		{
			public PropertiesExtractorContainer(Tracer tracer, string fileName, Context context)
			{
				this.tracer = tracer;
				this.fileName = fileName;
				this.context = context;
			}

			public string fileName;
			public Context context;
			public Tracer tracer;
		}

		#endregion private fields

		#region static methods

		public static void GetFileMetadata(Tracer tracer, string fileName, Context context)
		{
			lock (DocumentPropertiesExtractor._lock)
			{
				PropertiesExtractorContainer container = new PropertiesExtractorContainer(tracer, fileName, context);
				Thread thread = new Thread(DocumentPropertiesExtractor._GetFileMetadataThreadFunc);
				thread.SetApartmentState(ApartmentState.STA);

				thread.Start(container);
				// Join returns false when the worker is still running after 5000 ms; it is then
				// aborted, and the context keeps whatever properties were already added.
				if (!thread.Join(PROPERTIES_EXTRACTOR_TIMEOUT))
				{
					tracer.Error("DocumentPropertiesExtractor thread was aborted after {0}ms", PROPERTIES_EXTRACTOR_TIMEOUT);
					thread.Abort();
				}
			}
		}

		private static void _GetFileMetadataThreadFunc(object o)
		{
			PropertiesExtractorContainer container = o as PropertiesExtractorContainer;
			try
			{
                DocumentPropertiesExtractor.AddMetadataToContext_(container.context, DSOFileWrapper.GetFileMetadata(container.fileName));
			}
			catch(Exception e)
			{
				container.tracer.Error("failed extracting properties for: " + container.fileName + ": " + e);
			}
		}

		private static void AddMetadataToContext_(Context context, IDictionary<string, string> properties)
		{
			foreach (KeyValuePair<string, string> kvp in properties)
			{
				string parameterName = GetParameterNameFromKey_(kvp.Key);
				context.AddInfo(parameterName, kvp.Value, true);
				// Besides the value, each renamed key is also recorded under AllFileProperties, so
				// the context lists which property names were filled.
				context.AddInfo("AllFileProperties", parameterName, false);
			}
		}

		private static string GetParameterNameFromKey_(string key)
		{
			switch (key)
			{
				case "Author":
					return "AuthorUserName";
				case "Company":
					return "FileCompany";
				case "DateCreated":
					return "FileCreationTime";
				case "DateLastSaved":
					return "FileModificationTime";
				case "Subject":
					return "FileSubject";
				case "Template":
					return "FileTemplate";
				case "Title":
					return "FileTitle";
				// Keys without a mapping pass through unchanged under their DSO name.
				default:
					return key;
			}
		}

		#endregion static methods
	}
}
