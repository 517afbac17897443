/*
 * Keeps a per-Windows-session history of messages in isolated storage, appending each added
 * message to one file with BinaryFormatter. The constructor deletes earlier history files and
 * creates an empty one. If the store can't be opened, _storage stays null, and adding or looking
 * up a message is traced and skipped. Reading goes through Enumerator, which works on a temporary
 * copy of the history file taken under a lock on the store, so later appends don't disturb a
 * reader. GetMessage scans such a copy for a matching id.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO.IsolatedStorage;
using System.Collections.Generic;

using Caltavex.Utils;
using Caltavex.Utils.Trace;
using Caltavex.UI.Common.Messaging;
using Caltavex.Utils.WinOS;

namespace Caltavex.UI.Common.Messaging
{
  public class MessageHistoryManager : IDisposable, IEnumerable<Message>
  {
    private Tracer _tracer;
    /// <summary>
    /// Also serves as the lock shared by AddMessage and the Enumerator's copy step; null after a
    /// failed constructor.
    /// </summary>
    private IsolatedStorageFile _storage;

    private static readonly string HistoryFileExtension = "mch";
    /// <summary>
    /// Includes the current Windows session id, so each session writes its own file, for example
    /// "history1.mch" for session 1.
    /// </summary>
    private static readonly string HistoryFileName = string.Format("history{0}.{1}", WinEnvUtils.GetCurrentWindowsSessionId().ToString(), HistoryFileExtension);
    const int BlockSize = 8192;

    public MessageHistoryManager(Tracer tracer)
    {
      if (tracer == null)
      {
        throw new ArgumentNullException("tracer");
      }

      _tracer = tracer;

      try
      {
        Type _type = typeof(System.Security.Policy.Url);
        const IsolatedStorageScope _scope = IsolatedStorageScope.Assembly | IsolatedStorageScope.User;
        // Scoped to the current user and this assembly, with the Url evidence type passed for both
        // evidence arguments.
        _storage = IsolatedStorageFile.GetStore(_scope, _type, _type);

        // Remove old files
        string[] files = _storage.GetFileNames(string.Format("*.{0}", HistoryFileExtension));
        // The pattern matches every .mch file in the store, including other sessions' history
        // files and leftover enumerator copies, so each new manager starts with empty history.
        for (int i = 0; i < files.Length; i++)
        {
          _storage.DeleteFile(files[i]);
        }

        //ensure the file exists
        using (IsolatedStorageFileStream writeStr = new IsolatedStorageFileStream(HistoryFileName, FileMode.OpenOrCreate, FileAccess.Write, _storage))
        {
          // Opening with OpenOrCreate leaves an empty history file in place, which the Enumerator
          // needs because it opens the file with FileMode.Open.
          writeStr.Close();
        }
      }
      catch (Exception ex)
      {
        _tracer.Error(ex);
        _tracer.Info("_storage = null");
        _storage = null;
      }
    }

    #region AddHistoryItem

    public void AddMessage(Message msg)
    {
      if (msg == null)
      {
        throw new ArgumentNullException("msg");
      }

      if (_storage == null)
      {
        _tracer.Error("AddMessage: storage is null");
        return;
      }

      try
      {
        // Appending under the same lock the Enumerator holds while copying keeps a copy from
        // catching a half-written message.
        lock (_storage)
        {
          using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(HistoryFileName, FileMode.Append, FileAccess.Write, _storage))
          {
            BinaryFormatter formatter = new BinaryFormatter();
            // Messages are serialized back to back, so readers deserialize them one after another
            // from the start of the file.
            formatter.Serialize(stream, msg);
            stream.Close();
          }
        }
      }
      catch (Exception ex)
      {
        _tracer.Error(ex);
      }
    }
    #endregion

    public Message GetMessage(Guid msgId)
    {
      if (_storage == null)
      {
        _tracer.Error("GetMessage: storage is null");
        return null;
      }

      // The enumerator is disposed on every exit, so its temporary copy is removed from the store.
      using (Enumerator enumerator = new Enumerator(_storage))
      {
        // The loop ends once the copy is exhausted, because MoveNext then returns false and sets
        // Current to null. The first message with the id is returned.
        for (bool hasNext = enumerator.MoveNext(); enumerator.Current != null && hasNext; hasNext = enumerator.MoveNext())
        {
          if (enumerator.Current.Id == msgId)
          {
            return enumerator.Current;
          }
        }
      }

      return null;
    }

    #region Cleanup

    public void Dispose()
    {
      if (_storage != null)
      {
        _storage.Dispose();
      }
    }
    #endregion

    #region IEnumerable Members

    /// <summary>
    /// Passes the store as it is; after a failed constructor it is null and the Enumerator throws
    /// ArgumentNullException.
    /// </summary>
    public IEnumerator<Message> GetEnumerator()
    {
      return new Enumerator(_storage);
    }

    System.Collections.IEnumerator IEnumerable.GetEnumerator()
    {
      return new Enumerator(_storage);
    }

    #endregion

    #region IEnumerator Implementation

    /// <summary>
    /// Each instance owns a private copy of the history file and must be disposed so the copy is
    /// deleted from the store.
    /// </summary>
    public class Enumerator : IEnumerator<Message>
    {
      BinaryFormatter _formatter;
      Message _currentMessage;
      IsolatedStorageFileStream _tempStream;
      readonly string _tempFileName;
      IsolatedStorageFile _storageFile;

      public Enumerator(IsolatedStorageFile storageFile)
      {
        if(storageFile == null)
        {
          throw new ArgumentNullException("storageFile");
        }

        _storageFile = storageFile;
        //make a temporary copy:
        lock (_storageFile)
        {
          using (
            IsolatedStorageFileStream sourceStream = new IsolatedStorageFileStream(HistoryFileName,
                                                                       FileMode.Open,
                                                                       FileAccess.Read,
                                                                       _storageFile))
          {
            // use unique id for file name to avoid conflicts
            _tempFileName = string.Format("{0}.{1}", Guid.NewGuid().ToString("B"), HistoryFileExtension);
            // The "B" format gives a braced GUID, so each copy has its own name with the .mch
            // extension.
            _tempStream = new IsolatedStorageFileStream(_tempFileName,
                                                          FileMode.Create,
                                                          FileAccess.ReadWrite,
                                                          _storageFile);
            // Copies in 8192-byte blocks, then rewinds so the first MoveNext reads from offset
            // zero.
            FileUtils.WriteToStream(sourceStream, _tempStream, BlockSize);
            sourceStream.Close();
            _tempStream.Position = 0;
          }
        }
        _formatter = new BinaryFormatter();
        _currentMessage = null;
      }

      public Message Current
      {
        get
        {
          return _currentMessage;
        }
      }

      /// <summary>
      /// The stream is closed before the file is deleted by name from the store.
      /// </summary>
      public void Dispose()
      {
        _tempStream.Close();
        _tempStream.Dispose();
        
        _storageFile.DeleteFile(_tempFileName);
      }

      object System.Collections.IEnumerator.Current
      {
        get
        {
          return _currentMessage;
        }
      }

      public bool MoveNext()
      {
        // Reads while bytes remain; each Deserialize call consumes one message and advances the
        // position past it.
        if (_tempStream.Position < _tempStream.Length)
        {
          _currentMessage = (Message)_formatter.Deserialize(_tempStream);
          return true;
        }
        else
        {
          _currentMessage = null;
          return false;
        }
      }

      /// <summary>
      /// Rewinds the copy only; Current keeps its last value until the next MoveNext.
      /// </summary>
      public void Reset()
      {
        _tempStream.Position = 0;
      }
    }
    #endregion
  }
}
