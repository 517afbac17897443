// Stand-in for the Updater Application Block (Microsoft.ApplicationBlocks.Updater): an update
// manifest and the event arguments and handlers of the updater.
using System;
using System.Collections.Generic;

namespace Microsoft.ApplicationBlocks.Updater
{
    /// <summary>The application a manifest updates.</summary>
    public class ManifestApplication
    {
        /// <summary>The application id the manifest names.</summary>
        public string ApplicationId { get; internal set; }

        /// <summary>The folder the files are activated into.</summary>
        public string Location { get; set; }
    }

    /// <summary>
    /// An update read from a manifest document: its id, the files under a base URL, and the
    /// application they go to.
    /// </summary>
    public class Manifest
    {
        internal readonly List<string> Files = new List<string>();

        /// <summary>The manifest id; an applied id is not offered again.</summary>
        public string ManifestId { get; internal set; }

        /// <summary>The application updated.</summary>
        public ManifestApplication Application { get; } = new ManifestApplication();

        /// <summary>Whether the manifest is downloaded and activated.</summary>
        public bool Apply { get; set; }

        /// <summary>The URL the file sources are relative to.</summary>
        internal string FilesBase { get; set; }
    }

    /// <summary>Arguments of an event about one manifest.</summary>
    public class ManifestEventArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public ManifestEventArgs(Manifest manifest)
        {
            Manifest = manifest;
        }

        /// <summary>The manifest.</summary>
        public Manifest Manifest { get; }
    }

    /// <summary>Arguments of a failure about one manifest.</summary>
    public class ManifestErrorEventArgs : ManifestEventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public ManifestErrorEventArgs(Manifest manifest, Exception exception)
            : base(manifest)
        {
            Exception = exception;
        }

        /// <summary>The failure.</summary>
        public Exception Exception { get; }
    }

    /// <summary>Arguments of download progress.</summary>
    public class DownloadProgressEventArgs : ManifestEventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public DownloadProgressEventArgs(Manifest manifest, int filesTotal, int filesTransferred)
            : base(manifest)
        {
            FilesTotal = filesTotal;
            FilesTransferred = filesTransferred;
        }

        /// <summary>Files of the manifest.</summary>
        public int FilesTotal { get; }

        /// <summary>Files downloaded so far.</summary>
        public int FilesTransferred { get; }
    }

    /// <summary>Handles a download failure.</summary>
    public delegate void DownloadErrorEventHandler(object sender, ManifestErrorEventArgs e);

    /// <summary>Handles a finished download.</summary>
    public delegate void DownloadCompletedEventHandler(object sender, ManifestEventArgs e);

    /// <summary>Handles download progress.</summary>
    public delegate void DownloadProgressEventHandler(object sender, DownloadProgressEventArgs e);

    /// <summary>Handles an activation failure.</summary>
    public delegate void ActivationErrorEventHandler(object sender, ManifestErrorEventArgs e);
}
