/*
 * Prepares print-job incidents from the local and network printer channels before inspection.
 * InternalProcess_ rewrites the context's Port entry to combine the port with the printer name,
 * and copies the context DataLocation onto the first item bag. It then replaces each item's
 * non-null bytes with a copy that starts with the UTF-16 little-endian byte order mark. When the
 * context holds an IncidentSource, the first group of that value becomes an extra item bag and the
 * incident's DataLocation, and ShowOneDataItemOnly is set. The returned ItemData wraps the same,
 * now modified, context.
 */
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.DataInspector;
using Caltavex.Utils;
using Caltavex.Utils.Collections;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins.IncidentPreProcessors
{
    class LocalPrinterChannelPreProcessor : BaseChannelPreProcessor
    {
        /// <summary>
        /// Repository given to every RawBytes this class creates, both the rewritten print data and
        /// the file-list item.
        /// </summary>
        private IRawBytesRepository _repos;

        public LocalPrinterChannelPreProcessor(IRawBytesRepository repos) : base(SchedulerPriority.Low)
        {
            _repos = repos;
        }

        #region BaseInspectorPreProcessor Impl

        /// <summary>
        /// Returns true for both printer channels and false for every other channel.
        /// </summary>
        protected override bool ShouldProcess_(Channels channel, Context initialContext, System.Collections.Generic.IList<DataItemBag> initialItemsList)
        {
            return channel == Channels.LocalPrinterChannel || channel == Channels.NetworkPrinterChannel;
        }

        protected override ItemData InternalProcess_(Context initialContext, System.Collections.Generic.IList<DataItemBag> initialItemsList)
        {
            StringBuilder portInfo = new StringBuilder();
            // Worked example: Port "ABC7" with PrinterName "Office" gives "7#Office", and with
            // neither entry present the result is just "#". Substring(3) drops the first three
            // characters, so a non-empty Port value needs at least three.
            if (initialContext.Contains("Port") && initialContext["Port"][0] != string.Empty)
            {
                portInfo.Append(initialContext["Port"][0].Substring(3));
            }
            portInfo.Append('#');
            if (initialContext.Contains("PrinterName") && initialContext["PrinterName"][0] != string.Empty)
            {
                portInfo.Append(initialContext["PrinterName"][0]);
            }
            initialContext.AddInfo("Port", portInfo.ToString(), true);
            if (initialItemsList.Count > 0)
            {
                // An absent DataLocation becomes an empty string, so the first bag always receives
                // the key.
                string dataLocation = initialContext.Contains("DataLocation") ?
                    initialContext["DataLocation"][0] : string.Empty;

                // the prefiltered incident update function expects a DataLocation for every data item in the bag
                initialItemsList[0].Context.AddInfo("DataLocation", dataLocation, true);
            }

            // Items without bytes are skipped; every other item's RawBytes is replaced by the
            // helper's result, not changed in place.
            foreach (DataItemBag itemBag in initialItemsList)
            {
                if (itemBag.Bytes != null)
                {
                	itemBag.Bytes = _CreateBytesWithUnicodePremable(itemBag.Bytes);
                }
            }

            if (initialContext.Contains("IncidentSource"))
            {
                string[] sources = initialContext["IncidentSource"];
                // Only the first IncidentSource value is used, and RemoveEmptyEntries drops empty
                // groups, so an empty or separator-only value adds no file-list item.
                string[] fileListSources = sources[0].Split(new string[]
                    { GROUPS_SEPARATOR }, System.StringSplitOptions.RemoveEmptyEntries);

                if (fileListSources.Length > 0 && fileListSources[0] != string.Empty)
                {
                    // the file list is saved as the inital source of the incident
                    DataItemBag itemBag = new DataItemBag();
                    // The clone lets the new bag point its DataLocation at the file list
                    // independently of the incident context.
                    itemBag.Context = initialContext.Clone();
                    itemBag.Context.AddInfo("DataLocation", fileListSources[0], true);
                    itemBag.Bytes = new RawBytes(fileListSources[0], _repos, false, false);

                    // The bag is added after the preamble loop, so the file-list item keeps its
                    // bytes unchanged.
                    initialItemsList.Add(itemBag);

                    initialContext.AddInfo("DataLocation", fileListSources[0], true);
                    initialContext.AddInfo("ShowOneDataItemOnly", true.ToString(), true);
                }
            }

            ItemData itemData = new ItemData(initialContext.Id, initialContext.ParentId, null, initialContext);
            return itemData;
        }

        /// <summary>
        /// Returns new RawBytes holding the byte order mark followed by the original content.
        /// File-backed data is copied into a new file named by appending .txt to the original path,
        /// and FileMode.Create overwrites any existing file of that name; the original RawBytes is
        /// then disposed. In-memory data is merged into a new array and the input is not disposed.
        /// Callers must use the returned object.
        /// </summary>
        private RawBytes _CreateBytesWithUnicodePremable(RawBytes bytes)
        {
            byte[] preamble = Encoding.Unicode.GetPreamble();

            if (bytes.FilePath != string.Empty)
            {
                FileStream inputStream = new FileStream(bytes.FilePath, FileMode.Open, FileAccess.Read);
                string outputFilePath = string.Format("{0}.txt", bytes.FilePath);
                FileStream outputStream = new FileStream(outputFilePath, FileMode.Create, FileAccess.Write);

                // Add Unicode preamble at the beginning of the file
                outputStream.Write(preamble, 0, preamble.Length);

                // For Local/Network, the print job file holds no begining or ending to the data 
                // (applications might call "start printing", any number of "write" operation and 
                // "end printing" in any way the application wants). Hence we don't add EOF at the
                // end of the content.
                FileUtils.WriteUnicodeStreamWithOutEOF(inputStream, outputStream);

                inputStream.Close();
                outputStream.Close();

                bytes.Dispose();
                return new RawBytes(outputFilePath, _repos, false, true);
            }
            else
            {
                byte[] bytearr = bytes.GetBytes();
                byte[] newArr = ListUtils.MergeBytes(preamble, bytearr);
                return new RawBytes(newArr, _repos);
            }
        }
        #endregion
    }
}
