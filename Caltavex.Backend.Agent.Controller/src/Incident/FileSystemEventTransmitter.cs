using System;
using System.Collections.Generic;

using Caltavex.Utils;
using Caltavex.Utils.WinOS;
using System.IO;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Files;

namespace Caltavex.Backend.Agent.Controller.Incident
{
	/// <summary>
	/// Writes event session files and shadow copies into local or shared folders, reporting each
	/// item as Success or RetryLater through the callbacks given to Init.
	/// </summary>
	public class FileSystemEventTransmitter : IEventTransmitter
	{
		public FileSystemEventTransmitter(string eventsPath, string shadowsPath, Tracer tracer) : this(eventsPath, shadowsPath, tracer, null) { }
		public FileSystemEventTransmitter(string eventsPath, string shadowsPath, Tracer tracer, string userName, string domain, string password)
			:this(eventsPath, shadowsPath, tracer, new WindowsUserImpersonator(userName, domain, password, tracer)) { }

		/// <summary>
		/// A null impersonator means every folder check and write runs as the current process
		/// identity.
		/// </summary>
		private FileSystemEventTransmitter(string eventsPath, string shadowsPath, Tracer tracer, WindowsUserImpersonator impersonator)
		{
			_eventsFolderPath = eventsPath;
			_shadowsPath = shadowsPath;
			_impersonator = impersonator;
			_tracer = tracer;
		}

		#region IEventTransmitter Members

		public void Dispose()
		{
			
		}

		public void Init(IRawBytesRepository rawBytesRepos, TransmittedEventSession eventSessionTransmitCallback, TransmittedShadow shadowTransmitCallback)
		{
			_transmitEventCallback = eventSessionTransmitCallback;
			_transmitShadowCallback = shadowTransmitCallback;
			_rawBytesRepos = rawBytesRepos;
		}

		/// <summary>
		/// Null or empty collections are skipped, so nothing is reported for them.
		/// </summary>
		public void SendEvents(ICollection<EventSession> eventSessions, ICollection<IFileRepositoryFile> shadowedData)
		{
			if (eventSessions != null && eventSessions.Count > 0)
			{
				_SendEvents(eventSessions);
			}

			if (shadowedData != null && shadowedData.Count > 0)
			{
				_SendShadows(shadowedData);
			}
		}

		public bool Persistant
		{
			get { return false; }
		}

		#endregion

		private void _SendEvents(ICollection<EventSession> eventSessions)
		{
			// Starts with every session marked failed; each one is removed only after its file is
			// written, so an exception leaves exactly the unwritten ones for the retry report.
			List<EventSession> failedSessions = new List<EventSession>(eventSessions);

			try
			{
				_ValidateTragetFolder(_eventsFolderPath);

				foreach (EventSession eventSession in eventSessions)
				{
					// Each attempt stamps a fresh GUID into slot 2 of the repository file, so a
					// retried session gets a new value.
					eventSession.RepositoryFile[2] = Guid.NewGuid().ToString();
					string eventPath = null;

					// Sessions held only in memory have no file on disk yet, so a new session file
					// name is generated for them.
					if ((eventSession.StoreOpt & EventSessionStores.Memory) == EventSessionStores.Memory)
					{
						eventPath = FSEventSessionRepository.CreateSessionFileName(eventSession.EventType);
					}
					else
					{
						eventPath = eventSession.GetContentLocation();
					}

					byte[] eventBytes = eventSession.GetContent();
					// Only the file name is kept, so the file lands flat in the events folder
					// whatever the source directory was.
					string eventFileName = Path.Combine(_eventsFolderPath, Path.GetFileName(eventPath));
					if (_impersonator != null)
					{
						_impersonator.Impersonate();
						// Disposing the impersonator at the end of the block ends impersonation,
						// so each write impersonates again.
						using (_impersonator)
						{
							using (FileStream file = new FileStream(eventFileName, FileMode.Create, FileAccess.Write, FileShare.None))
							{
								file.Write(eventBytes, 0, eventBytes.Length);
								file.Close();
							}
						}
					}
					else
					{
						using (FileStream file = new FileStream(eventFileName, FileMode.Create, FileAccess.Write, FileShare.None))
						{
							file.Write(eventBytes, 0, eventBytes.Length);
							file.Close();
						}
					}

					// Removal happens before the Success callback, so a throwing callback does not
					// get this session reported as RetryLater.
					failedSessions.Remove(eventSession);

					if (_transmitEventCallback != null)
					{
						_transmitEventCallback(new FileInfo(eventPath), EventTransmitResult.Success);
					}
				}
			}
			catch (Exception ex)
			{
				_tracer.Error(ex, "Failed to transmit events");

				if (failedSessions.Count > 0 && _transmitEventCallback != null)
				{
					foreach (EventSession failedSession in failedSessions)
					{
						// Each report is guarded on its own so one failing callback does not stop
						// the others being reported.
						try
						{
							_transmitEventCallback(new FileInfo(failedSession.RepositoryFile.Path), EventTransmitResult.RetryLater);
						}
						catch (Exception x)
						{
							_tracer.Error(x, "Failed to report session transmission failure. ID- {0}", failedSession.SessionId);
						}
					}
				}
			}
		}

		private void _SendShadows(IEnumerable<IFileRepositoryFile> shadowedData)
		{
			// Same bookkeeping as for events: items leave this list only once copied.
			List<IFileRepositoryFile> unsentShadows = new List<IFileRepositoryFile>(shadowedData);

			try
			{
				_ValidateTragetFolder(_shadowsPath);

				foreach (IFileRepositoryFile shadow in shadowedData)
				{
					shadow[2] = Guid.NewGuid().ToString();
					RawBytes bytes = new RawBytes(shadow.Path, _rawBytesRepos);
					// The raw bytes take their id from slot 1 of the repository file.
					bytes.Id = shadow[1];
					string shadowFileName = Path.Combine(_shadowsPath, Path.GetFileName(shadow.Path));
					if (_impersonator != null)
					{
						_impersonator.Impersonate();
						using (_impersonator)
						{
							bytes.CopyTo(shadowFileName);
						}
					}
					else
					{
						bytes.CopyTo(shadowFileName); 
					}
					unsentShadows.Remove(shadow);

					if (_transmitShadowCallback != null)
					{ 
						_transmitShadowCallback(bytes, EventTransmitResult.Success);
					}
				}
			}
			catch (Exception x)
			{
				_tracer.Error(x, "Failed to transmit shadow");

				if (unsentShadows.Count > 0 && _transmitShadowCallback != null)
				{
					foreach (IFileRepositoryFile file in unsentShadows)
					{
						// The cast assumes unsent items are RawBytes instances; any other
						// implementation throws here, outside the per-item try.
						RawBytes bytes = (RawBytes)file;
						try
						{
							_transmitShadowCallback(bytes, EventTransmitResult.RetryLater);
						}
						catch(Exception ex)
						{
							_tracer.Error(ex, "Failed to report shadow transmission failure.");
						}
					}
				}
			}
		}

		public void SendPersistantEvents(IEnumerable<string> eventSessions, IEnumerable<string> shadowedData)
		{
			
		}

		/// <summary>
		/// Creates the target folder when missing, under the impersonated user when one is set, so
		/// a share only that user can reach is still usable.
		/// </summary>
		private void _ValidateTragetFolder(string folder)
		{
			if (_impersonator != null)
			{
				_impersonator.Impersonate();
				using (_impersonator)
				{
					if (!Directory.Exists(folder))
					{
						Directory.CreateDirectory(folder);
					}
				}
			}
			else
			{
				if (!Directory.Exists(folder))
				{
					Directory.CreateDirectory(folder);
				} 
			}
		}
		#region Private Members

		string _eventsFolderPath;
		string _shadowsPath;

		IRawBytesRepository _rawBytesRepos = null;

		TransmittedEventSession _transmitEventCallback = null;
		TransmittedShadow _transmitShadowCallback = null;

		Tracer _tracer;

		WindowsUserImpersonator _impersonator;

		#endregion
	}
}
