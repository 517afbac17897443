/*
 * Represents a stored delta between two compiled-definition revisions, holding its bytes, its
 * revision range and its last access time. Reading RevisionsDelta refreshes the access time, and
 * IsStale compares that time against a threshold. ToXml and FromXml persist only the metadata and
 * file path of file-backed deltas, and restoring works only while that file still exists. Purge
 * and Dispose both release the bytes, but only Purge sets them to delete their file on disposal.
 */
using System;
using System.Xml;
using System.IO;
using Caltavex.Utils.Trace;
using System.Globalization;
using Caltavex.Utils.Xml;
using Caltavex.Utils;

namespace Caltavex.Backend.Server.Policy {

   public class CompiledDefinitionDeltaInfo : IDisposable {
      /// <summary>
      /// A new delta starts with the current UTC time as its last access.
      /// </summary>
      public CompiledDefinitionDeltaInfo(RawBytes revisionsDelta, uint startRevision, uint endRevision) : this(revisionsDelta, startRevision, endRevision, DateTime.UtcNow) {}

      private CompiledDefinitionDeltaInfo(RawBytes revisionsDelta, uint startRevision, uint endRevision, DateTime lastAccess) {
         ArgumentGuard.NotNull(revisionsDelta, "revisionsDelta");
         // The range must be strictly increasing, so 4 to 4 and 5 to 4 both throw; this also keeps
         // startRevision + 1 in IsConsecutive from overflowing.
         if (startRevision >= endRevision) {
            throw new ArgumentException("Start revision should be little then the end revision", "startRevision");
         }

         deltaBytes_ = revisionsDelta;
         startRevision_ = startRevision;
         endRevision_ = endRevision;
         lastAccessTime_ = lastAccess;
      }

      uint startRevision_;
      public uint StartRevision {
         get { return startRevision_; }
      }

      uint endRevision_;
      public uint EndRevision {
         get { return endRevision_; }
      }

      DateTime lastAccessTime_;
      public DateTime LastAccessTime {
         get { return lastAccessTime_; }
      }

      Caltavex.Utils.RawBytes deltaBytes_;
      public Caltavex.Utils.RawBytes RevisionsDelta {
         get {
            lastAccessTime_ = DateTime.UtcNow;
            return deltaBytes_;
         }
      }

      private static class Xml {
         public const string TagCompiledDefinitionDeltaInfo = "compiledDefinitionDeltaInfo";

         public const string AttrStartRev = "startRev";
         public const string AttrEndRev = "endRev";
         public const string AttrLastAccessTime = "lastAccess";
         public const string AttrPath = "path";
      };

      public static XmlElement ToXml(CompiledDefinitionDeltaInfo delta) {
         ArgumentGuard.NotNull(delta, "delta");
         // In-memory deltas and deltas whose file is gone have nothing to persist, so null is
         // returned; ToString turns that null into an empty string.
         if (RawBytes.RawState.InMemory == delta.deltaBytes_.State) {
            return null;
         }
         if (!File.Exists(delta.deltaBytes_.FilePath)) {
            return null;
         }

         XmlDocument doc = new XmlDocument();

         XmlElement root = doc.CreateElement(Xml.TagCompiledDefinitionDeltaInfo);
         doc.AppendChild(root);

         XmlUtils.SetAttributeValue(root, Xml.AttrStartRev, delta.StartRevision.ToString(CultureInfo.InvariantCulture), false);
         XmlUtils.SetAttributeValue(root, Xml.AttrEndRev, delta.EndRevision.ToString(CultureInfo.InvariantCulture), false);
         // The access time is written as invariant-culture text so that FromXml can parse it back
         // with the same culture.
         XmlUtils.SetAttributeValue(root, Xml.AttrLastAccessTime, XmlUtils.XmlEscape(delta.lastAccessTime_.ToString(CultureInfo.InvariantCulture)), false);
         XmlUtils.SetAttributeValue(root, Xml.AttrPath, XmlUtils.XmlEscape(delta.deltaBytes_.FilePath), false);

         return doc.DocumentElement;
      }

      public static CompiledDefinitionDeltaInfo FromXml(XmlElement deltaInfoElement, IRawBytesRepository repos) {
         ArgumentGuard.NotNull(deltaInfoElement, "deltaInfoElement");
         if (Xml.TagCompiledDefinitionDeltaInfo != deltaInfoElement.LocalName) {
            throw new FormatException(string.Format("Unexpected tag name {0}", deltaInfoElement.LocalName));
         }

         uint startRev = uint.Parse(XmlUtils.GetAttributeValue(deltaInfoElement, Xml.AttrStartRev, true), CultureInfo.InvariantCulture);
         uint endRev = uint.Parse(XmlUtils.GetAttributeValue(deltaInfoElement, Xml.AttrEndRev, true), CultureInfo.InvariantCulture);
         DateTime lastAccess = DateTime.Parse(XmlUtils.XmlDecodeValue(XmlUtils.GetAttributeValue(deltaInfoElement, Xml.AttrLastAccessTime, true)), CultureInfo.InvariantCulture);
         string path = XmlUtils.XmlDecodeValue(XmlUtils.GetAttributeValue(deltaInfoElement, Xml.AttrPath, true));
         // A missing file yields null instead of an exception, so callers must skip entries whose
         // data was removed.
         if (!File.Exists(path)) {
            return null;
         }

         return new CompiledDefinitionDeltaInfo(new RawBytes(path, repos), startRev, endRev, lastAccess);
      }

      public bool IsConsecutive() {
         // True only for adjacent revisions: 7 to 8 returns true, while 7 to 9 spans two steps and
         // returns false.
         return startRevision_ + 1 == endRevision_;
      }

      public bool IsStale(DateTime staleThreshold, TimeSpan staleTimeSpan) {
         // Stale when the last access plus the allowed span falls before the threshold; for
         // example, access at 10:00 plus 1 hour gives 11:00, which is stale against 11:30 but not
         // against 10:45.
         DateTime staleTime = lastAccessTime_ + staleTimeSpan;
         return (staleTime < staleThreshold);
      }

      #region IDisposable Members

      /// <summary>
      /// Disposes only when the condition holds, with file deletion requested, and returns whether
      /// that happened.
      /// </summary>
      public bool Purge(Predicate<CompiledDefinitionDeltaInfo> condition) {
         if (!condition.Invoke(this)) {
            return false;
         }
         Dispose_(true);
         return true;
      }

      /// <summary>
      /// Unlike Purge, this releases the bytes with DeleteFileOnDisposal cleared.
      /// </summary>
      public void Dispose() {
         Dispose_(false);
      }

      #endregion

      public override string ToString() {
         XmlElement elem = ToXml(this);
         if (null == elem) {
            return string.Empty;
         }
         return XmlUtils.ToString(elem, true);
      }

      private void Dispose_(bool purge) {
         deltaBytes_.DeleteFileOnDisposal = purge;

         deltaBytes_.Dispose();
         // From here on the bytes reference is null, so RevisionsDelta returns null.
         deltaBytes_ = null;
      }
   }
}
