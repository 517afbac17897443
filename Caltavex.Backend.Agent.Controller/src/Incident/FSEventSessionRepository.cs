/*
 * Stores event sessions as files in an IFileRepository. Each file is named with an alert or log
 * prefix plus a GUID and the .slg extension, so the event type can be recovered from the name when
 * sessions are reloaded. New sessions each get their own encryptor built from the shared one,
 * while reloaded sessions use the shared encryptor directly with a memory size of 0. Bulk loading
 * collects per-file failures instead of stopping, whereas single lookups throw. The finalizer
 * closes the shared encryptor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Caltavex.Common.Events;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Files;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.Incident
{
    public class FSEventSessionRepository : IEventSessionRepository
    {
        private const string SLG_EXTENSION = ".slg";
        private const string SLG_ALERT_PREFIX = "alr_";
        private const string SLG_LOG_PREFIX = "log_";

        private IFileRepository _eventsRepository;
        private Tracer _tracer;
        private EventSessionEncryptor _encryptor;
        private int _maxSessionMemorySize;

        /// <summary>
        /// Only a null repository throws. A null tracer is replaced by one writing to a
        /// NullTraceWriter, and encryptor and maxSessionMemorySize are stored as given.
        /// </summary>
        public FSEventSessionRepository(IFileRepository eventsRepository, EventSessionEncryptor encryptor, int maxSessionMemorySize , Tracer tracer)
        {
            if (eventsRepository == null)
            {
                throw new ArgumentNullException("eventsRepository");
            }
            this._eventsRepository = eventsRepository;
            _encryptor = encryptor;
            _maxSessionMemorySize = maxSessionMemorySize;

            if (tracer == null)
            {
                _tracer = new Tracer(new NullTraceWriter());
            }
            else
            {
                _tracer = tracer;
            }
        }

        /// <summary>
        /// Runs on the finalizer thread, so an exception from Close is traced rather than allowed
        /// to escape; an unhandled finalizer exception would end the process.
        /// </summary>
        ~FSEventSessionRepository()
        {
            try
            {
                this._encryptor.Close();
            }
            catch (Exception x)
            {
                _tracer.Error(x);
            }
        }

        public EventSession[] GetSortedSessions(out ICollection<EventRepositoryException> errors)
        {
            return this._GetSortedSessions(out errors);
        }

        public EventSession CreateNewEventSession(
            EventSessionStores storeOpt, Event.Types type
        )
        {
            IFileRepositoryFile file = null;
            // A backing file is created only when the Repository flag is set; otherwise the
            // session is built with a null file.
            if ((storeOpt & EventSessionStores.Repository) ==
                EventSessionStores.Repository)
            {
                String path = CreateSessionFileName(type);
                file = this._eventsRepository.CreateFile(path);
               
            }

            // Each new session gets its own EventSessionEncryptor derived from the shared one,
            // with a separately named tracer clone.
            EventSession session = new EventSession(
                file, 
                type, 
                storeOpt, 
                _maxSessionMemorySize, 
                new EventSessionEncryptor(_encryptor, _tracer.Clone("EventSessionEncryptor")),
                _tracer);
            _tracer.Info("New event session was created by the FS event repository, with Id: {0}",session.SessionId);
            return session;
        }

        public void DeleteSession(string id)
        {
            _eventsRepository.GetFileById(id).Delete();
            _tracer.Info("Deleted session with id {0}", id);
        }

        /// <summary>
        /// Any type other than Alert gets the log prefix. For example, Alert yields alr_ plus a
        /// GUID plus .slg, which _GetEventType maps back to Alert.
        /// </summary>
        public static string CreateSessionFileName(Event.Types eventType)
        {
            if (eventType == Event.Types.Alert)
            {
                return SLG_ALERT_PREFIX + Guid.NewGuid().ToString() + SLG_EXTENSION;
            }
            else if(eventType == Event.Types.Log)
            {
                return SLG_LOG_PREFIX + Guid.NewGuid().ToString() + SLG_EXTENSION;
            }

            return SLG_LOG_PREFIX + Guid.NewGuid().ToString() + SLG_EXTENSION;
        }
        
        /// <summary>
        /// Returns null for a path outside the repository. For a repository file, load failures
        /// surface as the EventRepositoryException thrown by _GetSessionById.
        /// </summary>
        public EventSession GetSessionByPath(string path)
        {
            if (!_eventsRepository.IsRepositoryFile(path))
            {
                return null;
            }
            IFileRepositoryFile file = _eventsRepository.GetFileByPath(path);
            
            return _GetSessionById(file.Id);
        }
        
        public bool IsSessionExists(string tag)
        {
            // Null or empty tags return false without querying the repository.
            if (tag == null || tag == string.Empty)
            {
                return false;
            }
            
            ICollection<string> ids = _eventsRepository.GetFileIdsByTagValue(0, tag);
            // A null result counts the same as no matching ids.
            return ids != null && ids.Count > 0;
        }
        
		#region Privates

		/// <summary>
		/// Gets event sessions from the repository, sorted by file id
		/// </summary>
		/// <returns>Array of sorted event sessions</returns>
		private EventSession[] _GetSortedSessions(out ICollection<EventRepositoryException> errors)
		{
		    errors = new List<EventRepositoryException>();
		    ICollection<string> ids = this._eventsRepository.GetFileIds();
            
			// An empty repository yields an empty array with an empty error list.
			if (ids.Count == 0)
			{
				return new EventSession[0];
			}

			List<string> sorted = new List<string>(ids);
			// Uses the default string comparer, so ids order as text, not numerically: "10" sorts
			// before "9".
			sorted.Sort();

		    IFileRepositoryFile repoFile;
		    
		    List<EventSession> eventSessions = new List<EventSession>();
		    Event.Types type;
            string message;
            foreach (string id in sorted)
            {
                // A failing file is traced, recorded in errors and skipped, so the returned array
                // can be shorter than the id list.
                try
                {
                    repoFile = this._eventsRepository.GetFileById(id);
                    type = _GetEventType(repoFile.Path);
                    // Reloaded sessions use memory size 0 and the shared encryptor rather than a
                    // per-session copy.
                    eventSessions.Add(new EventSession(repoFile, type, EventSessionStores.Repository , 0 , _encryptor , _tracer));
                }
                catch (Exception e)
                {
                    message = string.Format("Failed to load event session file from repository, for file Id {0}", id);
                    _tracer.Error(e,message);
                    errors.Add(new EventRepositoryException(message, e, id));
                }
            }

            _tracer.Debug("Sorted event sessions were retrieved");
            return eventSessions.ToArray();
        }

        private EventSession _GetSessionById(string id)
        {
            IFileRepositoryFile repoFile;
            Event.Types type;
            try
            {
                repoFile = this._eventsRepository.GetFileById(id);
                type = _GetEventType(repoFile.Path);
                return new EventSession(repoFile, type, EventSessionStores.Repository, 0, _encryptor, _tracer);
            }
            catch (Exception e)
            {
                string message = string.Format("Failed to load event session file from repository, for file Id {0}", id);
                _tracer.Error(e,message);
                // Wraps any load failure with the file id, so callers receive
                // EventRepositoryException instead of the underlying exception type.
                throw new EventRepositoryException(message, e, id);
            }
        }

        /// <summary>
        /// Only the file name part of the path is checked, case-sensitively. A name with neither
        /// prefix falls back to Log.
        /// </summary>
        private Event.Types _GetEventType(string filePath)
        {
            string filename = Path.GetFileName(filePath);
            if (filename.StartsWith(SLG_ALERT_PREFIX))
            {
                return Event.Types.Alert;
            }

            if (filename.StartsWith(SLG_LOG_PREFIX))
            {
                return Event.Types.Log;
            }

            return Event.Types.Log;
        }
        #endregion


    }
}
