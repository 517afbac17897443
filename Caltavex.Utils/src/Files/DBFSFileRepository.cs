using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.DB.SQLite;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.Files
{
    /// <summary>
    /// A repository of files in a folder, their ids, names and tags kept in a metadata database
    /// (tables <c>files</c> and <c>tags</c>, see <see cref="CreateSQLiteMetadataDB"/>). A file is
    /// written through a file of the temp folder; when the stream is closed the modified-file
    /// handler turns it into the repository's file (e.g. encodes it), or it is moved there as it is.
    /// </summary>
    public class DBFSFileRepository : IFileRepository
    {
        /// <summary>
        /// The items of the repository's configuration that may change while it runs.
        /// </summary>
        public enum MutableConfigKeys
        {
            /// <summary>How much the files are compressed.</summary>
            compresstionLevel
        }

        /// <summary>
        /// Makes the repository's file <paramref name="outPath"/> from the written <paramref name="inPath"/>.
        /// </summary>
        public delegate void FileModifiedHandler(IFileRepositoryFile file, string inPath, string outPath);

        private readonly Tracer tracer_;
        private readonly string folder_;
        private readonly string tempFolder_;
        private readonly IDBManagerFactory db_;
        private readonly FileModifiedHandler fileModified_;

        /// <summary>
        /// The repository of the folder, writing through its temp subfolder, its metadata in the
        /// database of the provider. The configuration holds the <see cref="MutableConfigKeys"/>
        /// items of the repository's users; the repository itself reads none of them.
        /// </summary>
        public DBFSFileRepository(Tracer tracer, string repositoryFolder, string tempFolderName, IDBProvider metadataDB,
            FileModifiedHandler fileModifiedHandler, IConfiguration mutableConfig)
        {
            if (tracer == null) throw new ArgumentNullException("tracer");
            tracer_ = tracer;
            folder_ = repositoryFolder;
            tempFolder_ = Path.Combine(repositoryFolder, tempFolderName);
            Directory.CreateDirectory(tempFolder_);
            db_ = new PooledDBManagerFactory(metadataDB);
            fileModified_ = fileModifiedHandler;
        }

        /// <summary>
        /// Creates the metadata database file, protected by the password (none when empty).
        /// </summary>
        public static void CreateSQLiteMetadataDB(string path, string password)
        {
            Tracer tracer = TracerFactory.GetTracer(typeof(DBFSFileRepository));
            using (DBManager db = new DBManager(new SQLiteDBProvider(tracer, new DBInfo(password, path, DBProviders.SQLite)), tracer))
            {
                db.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS files (id TEXT PRIMARY KEY, name TEXT NOT NULL)");
                db.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS tags (id TEXT NOT NULL, idx INTEGER NOT NULL, value TEXT, PRIMARY KEY (id, idx))");
            }
        }

        /// <summary>Adds a new file named after the given name (or path).</summary>
        public IFileRepositoryFile CreateFile(string path)
        {
            string name = Path.GetFileName(path ?? string.Empty);
            return CreateFile(string.Empty, Path.GetFileNameWithoutExtension(name), Path.GetExtension(name));
        }

        /// <summary>Adds a new file whose name is the prefix, the name, the file's id and the extension.</summary>
        public IFileRepositoryFile CreateFile(string prefix, string name, string extension)
        {
            string id = Guid.NewGuid().ToString("N");
            string fileName = FileUtils.GetSafeFilename(prefix + name + "_" + id) + extension;
            Run_((db, qb) => db.Insert(qb.InsertFromValues("files", new[] { qb.ColumnName("id"), qb.ColumnName("name") },
                                                           new[] { qb.Value(id), qb.Value(fileName) })));
            tracer_.Debug("Created repository file {0}", fileName);
            return new File_(this, id, fileName);
        }

        /// <summary>The file of that id, or null.</summary>
        public IFileRepositoryFile GetFileById(string id)
        {
            DataTable rows = Files_("id", id);
            return rows.Rows.Count == 0 ? null : new File_(this, id, (string)rows.Rows[0]["name"]);
        }

        /// <summary>The file of that path, or null.</summary>
        public IFileRepositoryFile GetFileByPath(string path)
        {
            if (!IsRepositoryFile(path)) return null;
            DataTable rows = Files_("name", Path.GetFileName(path));
            return rows.Rows.Count == 0 ? null : new File_(this, (string)rows.Rows[0]["id"], (string)rows.Rows[0]["name"]);
        }

        /// <summary>Whether the path is in the repository's folder.</summary>
        public bool IsRepositoryFile(string path)
        {
            return !string.IsNullOrEmpty(path) &&
                string.Equals(Path.GetFullPath(Path.GetDirectoryName(path)), Path.GetFullPath(folder_), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The ids of all files.</summary>
        public ICollection<string> GetFileIds()
        {
            return Ids_(Files_(null, null));
        }

        /// <summary>The ids of the files whose tag of that index has that value.</summary>
        public ICollection<string> GetFileIdsByTagValue(uint tagIndex, string value)
        {
            return Ids_(Run_((db, qb) => db.Select(qb.Select(new[] { qb.ColumnName("id") }, new[] { qb.FromClause("tags") },
                PredicateUtils.CombinePredicates(qb, BinOperators.And, PredicateUtils.CreateEqualsPredicate(qb, "idx", (long)tagIndex),
                                                 PredicateUtils.CreateEqualsPredicate(qb, "value", value))))));
        }

        private DataTable Files_(string column, string value)
        {
            return Run_((db, qb) => db.Select(qb.Select(new[] { qb.ColumnName("id"), qb.ColumnName("name") }, new[] { qb.FromClause("files") },
                column == null ? null : PredicateUtils.CreateEqualsPredicate(qb, column, value))));
        }

        private static ICollection<string> Ids_(DataTable rows)
        {
            List<string> ids = new List<string>();
            foreach (DataRow row in rows.Rows) ids.Add((string)row["id"]);
            return ids;
        }

        private T Run_<T>(Func<DBManager, IQueryBuilder, T> method)
        {
            DBManager db = db_.AcquireConnectedDBManager();
            try
            {
                return method(db, db.QueryBuilder);
            }
            finally
            {
                db_.ReleaseDBManager(db);
            }
        }

        /// <summary>
        /// A file of the repository.
        /// </summary>
        private sealed class File_ : IFileRepositoryFile
        {
            private readonly DBFSFileRepository repository_;

            public File_(DBFSFileRepository repository, string id, string name)
            {
                repository_ = repository;
                Id = id;
                Path = System.IO.Path.Combine(repository.folder_, name);
            }

            public string Id { get; private set; }

            public string Path { get; private set; }

            public long Size
            {
                get { return File.Exists(Path) ? new FileInfo(Path).Length : 0; }
            }

            public string this[uint tagIndex]
            {
                get
                {
                    DataTable rows = repository_.Run_((db, qb) => db.Select(qb.Select(new[] { qb.ColumnName("value") }, new[] { qb.FromClause("tags") },
                        Tag_(qb, tagIndex))));
                    return rows.Rows.Count == 0 || rows.Rows[0][0] is DBNull ? null : (string)rows.Rows[0][0];
                }
                set
                {
                    repository_.Run_((db, qb) =>
                    {
                        db.Delete(qb.DeleteWhere("tags", Tag_(qb, tagIndex)));
                        return db.Insert(qb.InsertFromValues("tags", new[] { qb.ColumnName("id"), qb.ColumnName("idx"), qb.ColumnName("value") },
                                                             new[] { qb.Value(Id), qb.Value((long)tagIndex), qb.Value(value) }));
                    });
                }
            }

            public FileStream GetStream(FileMode mode, FileAccess access, FileShare share)
            {
                return GetStream(mode, access, share, 4096, FileOptions.None);
            }

            public FileStream GetStream(FileMode mode, FileAccess access, FileShare share, int bufferSize, FileOptions options)
            {
                if (access == FileAccess.Read)
                {
                    return new FileStream(Path, mode, access, share, bufferSize, options);
                }
                // Written through a temp file that becomes the repository's file when closed.
                string temp = System.IO.Path.Combine(repository_.tempFolder_, System.IO.Path.GetFileName(Path));
                if (File.Exists(Path) && mode != FileMode.Create && mode != FileMode.Truncate) File.Copy(Path, temp, true);
                return new CommittingStream_(this, temp, mode, access, share, bufferSize, options);
            }

            public void Delete()
            {
                repository_.Run_((db, qb) =>
                {
                    db.Delete(qb.DeleteWhere("tags", PredicateUtils.CreateEqualsPredicate(qb, "id", Id)));
                    return db.Delete(qb.DeleteWhere("files", PredicateUtils.CreateEqualsPredicate(qb, "id", Id)));
                });
                if (File.Exists(Path)) File.Delete(Path);
                repository_.tracer_.Debug("Deleted repository file {0}", Path);
            }

            internal void Commit_(string temp)
            {
                if (repository_.fileModified_ != null)
                {
                    repository_.fileModified_(this, temp, Path);
                    File.Delete(temp);
                }
                else
                {
                    if (File.Exists(Path)) File.Delete(Path);
                    File.Move(temp, Path);
                }
            }

            private IPredicate Tag_(IQueryBuilder qb, uint tagIndex)
            {
                return PredicateUtils.CombinePredicates(qb, BinOperators.And, PredicateUtils.CreateEqualsPredicate(qb, "id", Id),
                                                        PredicateUtils.CreateEqualsPredicate(qb, "idx", (long)tagIndex));
            }
        }

        /// <summary>
        /// The stream of a file being written; closing it makes the repository's file.
        /// </summary>
        private sealed class CommittingStream_ : FileStream
        {
            private readonly File_ file_;
            private bool committed_;

            public CommittingStream_(File_ file, string path, FileMode mode, FileAccess access, FileShare share, int bufferSize, FileOptions options)
                : base(path, mode, access, share, bufferSize, options)
            {
                file_ = file;
            }

            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
                if (disposing && !committed_)
                {
                    committed_ = true;
                    file_.Commit_(Name);
                }
            }
        }
    }
}
