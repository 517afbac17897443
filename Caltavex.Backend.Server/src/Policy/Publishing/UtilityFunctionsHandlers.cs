using System;
using Caltavex.Utils.Exceptions;

namespace Caltavex.Backend.Server.Policy.Publishing
{
    /// <summary>
    /// Handles error message request
    /// </summary>
    public delegate string LocalizedErrorMessageHandler(Errors error, params object[] args);

    /// <summary>
    /// Registry sink utility function: Executes an exe
    /// </summary>
    public delegate int RegistrySinkExeRunner(string exeFileName, TimeSpan timeout, params string[] args);

    /// <summary>
    /// Registry sink utility function: Appends to a file
    /// </summary>
    public delegate void RegistrySinkFileAppender(string fileName, string body);

    /// <summary>
    /// Registry sink utility function: Deletes a file
    /// </summary>
    public delegate void RegistrySinkFileDeleter(string fileName);

    /// <summary>
    /// Registry sink utility function: Writes to a file
    /// </summary>
    public delegate void RegistrySinkFileWriter(string fileName, string body);

    /// <summary>
    /// Registry sink utility function: Creates a folder
    /// </summary>
    public delegate void RegistrySinkFolderCreator(string folderName);
}
