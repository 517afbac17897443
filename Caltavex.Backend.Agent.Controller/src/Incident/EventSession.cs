using System;
using System.IO;
using System.Text;
using Caltavex.Common.Events;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Files;
using Caltavex.Utils.Exceptions;
using Exceptions = Caltavex.Utils.Exceptions;
using Caltavex.Utils.Collections;
using System.Runtime.CompilerServices;

namespace Caltavex.Backend.Agent.Controller.Incident
{
	public class EventSession : IDisposable
	{
		/// <summary>
		/// The record layout depends on these sizes. Changing them breaks reading of files already
		/// written.
		/// </summary>
		private const int BUFFER_TYPE_BUFFER_LENGTH = sizeof(byte); // Length of buffer type in session file
		private const int BUFFER_SIZE_BUFFER_LENGTH = sizeof(int); // Length of buffer size in session file
		private const int BUFFER_DATA_COPY_INDEX = BUFFER_TYPE_BUFFER_LENGTH + BUFFER_SIZE_BUFFER_LENGTH;
		private const string SESSION_ID_PREFIX = "";


		/// <summary>
		/// The numeric values are stored as the record type byte, so existing members must keep
		/// their order and new ones go at the end.
		/// </summary>
		public enum EventSessionBufferTypes
		{
			Key,
			Message,
			Version,
			Header,
			Blob,
			FileShadowName,
		}

		private const int SLG_VERSION = 5;

		private Tracer _tracer;
		private EventSessionEncryptor _encryptor;

		private IFileRepositoryFile _file;
		private int _eventsCount;
		private string _traceCommonPhrase;
		private MemoryStream _memoryStream;
		private byte[] _memoryContent;
		private FileStream _fileStream;
		private EventSessionStores _storeOpt;
		private Int32 _maximumInMemorySize;
		private bool _isInitialized = false;

		private object _synchLock;
		private string _id;
		private object _synchRoot;
		private Event.Types _eventsType;

		#region Properties
		public Caltavex.Common.Events.Event.Types EventType
		{
			get { return _eventsType; }
			set { _eventsType = value; }
		}
		public object SynchRoot
		{
			get { return _synchRoot; }
		}
		public string SessionId
		{
			get { return _id; }
		}
		/// <summary>
		/// The file size is preferred when there is a file, even if a memory copy also exists.
		/// </summary>
		public long Size
		{
			get
			{
				if (_file != null)
				{
					return _file.Size;
				}
				else if (_memoryStream != null)
				{
					return _memoryStream.Length;
				}
				else
				{
					return 0;
				}
			}
		}
		public Caltavex.Utils.Files.IFileRepositoryFile RepositoryFile
		{
			get { return _file; }
		}
		public int EventsCount
		{
			get { return _eventsCount; }
		}
		/// <summary>
		/// Reads and writes go through _synchLock so callers on other threads see the current
		/// state.
		/// </summary>
		public bool IsInitialized
		{
			get
			{
				bool isInit;
				lock (_synchLock)
				{
					isInit = _isInitialized;
				}

				return isInit;
			}
			private set
			{
				lock (_synchLock)
				{
					_isInitialized = value;
				}
			}
		}
		public EventSessionStores StoreOpt
		{
			get { return _storeOpt; }
		}
		#endregion

		/// <summary>
		/// Repository storage needs a file. For memory-only sessions a new GUID becomes the id.
		/// </summary>
		public EventSession(IFileRepositoryFile file, Event.Types eventType, EventSessionStores storeOpt, Int32 maxInMemorySize, EventSessionEncryptor encryptor, Tracer tracer)
		{
			if ((storeOpt & EventSessionStores.Repository) == EventSessionStores.Repository && file == null)
			{
				throw new ArgumentNullException("file");
			}

			_file = file;

			if (file != null)
			{
				_id = file.Id ?? String.Empty;
			}
			else
			{
				_id = System.Guid.NewGuid().ToString() ?? string.Empty;
			}
			
			_eventsType = eventType;
			_encryptor = encryptor;
			_storeOpt = storeOpt;
			_synchRoot = new object();
			_synchLock = new object();

			_maximumInMemorySize = maxInMemorySize;
			_eventsCount = 0;
			_traceCommonPhrase = "Event Session Id " + _id + ": ";

			if (tracer == null)
				_tracer = new Tracer(new NullTraceWriter());
			else
				_tracer = tracer;
		}

		/// <summary>
		/// The finalizer only releases streams and traces failures. Exceptions must not escape
		/// here.
		/// </summary>
		~EventSession()
		{
			try
			{
				_Dispose();
			}
			catch (Exception ex)
			{
				_TraceError("Failed to close file", ex);
			}
		}

		#region Public Methods
		/// <summary>
		/// Initialize a session. This method must be called 
		/// before adding events to the session
		/// </summary>
		/// <param name="headerLine">The header line of the events</param>
		[Throws(Exceptions.Errors.ERR_IO_ERROR, "Thrown when an IO error have occured")]
		[Throws(Exceptions.Errors.ERR_SESSION_IS_NOT_OPEN, "Throwen if the session's Open method wasn't called")]
		public void Initialize(string headerLine)
		{
			_CheckIfOpen(true);

			try 
			{ 
				// The order version, key, header is the file layout. A reader needs the encrypted
				// key and IV before it can decrypt the header or events.
				_WriteVersion();
			}
			catch (Exception ex) 
			{
				_TraceError("Failed to write version", ex);
				throw ex;
			}
			_tracer.Debug("Version was written");

			try
			{
				_WriteSessionKey();
			}
			catch (Exception ex) 
			{
				_TraceError("Failed to write encryption data", ex);
				throw ex;
			}
			_tracer.Debug("Session key was written");

			try
			{
				_WriteTextData(EventSessionBufferTypes.Header, headerLine);
			}
			catch (Exception ex) 
			{
				_TraceError("Failed to write header data", ex);
				throw ex;
			}
			_tracer.Debug("Header data was written");
			// This is set only after all three parts were written, so a failed Initialize leaves
			// Write refusing events.
			_isInitialized = true;
		}

		/// <summary>
		/// Opens the session.
		/// This method should be called before performing any writing to the session
		/// </summary>
		[Throws(Exceptions.Errors.ERR_IO_ERROR, "Thrown when an IO error have occured")]
		public void Open()
		{
			// Close was not called yet
			if(_IsOpen())
				return;

			lock (_synchLock)
			{
				if ((_storeOpt & EventSessionStores.Repository) == EventSessionStores.Repository)
				{
					if (_fileStream != null)
					{
						return;
					}
					else
					{
						// FileMode.Create truncates any earlier content, so opening an existing
						// session file again starts it from scratch.
						_fileStream = _file.GetStream(FileMode.Create, FileAccess.Write, FileShare.Read, 4096, FileOptions.WriteThrough);
					}
				}

				// Memory storage is created on its own as well, so a session with both options
				// keeps the file and a copy in memory.
				if ((_storeOpt & EventSessionStores.Memory) == EventSessionStores.Memory && _memoryStream == null)
				{
					_memoryStream = new MemoryStream();
				}
			}

			_tracer.Debug("Session was opened");
		}

		/// <summary>
		/// Adds the event to the session. After an event was added, it cannot be published directly
		/// and should always be retrieved using the GetContent method.
		/// A session should always be opened using the Open method and closed
		/// using the Close method.
		/// </summary>
		/// <param name="eventObj">The event to add</param>
		[Throws(Exceptions.Errors.ERR_SESSION_IS_NOT_OPEN, "Throwen if the session's Open method wasn't called")]
		[Throws(Exceptions.Errors.ERR_IO_ERROR, "Thrown when an IO error have occured")]
		public void Write(Event eventObj)
		{
			_CheckIfOpen(true);
			_CheckIfInitialized();

			try
			{
				// Events are stored as the XML text encoded as UTF-16 and then encrypted, so the
				// stored length is the encrypted length, not the character count.
				_WriteTextData(EventSessionBufferTypes.Message, eventObj.ToXml().OuterXml);
				// The count goes up only after the record was written. A failed write leaves the
				// count unchanged.
				_eventsCount++;
			}
			catch (Exception ex)
			{
				_TraceError(String.Format("Failed to write event of type {0}", eventObj.Id), ex);
				throw;
			}

			_TraceInfo(String.Format("Written event of type {0} to session", eventObj.Id.ToString()));
		}

		/// <summary>
		/// Writes a blob to the event session store. This method can be only called after the session
		/// was opened using the Open method.
		/// </summary>
		/// <param name="content">The content to write to the session</param>
		public void WriteBuffer(byte[] content)
		{
			_CheckIfOpen(true);

			try
			{
				// Raw bytes are written with no type or length prefix, so a reader parsing typed
				// records cannot tell them apart from the data around them.
				if ((_storeOpt & EventSessionStores.Repository) == EventSessionStores.Repository)
				{
                    _fileStream.Write(content, 0, content.Length);
				}

				if ((_storeOpt & EventSessionStores.Memory) == EventSessionStores.Memory)
				{
					_memoryStream.Write(content, 0, content.Length);
				}
			}
			catch (Exception ex)
			{
				_TraceError("Failed to write data to event session", ex);
				throw ex;
			}

			_TraceInfo("data written to event session");
		}

		/// <summary>
		/// Close the session. After this method is called, no writing is possible
		/// to the session.
		/// </summary>
		[Throws(Exceptions.Errors.ERR_IO_ERROR, "Thrown when an IO error have occured")]
		[Throws(Exceptions.Errors.ERR_SESSION_IS_NOT_OPEN, "Thrown if the session store isn't opened.")]
		public void Close()
		{
			_CheckIfOpen(true);

			// Close clears both streams, so IsOpen becomes false and any later write throws until
			// Open is called again. A memory-only session has no file to read back, so its content
			// is kept for GetContent.
			lock (_synchLock)
			{
				if (_fileStream != null)
				{
					_fileStream.Close();
					_fileStream = null;
				}

				if (_memoryStream != null)
				{
					if (_file == null)
						_memoryContent = _memoryStream.ToArray();
					_memoryStream.Close();
					_memoryStream = null;
				}
			}
		}

		/// <summary>
		/// Deletes the contents of the session
		/// </summary>
		[Throws(Exceptions.Errors.ERR_IO_ERROR, "Thrown when an IO error have occured")]
		public void Delete()
		{
			// The repository file is deleted while the stream may still be open, and the streams
			// are released afterwards.
			lock (_synchLock)
			{
				if (_file != null)
				{
					_file.Delete();
				}
				if (_fileStream != null)
				{
					_fileStream.Dispose();
					_fileStream = null;
				}
				if (_memoryStream != null)
				{
					_memoryStream.Dispose();
					_memoryStream = null;
				}
				_memoryContent = null;
			}
		}

		/// <summary>
		/// Gets the contents of the session as an array of bytes
		/// </summary>
		/// <returns>The contents of the session</returns>
		[Throws(Exceptions.Errors.ERR_IO_ERROR, "Thrown when the reading of the data have failed")]
		public byte[] GetContent()
		{
			lock (_synchLock)
			{
				// The memory copy wins whenever it exists. After switching to file-only the file
				// is read instead, which needs a file to be present. A closed memory-only session
				// returns the content Close kept.
				if (_memoryStream != null)
				{
					return _memoryStream.ToArray();
				}
				if (_memoryContent != null)
				{
					return _memoryContent;
				}

				FileStream fileStream = _file.GetStream(FileMode.Open, FileAccess.Read, FileShare.Read);
				using (fileStream)
				{
					byte[] content = new byte[fileStream.Length];
					// A single Read call is relied on to fill the whole buffer for a file stream.
					fileStream.Read(content, 0, content.Length);
					return content;
				}
			}
		}

		public string GetContentLocation()
		{
			lock (_synchLock)
			{
				if (_file != null)
				{
					return _file.Path;
				}

				return null;
			}
		}

		public void Dispose()
		{
			_Dispose();
			// Take this object off the finalization queue and prevent 
			// finalization code for this object from executing a second time
			GC.SuppressFinalize(this);
		}

		#endregion

		#region Parsing Methods
		private void _WriteVersion()
		{
			_WriteData(EventSessionBufferTypes.Version, BitConverter.GetBytes(SLG_VERSION));
		}
		private void _WriteSessionKey()
		{
			// Copy the encrypted key to the holding array
			byte[] encryptedSessionKey = _encryptor.GetEncryptedSymethricKey();

			// Copy the IV to the holding array
			byte[] iv = _encryptor.IV;

			// Combine encrypted symetric key and IV
			byte[] encryptedSessionKeyAndIV = ListUtils.MergeBytes(encryptedSessionKey, iv);

			_WriteData(EventSessionBufferTypes.Key, encryptedSessionKeyAndIV);
		}
		/// <summary>
		/// Will write a Unicode string to the SLG, encrypted using the session encryptor.
		/// will add buffer type and buffer size.
		/// </summary>
		/// <param name="type">The buffer type.</param>
		/// <param name="text">The text to write to the buffer.</param>
		private void _WriteTextData(EventSessionBufferTypes type, string text)
		{
			byte[] data = Encoding.Unicode.GetBytes(text);
			byte[] encryptedData = _encryptor.Encrypt(data);
			_WriteData(type, encryptedData);
		}
		/// <summary>
		/// This method will write a buffer to the SLG, adding buffer type and buffer size.
		/// </summary>
		/// <param name="type">The type of the buffer.</param>
		/// <param name="buffer">The buffer to write.</param>
		private void _WriteData(EventSessionBufferTypes type, byte[] buffer)
		{
			byte[] bufferToWrite;
			lock (_synchLock)
			{
				bufferToWrite = null;

				// The version marker is written bare, with no type byte or length prefix, so a
				// reader must take the first four bytes as the version before parsing typed
				// records.
				if (type != EventSessionBufferTypes.Version)
				{
					// Each typed record is one type byte, a four-byte length in BitConverter byte
					// order, then the payload. For a 100-byte payload that is 1 + 4 + 100 = 105
					// bytes.
					bufferToWrite = new byte[BUFFER_DATA_COPY_INDEX + buffer.Length];

					//Buffer type
					bufferToWrite[0] = (byte)type;

					//Buffer length
					byte[] lengthBuffer = BitConverter.GetBytes((int)buffer.Length);
					Array.Copy(lengthBuffer, 0, bufferToWrite, BUFFER_TYPE_BUFFER_LENGTH, BUFFER_SIZE_BUFFER_LENGTH);

					//Buffer itself
					Array.Copy(buffer, 0, bufferToWrite, BUFFER_DATA_COPY_INDEX, buffer.Length);
				}
				else
				{
					bufferToWrite = buffer;
				}

				// This relies on _file being set exactly when the file stream is open, as Open
				// arranges for the Repository option. Open must run first or _fileStream is null
				// here.
				if (_file != null)
				{
					_fileStream.Write(bufferToWrite, 0, bufferToWrite.Length);
				}

				if (_memoryStream != null)
				{
					// Once the next buffer would push the in-memory copy past the maximum and a
					// file exists, memory storage is dropped for the rest of the session and only
					// the file keeps records. The buffer that triggered this still went to the
					// file above but is not added to memory, so GetContent falls back to reading
					// the file.
					if (_file != null && bufferToWrite.Length + _memoryStream.Length > _maximumInMemorySize)
					{
						_storeOpt = EventSessionStores.Repository;
						_memoryStream.Dispose();
						_memoryStream = null;
					}
					else
					{
						_WriteToStream(bufferToWrite);
					}
				}
			}
		}

		/// <summary>
		/// Writes each byte as a decimal value, comma-separated, to the debug trace. Empty or null
		/// input writes nothing.
		/// </summary>
		private void _TraceBytes(string prefix, byte[] buffer)
		{
			if (buffer == null || buffer.Length == 0)
				return;

			StringBuilder buff = new StringBuilder();

			foreach (byte b in buffer)
			{
				if (buff.Length > 0)
					buff.Append(",");

				buff.Append(b);
			}

			_tracer.Debug(prefix + " trace of payload of length {0}: {1}", buffer.Length, buff);
		}
		#endregion

		#region Private Method
		/// <summary>
		/// Passing false never throws, so the check has an effect only when expected is true.
		/// </summary>
		private void _CheckIfOpen(bool expected)
		{
			if (!_IsOpen())
			{
				if (expected)
				{
					throw new SOperationAbortedException(Exceptions.Errors.ERR_SESSION_IS_NOT_OPEN, (_traceCommonPhrase + "Session is closed"));
				}
			}
		}

		private void _CheckIfInitialized()
		{
			if (!_isInitialized)
			{
				throw new SOperationAbortedException(Exceptions.Errors.ERR_SESSION_IS_EMPTY, (_traceCommonPhrase + "Session isn't initialized"));
			}
		}

		/// <summary>
		/// A session counts as open while at least one store stream exists.
		/// </summary>
		private bool _IsOpen()
		{
			bool ans = false;
			lock (_synchLock)
			{
				ans = _memoryStream != null || _fileStream != null;
			}

			return ans;
		}

		private void _WriteToStream(byte[] buffer)
		{
			_memoryStream.Write(buffer, 0, buffer.Length);
			_tracer.Debug("Data of size " + buffer.Length.ToString() + " was written to memory stream");
		}

		private void _TraceInfo(string info)
		{
			_tracer.Info(_traceCommonPhrase + info);
		}
		private void _TraceError(string errorMsg, Exception error)
		{
			_tracer.Error(error, _traceCommonPhrase + errorMsg);
		}

		private void _Dispose()
		{
			lock (_synchLock)
			{
				if (_fileStream != null)
				{
					_fileStream.Dispose();
					_fileStream = null;
				}

				if (_memoryStream != null)
				{
					_memoryStream.Dispose();
					_memoryStream = null;
				}
			}

		}

		#endregion
	}
}
