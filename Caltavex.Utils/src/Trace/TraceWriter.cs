using System;
using System.IO;
using System.Text;

namespace Caltavex.Utils.Trace
{
    /// <summary>
    /// Where a <see cref="Tracer"/> puts its formatted lines.
    /// </summary>
    public abstract class TraceWriter
    {
        /// <summary>
        /// Writes one formatted entry.
        /// </summary>
        public abstract void Write(string text);

        /// <summary>
        /// Writes out anything still buffered.
        /// </summary>
        public virtual void Flush()
        {
        }

        /// <summary>
        /// Releases the output; a later write opens it again.
        /// </summary>
        public virtual void Close()
        {
        }
    }

    /// <summary>
    /// A trace writer that drops everything.
    /// </summary>
    public class NullTraceWriter : TraceWriter
    {
        /// <summary>
        /// Drops the entry.
        /// </summary>
        public override void Write(string text)
        {
        }
    }

    /// <summary>
    /// Appends entries to a text file, thread-safe. When the file passes the size limit it rolls:
    /// file.log becomes file.log.1, file.log.1 becomes file.log.2 and so on, keeping at most the
    /// given number of files.
    /// </summary>
    internal class FileTraceWriter : TraceWriter
    {
        public FileTraceWriter(string path, int fileCount, long maxFileSize)
        {
            path_ = path;
            fileCount_ = Math.Max(1, fileCount);
            maxFileSize_ = maxFileSize;
        }

        public string Path
        {
            get { return path_; }
        }

        public override void Write(string text)
        {
            lock (lock_)
            {
                try
                {
                    if (writer_ == null)
                    {
                        string dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path_));
                        Directory.CreateDirectory(dir);
                        writer_ = new StreamWriter(new FileStream(path_, FileMode.Append, FileAccess.Write, FileShare.ReadWrite), new UTF8Encoding(false));
                        writer_.AutoFlush = true;
                    }
                    writer_.WriteLine(text);
                    if (maxFileSize_ > 0 && writer_.BaseStream.Length >= maxFileSize_)
                    {
                        Roll_();
                    }
                }
                catch (IOException)
                {
                    // A log that can't be written must not break the program.
                    CloseWriter_();
                }
                catch (UnauthorizedAccessException)
                {
                    CloseWriter_();
                }
                catch (ObjectDisposedException)
                {
                    // The file was closed under the writer (its stream finalized as the
                    // application domain unloads): the next entry opens it again.
                    writer_ = null;
                }
            }
        }

        public override void Flush()
        {
            lock (lock_)
            {
                if (writer_ != null)
                {
                    writer_.Flush();
                }
            }
        }

        public override void Close()
        {
            lock (lock_)
            {
                CloseWriter_();
            }
        }

        private void Roll_()
        {
            CloseWriter_();
            if (fileCount_ <= 1)
            {
                File.Delete(path_);
                return;
            }
            File.Delete(path_ + "." + (fileCount_ - 1));
            for (int i = fileCount_ - 2; i >= 1; i--)
            {
                if (File.Exists(path_ + "." + i))
                {
                    File.Move(path_ + "." + i, path_ + "." + (i + 1));
                }
            }
            File.Move(path_, path_ + ".1");
        }

        private void CloseWriter_()
        {
            if (writer_ != null)
            {
                writer_.Dispose();
                writer_ = null;
            }
        }

        private readonly object lock_ = new object();
        private readonly string path_;
        private readonly int fileCount_;
        private readonly long maxFileSize_;
        private StreamWriter writer_;
    }
}
