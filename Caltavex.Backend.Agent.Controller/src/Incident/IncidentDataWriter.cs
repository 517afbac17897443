using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Caltavex.Backend.Agent.Controller.AgentMain;
using Caltavex.Utils;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.Incident
{
    /// <summary>
    /// This class is in charge of creating the incident folder as well as writing the incident to xml and media.
    /// </summary>
    public class IncidentDataWriter
    {
        private const string IncidentDataFolderName = "incident_data";
        private const char ColumnChar = ':';
        private const char UnderscoreChar = '_';
        private const string UnderscoreStr = "_";
        private const string DTFormat = "o";
        private const string IncidentXmlName = "incident.xml";

        private const string XPathNode = "dataItem[dataEncoding='filePath']";
        private const string XPathElemName = "data";
	
        private string IncidentInfo_;
        private Tracer tracer_;

        // the ctor gets the required data
        public IncidentDataWriter(string dataInfo, Tracer tracer)
        {
            IncidentInfo_ = dataInfo;
            tracer_ = tracer;
        }

        // the main procedure
        public void Process()
        {
            // The folder name comes from the current time, so each call writes to a new folder.
            string curIncidentFolderPath = Path.Combine(
                CommonIncFolderName, CurrentIncidentFolderName);

            // create incident folder for this specific incident
            bool isSuccess = CreateIncidentFolder(curIncidentFolderPath);
            // Each step stops the whole process on failure, so later captures are skipped after
            // the first failed copy.
            if (false == isSuccess)
            {
                return ;
            }

            // dump incident (xml) to file in that folder
            isSuccess = WriteIncXml(
                Path.Combine(curIncidentFolderPath, IncidentXmlName));
            if (false == isSuccess)
            {
                return ;
            }

            // retrieve all the captures paths from the incident xml
            Dictionary<int, string> fileNames = RetrieveIncidentFileNames();
            // Null means the XML has no file path items; only the XML is kept then.
            if (null == fileNames)
            {
                return ;
            }
            
            // for each capture - new name, copy to target folder
            string incidentFileName;
            bool resultbool;
            foreach (KeyValuePair<int, string> KV in fileNames)
            {
                // create new name
                incidentFileName = KV.Key.ToString();
                incidentFileName += UnderscoreStr;
                // Each copy is renamed to its index plus the original extension, e.g.
                // C:\a\report.pdf at index 0 becomes 0_.pdf.
                incidentFileName += Path.GetExtension(KV.Value);

                // copy the file
                resultbool = FileUtils.CopyFile(
                    KV.Value, Path.Combine(curIncidentFolderPath, incidentFileName));
                if (false == resultbool)
                {
                    return ;
                }
            }
        }

        // create new folder 
        protected bool CreateIncidentFolder(string folderPath)
        {
            if (Directory.Exists(folderPath) == false)
            {
                try
                {
                    Directory.CreateDirectory(folderPath);
                }
                catch (Exception ex)
                {
                    tracer_.Error(ex, "Failed to create incident data directory: {0}", folderPath);
                    return false;
                }
            }

            return true;
        }

        // write incident xml to the target folder
        protected bool WriteIncXml(string fPath)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // No resolver, so DTDs and external entities in the incident XML are not fetched.
            xmlDocument.XmlResolver = null;
            using (XmlTextWriter out_stream = new XmlTextWriter(fPath, null))
            {
                try
                {
                    // Control characters are stripped first because XML rejects them; the same
                    // stripping is repeated before each parse.
                    xmlDocument.LoadXml(IncidentInfo_.RemoveControlChars());
                    xmlDocument.WriteTo(out_stream);
                    return true;
                }
                catch (XmlException)
                {
                    tracer_.Error("After removing control chars - given message is an invalid XML!");
                    return false;
                }
                catch (Exception)
                {
                    tracer_.Error("Given message is an invalid XML!");
                    return false;
                }
                finally
                {
                    out_stream.Close();
                }
            }
        }

        // returns the folder name where all incidents are saved
        protected string CommonIncFolderName
        {
            get
            {
                return Path.Combine(BrandingUtils.GetApplicationDataFolder(), IncidentDataFolderName);
            }
        }

        // return the specific incident (=capture) folder name.
        protected string CurrentIncidentFolderName
        {
            get
            {

                // Now is read twice, so near midnight the date and time-of-day parts can come from
                // different days.
                DateTime now = DateTime.Now;
                DateTime justTheDate = DateTime.Now.Date;

                TimeSpan twoDates = now - justTheDate;

                string dateTimeStr = now.ToString(DTFormat);
                // Colons are not allowed in Windows folder names, so the round-trip "o" format has
                // them replaced, e.g. 2020-01-02T10_30_00.1234567+02_00_378000000000.
                string dateTimeStrFormatted = dateTimeStr.Replace(ColumnChar, UnderscoreChar);

                string curIncidentFolderName = dateTimeStrFormatted + UnderscoreStr + twoDates.Ticks;

                tracer_.Debug(curIncidentFolderName);
                return curIncidentFolderName;
            }
        }

        // the function retrievs a dictionary of incident & capture file paths
        // the int is an index (running)
        // the string is the filepath from the xml
        protected Dictionary<int, string> RetrieveIncidentFileNames()
        {
            Dictionary<int, string> fileNames = new Dictionary<int, string>();

            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(IncidentInfo_.RemoveControlChars());
            XmlNode root = xmlDocument.DocumentElement;

            // Matches only direct dataItem children of the root whose dataEncoding child equals
            // filePath.
            XmlNodeList fileNameNodeList = root.SelectNodes(XPathNode);
            if (null == fileNameNodeList)
            {
                return null;
            }

            if (0 == fileNameNodeList.Count)
            {
                return null;
            }
			
            int i = 0;
            foreach (XmlNode curNode in fileNameNodeList)
            {
                // Throws if a matched item has no data child; the index follows document order,
                // starting at 0.
                fileNames.Add(i, curNode.SelectSingleNode(XPathElemName).InnerText);
                i++;
            }

            return fileNames;			
        }
    }
}
