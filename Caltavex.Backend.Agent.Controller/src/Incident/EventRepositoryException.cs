/*
 * Carries the id of the repository file whose event session failed to load, alongside the message
 * and underlying cause. The id is fixed at construction and read-only afterwards.
 */
using System;
using Caltavex.Utils.Files;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.Incident
{
    public class EventRepositoryException : Exception
    {
        private string _fileId;
        public EventRepositoryException(string message, Exception innerException , string fileId):base(message,innerException)
        {
            this._fileId = fileId;
        }

        public string FileId
        {
            get { return _fileId; }
        } 
    }
}
