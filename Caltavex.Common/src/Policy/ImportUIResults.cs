using System;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The choice made when an imported policy, definition or item collides with an existing
    /// one. The choices are compared like enumeration values; <see cref="NameResults"/> and
    /// <see cref="RarityResults"/> name them for name and value collisions.
    /// </summary>
    [Serializable]
    public sealed class ImportUIResults
    {
        /// <summary>Keep the existing one and do not import.</summary>
        public static readonly ImportUIResults Skip = new ImportUIResults("Skip");
        /// <summary>Replace the existing one.</summary>
        public static readonly ImportUIResults Overwrite = new ImportUIResults("Overwrite");
        /// <summary>Import under the next free name, keeping the existing one.</summary>
        public static readonly ImportUIResults NextOverride = new ImportUIResults("NextOverride");
        /// <summary>Stop asking and finish the import.</summary>
        public static readonly ImportUIResults StopAndImportFinish = new ImportUIResults("StopAndImportFinish");
        /// <summary>Import without asking, replacing what exists.</summary>
        public static readonly ImportUIResults NoUIWantTheBigDogCoat = new ImportUIResults("NoUIWantTheBigDogCoat");

        /// <summary>The choices for a colliding name.</summary>
        public static class NameResults
        {
            /// <summary>Same as <see cref="ImportUIResults.Skip"/>.</summary>
            public static readonly ImportUIResults SkipImport = Skip;
        }

        /// <summary>The choices for a colliding value.</summary>
        public static class RarityResults
        {
            /// <summary>Take the imported package's version: same as <see cref="ImportUIResults.Overwrite"/>.</summary>
            public static readonly ImportUIResults UsePackageVersion = Overwrite;
        }

        private readonly string name_;

        private ImportUIResults(string name)
        {
            name_ = name;
        }

        /// <summary>Choices are equal when they have the same name.</summary>
        public override bool Equals(object obj)
        {
            ImportUIResults other = obj as ImportUIResults;
            return other != null && other.name_ == name_;
        }

        /// <summary>The hash of the name.</summary>
        public override int GetHashCode()
        {
            return name_.GetHashCode();
        }

        /// <summary>The name of the choice.</summary>
        public override string ToString()
        {
            return name_;
        }

        /// <summary>Whether the choices are the same.</summary>
        public static bool operator ==(ImportUIResults left, ImportUIResults right)
        {
            return Equals(left, right);
        }

        /// <summary>Whether the choices differ.</summary>
        public static bool operator !=(ImportUIResults left, ImportUIResults right)
        {
            return !Equals(left, right);
        }
    }
}
