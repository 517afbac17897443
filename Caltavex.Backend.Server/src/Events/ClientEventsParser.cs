/*
 * Turns an XML "events" document into a compact binary blob and turns such a blob back into
 * per-source event lists. Compile writes a 4-byte version and then a sequence of entries, each
 * made of one type byte, a 4-byte payload length and the payload. Parse walks the same layout
 * through ParseEntry and one payload parser per entry type. A symmetric-key entry installs a
 * session key that later header and event entries are encrypted or decrypted with. A per-thread
 * flag tracks whether that key is installed, and both directions reset it first. Each header entry
 * opens a new source that collects the events after it, and the caller's creator delegate finally
 * turns every source into a ClientEventSource.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Caltavex.Common.Events;
using Caltavex.Utils;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Server.Events
{
    /// <summary>
    /// Holds one RSA provider taken from the pool for its whole life, so Dispose must be called to
    /// hand it back.
    /// </summary>
    public class ClientEventsParser : IDisposable
    {
        #region Xml helper class
        /// <summary>
        /// Element and attribute names shared by Compile, which matches child elements against
        /// them, and by the parser, which rebuilds elements with the same names.
        /// </summary>
        public abstract class Xml
        {
            public const string TagEvents = "events";
            public const string TagSymKey = "K";
            public const string TagEvent = "EV";
            public const string TagHeader = "H";
            public const string TagBlob = "B";

            public const string AtrKey = "key";
            public const string AtrIV = "iv";
            public const string AtrVersion = "version";
        }

        /// <summary>
        /// Attribute names stamped onto every parsed event element to record where its payload sat
        /// in the blob and how many bytes it took.
        /// </summary>
        public static readonly string EventOffsetAttributeName = Event.Attributes.EventEncodingOffset;
        public static readonly string EventLengthAttributeName = Event.Attributes.EventEncodingLength;
        #endregion

        #region Parsing exceptions

        /// <summary>
        /// Base type for every format error raised here; the formatted overloads run string.Format
        /// on the message before passing it on.
        /// </summary>
        public class EventsDataFormatException : CaltavexProtectorException
        {
            public EventsDataFormatException(string message)
                : base(message)
            {
            }

            public EventsDataFormatException(string messageFormat, params object[] args) :
                base(string.Format(messageFormat, args))
            {
            }

            public EventsDataFormatException(Exception ex, string messageFormat, params object[] args) :
                base(ex, string.Format(messageFormat, args))
            {
            }
        }

        /// <summary>
        /// Raised when the blob ends before a component of an entry is complete; entry index -1
        /// means the leading version field itself was short.
        /// </summary>
        public class DataTruncatedException : EventsDataFormatException
        {
            private int offset_;
            private int entryIndex_;
            private EntryTypes truncatedComponent_;

            public DataTruncatedException(
                int offset,
                int entryIndex,
                EntryTypes truncatedComponent) :
                base("{0} component of entry {1} was truncated",
                     truncatedComponent, entryIndex)
            {
                offset_ = offset;
                entryIndex_ = entryIndex;
                truncatedComponent_ = truncatedComponent;
            }

            public long Offset { get { return offset_; } }
            public int EntryIndex { get { return entryIndex_; } }
            public EntryTypes TruncatedComponent { get { return truncatedComponent_; } }
        }

        public class UnknownEntryTypeException : EventsDataFormatException
        {
            private int offset_;
            private int entryIndex_;
            private int typeEncoding_;
            public UnknownEntryTypeException(
                int offset,
                int entryIndex,
                int typeEncoding) :
                base("Unknown entry type encoding {0} of entry {1}",
                     typeEncoding, entryIndex)
            {
                offset_ = offset;
                entryIndex_ = entryIndex;
                typeEncoding_ = typeEncoding;
            }

            public int Offset { get { return offset_; } }
            public int EntryIndex { get { return entryIndex_; } }
            public int TypeEncoding { get { return typeEncoding_; } }
        }

        /// <summary>
        /// Reports the rejected version together with the Version constant this parser supports.
        /// </summary>
        public class UnsupportedVersionException : EventsDataFormatException
        {
            private int version_;
            public UnsupportedVersionException(int version)
                : base("Unsupported version: {0} (current version is {1})", version, ClientEventsParser.Version)
            {
                version_ = version;
            }

            public int Version { get { return version_; } }
        }

        /// <summary>
        /// Wraps the underlying failure when a key or payload can't be decrypted; Parse_ reports it
        /// through OnEntryParsingFailure and skips that entry instead of stopping.
        /// </summary>
        public class BadEncryptionException : EventsDataFormatException
        {
            public BadEncryptionException(
                Exception ex,
                int offset,
                int entryIndex,
                EntryTypes entryType)
                : base(ex, "Failed to decrypt {0} payload of entry {1}",
                       entryType, entryIndex)
            {
                offset_ = offset;
                entryIndex_ = entryIndex;
                entryType_ = entryType;
            }

            public int Offset { get { return offset_; } }
            public int EntryIndex { get { return entryIndex_; } }
            public EntryTypes EntryType { get { return entryType_; } }

            private int offset_;
            private int entryIndex_;
            private EntryTypes entryType_;
        }

        /// <summary>
        /// Raised when an entry is treated as encrypted while no session key is installed on the
        /// current thread.
        /// </summary>
        public class MissingSessionKeyException : EventsDataFormatException
        {
            public MissingSessionKeyException(
                int offset,
                int entryIndex,
                EntryTypes entryType)
                : base("Session key needed to decrypt {0} entry {1} is missing",
                       entryType, entryIndex)
            {
                offset_ = offset;
                entryIndex_ = entryIndex;
                entryType_ = entryType;
            }

            public int Offset { get { return offset_; } }
            public int EntryIndex { get { return entryIndex_; } }
            public EntryTypes EntryType { get { return entryType_; } }

            private int offset_;
            private int entryIndex_;
            private EntryTypes entryType_;
        }

        /// <summary>
        /// Wraps failures while turning a payload into text, XML, Base64 or header values; like
        /// BadEncryptionException, it is reported and the entry is skipped.
        /// </summary>
        public class BadEncodingException : EventsDataFormatException
        {
            public BadEncodingException(
                Exception ex,
                int offset,
                int entryIndex,
                EntryTypes entryType)
                : base(ex, "Failed to decode {0} payload of entry {1}",
                       entryType, entryIndex)
            {
                offset_ = offset;
                entryIndex_ = entryIndex;
                entryType_ = entryType;
            }

            public int Offset { get { return offset_; } }
            public int EntryIndex { get { return entryIndex_; } }
            public EntryTypes EntryType { get { return entryType_; } }

            private int offset_;
            private int entryIndex_;
            private EntryTypes entryType_;
        }

        #endregion

        #region Sources collection

        /// <summary>
        /// Ordered list of sources built during one parse; Current stays null until the first
        /// header entry arrives.
        /// </summary>
        private class EventSourceDataCollection
        {
            public EventSourceDataCollection()
            {
                Sources = new List<EventSourceData>();
                Current = null;
            }

            /// <summary>
            /// Appends a fresh source and makes it current, so every entry parsed afterwards lands
            /// in this new source.
            /// </summary>
            public void UpdateCurrent()
            {
                Sources.Add(new EventSourceData());
                Current = Sources[Sources.Count - 1];
            }

            public EventSourceData Current { get; set; }
            public List<EventSourceData> Sources { get; set; }
        }

        /// <summary>
        /// One source: header attribute values keyed by name, plus its own XmlDocument whose
        /// "events" root collects the parsed elements.
        /// </summary>
        private class EventSourceData
        {
            public EventSourceData()
            {
                Events = new XmlDocument();
                Events.AppendChild(Events.CreateElement(Xml.TagEvents));
                Header = new Dictionary<string, object>();
            }

            public Dictionary<string, object> Header { get; set; }
            public XmlDocument Events { get; private set; }
        }

        #endregion

        #region Parser parameters

        /// <summary>
        /// Receives format errors for single entries that were skipped while parsing went on.
        /// </summary>
        public delegate void EntryParsingFailureHandler(EventsDataFormatException ex);

        /// <summary>
        /// Called when an entry can't be parsed. This event IS NOT 
        /// called if there are errors while reading events 
        /// (so an <see cref="EventsDataFormatException"/> might still occur)
        /// regardless of whether or not this event is handled.
        /// </summary>
        public event EntryParsingFailureHandler OnEntryParsingFailure
        {
            // Lock-free subscription: it combines the handler with the value it read and swaps it
            // in only if the field still holds that value, retrying after another thread changed
            // it in between. The remove accessor below uses the same loop.
            add
            {
                var oldValue = entryParsingFailure_;
                while (true)
                {
                    EntryParsingFailureHandler comparand = oldValue;
                    EntryParsingFailureHandler handler = (EntryParsingFailureHandler)Delegate.Combine(comparand, value);
                    oldValue = System.Threading.Interlocked.CompareExchange<EntryParsingFailureHandler>(ref entryParsingFailure_, handler, comparand);
                    if (oldValue == comparand)
                        break;
                }

            }
            remove
            {
                var oldValue = entryParsingFailure_;
                while (true)
                {
                    EntryParsingFailureHandler comparand = oldValue;
                    EntryParsingFailureHandler handler = (EntryParsingFailureHandler)Delegate.Remove(comparand, value);
                    oldValue = System.Threading.Interlocked.CompareExchange<EntryParsingFailureHandler>(ref entryParsingFailure_, handler, comparand);
                    if (oldValue == comparand)
                        break;
                }
            }
        }

        /// <summary>
        /// Backing field for OnEntryParsingFailure; read once per failure in
        /// FireEntryParsingFailureEvent_.
        /// </summary>
        EntryParsingFailureHandler entryParsingFailure_;

        /// <summary>
        /// Compile client events XML document into encoded events blob
        /// using the current version.
        /// </summary>
        public byte[] Compile(XmlDocument events)
        {
            // Compiles with the Version constant, which always passes the version check in the
            // overload below.
            return Compile(events, Version);
        }

        /// <summary>
        /// Compile client events XML document into encoded events blob
        /// using a specific version.
        /// </summary>
        public byte[] Compile(
            XmlDocument events,
            int version)
        {
            // The flag is per thread, so anything left from an earlier Compile or Parse on this
            // thread must not make the entries below encrypted.
            sessionKeyInstalled_ = false;

            if (events == null)
                throw new ArgumentNullException("events");
            // Only the root name is checked; child elements with other names are skipped later.
            if (!events.DocumentElement.Name.Equals("events"))
                throw new ArgumentException("Invalid events descriptor file");
            if (version != Version)
                throw new UnsupportedVersionException(version);

            byte[] dataBuffer;
            // Starting capacity is a guess of 50 events at about 200 bytes each, i.e. 10000 bytes;
            // the stream grows past it if needed.
            using (var itemBuffer = new MemoryStream(ExpectedEventsPerDataBuffer_ * 200))
            {
                // The 4-byte version goes first, in machine byte order, which the constructor
                // requires to be little-endian; Parse_ reads it back from offset 0.
                byte[] versionBytes = BitConverter.GetBytes(Version);
                itemBuffer.Write(versionBytes, 0, versionBytes.Length);

                SymmetricAlgorithm symmetricKeyProvider;
                // Fetches the same provider that the K element below configures and that the
                // header and event branches then encrypt with.
                CryptoUtils.GetClientEventsSymmetricProviderFromTLS(out symmetricKeyProvider);

                XmlNodeList items = events.DocumentElement.ChildNodes;
                foreach (XmlNode node in items)
                {
                    // Comments, whitespace and text nodes under the root produce no entry.
                    if (node.NodeType != XmlNodeType.Element)
                        continue;

                    var item = (XmlElement)node;

                    byte[] entryTypeBuffer = null;
                    byte[] entryPayloadBuffer = null;
                    var entryType = EntryTypes.SymmetricKey;

                    // handle events item attributes this way just to make it clear they exist
                    // in case we will want to add events item data later without this event's data

                    if (item.Name.Equals(Xml.TagSymKey))
                    {
                        entryType = EntryTypes.SymmetricKey;
                        entryTypeBuffer = new[] { (byte)entryType };

                        // The key and iv attributes are required and must hold Base64.
                        byte[] key = Convert.FromBase64String(XmlUtils.GetAttributeValue(item, Xml.AtrKey, true));
                        byte[] initVector = Convert.FromBase64String(XmlUtils.GetAttributeValue(item, Xml.AtrIV, true));

                        // Installing the plaintext key and IV here is what makes every later H and
                        // EV element be encrypted.
                        symmetricKeyProvider.Key = key;
                        symmetricKeyProvider.IV = initVector;

                        sessionKeyInstalled_ = true;

                        // The session key is RSA-encrypted with PKCS#1 v1.5 padding (fOAEP false),
                        // and only the matching private key can recover it in
                        // ParseSymmetricKeyEntryPayload_.
                        key = symmetricKeyDecryptor_.Encrypt(key, false);
                        // The parser expects the encrypted key followed by the IV and finds the
                        // split by taking BlockSize/8 bytes off the end, so the IV length must
                        // match the algorithm's block size.
                        entryPayloadBuffer = ListUtils.MergeBytes(new[] { key, initVector }); // no encryption needed
                    }
                    else if (item.Name.Equals(Xml.TagHeader))
                    {
                        entryType = EntryTypes.Header;
                        entryTypeBuffer = new[] { (byte)entryType };
                        // The element's own XML text is stored as UTF-16, which is the encoding
                        // the parser decodes with.
                        entryPayloadBuffer = Encoding.Unicode.GetBytes(
                            XmlUtils.ToString(item, false));
                    }
                    else if (item.Name.Equals(Xml.TagEvent))
                    {
                        entryType = EntryTypes.Event;
                        entryTypeBuffer = new[] { (byte)entryType };
                        entryPayloadBuffer = Encoding.Unicode.GetBytes(
                            XmlUtils.ToString(item, false));
                    }
                    else if (item.Name.Equals(Xml.TagBlob))
                    {
                        entryType = EntryTypes.Blob;
                        entryTypeBuffer = new[] { (byte)entryType };
                        // Blob content is written as raw bytes; the parser Base64-encodes them
                        // again when it rebuilds the B element.
                        entryPayloadBuffer = Convert.FromBase64String(item.InnerText);// no encryption needed
                    }
                    else
                        continue;

                    // Entry layout is the type byte, then the 4-byte length, then the payload;
                    // ParseEntry reads them back in the same order.
                    itemBuffer.Write(entryTypeBuffer, 0, entryTypeBuffer.Length);

                    // handle encryption switches this way just to make it clear which entry types must be encrypted

                    switch (entryType)
                    {
                        // Key and blob entries are never encrypted, so the parser must not try to
                        // decrypt them.
                        case EntryTypes.SymmetricKey:
                        case EntryTypes.Blob:
                            break;
                        default:
                            // Headers and events that come before the first K element stay
                            // plaintext; the parser makes the same choice, because its encrypted
                            // flag turns on only after a key entry.
                            if (sessionKeyInstalled_)
                                entryPayloadBuffer = BasicCryptoUtils.EncryptMessage(entryPayloadBuffer, symmetricKeyProvider);
                            break;
                    }

                    // The length is taken after any encryption, so it counts the bytes actually
                    // written, including padding.
                    byte[] entryPayloadSizeBytes = BitConverter.GetBytes(entryPayloadBuffer.Length);
                    itemBuffer.Write(entryPayloadSizeBytes, 0, entryPayloadSizeBytes.Length);
                    itemBuffer.Write(entryPayloadBuffer, 0, entryPayloadBuffer.Length);
                }

                itemBuffer.Flush();
                dataBuffer = itemBuffer.ToArray();
            }

            return dataBuffer;
        }

        #endregion

        #region Parsing

        /// <summary>
        /// Parse entry's type, payload size and payload data offset values.
        /// Note that we don't return the entry's offset but the pointer's new value, after
        /// setting the entry's type, payload data offset value, and payload size.
        /// </summary>
        /// <exception cref="DataTruncatedException">
        /// <paramref name="eventsData"/> has less elements than 
        /// specified by <paramref name="offset"/>
        /// </exception>
        [Throws(typeof(DataTruncatedException), "Entry data ended unexpectedly")]
#pragma warning disable 1574
        public static void ParseEntry
#pragma warning restore 1574
            (
            int entryIndex,
            byte[] eventsData,
            int offset,
            out EntryTypes entryType,
            out int payloadOffset,
            out int payloadSize)
        {
            if (eventsData == null)
                throw new ArgumentNullException("eventsData");

            // A missing type byte is reported as Unknown, because the type can't be read yet.
            if (offset >= eventsData.Length)
                throw new DataTruncatedException(offset, entryIndex, EntryTypes.Unknown);
            {
                // Any byte value is accepted here; values outside the known types are turned away
                // later in ParseEntryPayload_.
                entryType = (EntryTypes)eventsData[offset];
                ++offset;
            }

            // The remaining bytes must hold the whole 4-byte length, otherwise the length
            // component is reported as truncated.
            if (eventsData.Length - offset < EntryPayloadSizeComponentSizeInBytes_)
                throw new DataTruncatedException(offset, entryIndex, entryType);
            {
                payloadSize = BitConverter.ToInt32(eventsData, offset);
                offset += EntryPayloadSizeComponentSizeInBytes_;
            }

            // A negative length, or one longer than the bytes left, counts as truncation. For
            // example, with 30 bytes and an entry at offset 4, the type is at 4, the length at
            // 5..8, the payload starts at 9, and any length above 21 fails.
            if (payloadSize < 0 || eventsData.Length - offset < payloadSize)
                throw new DataTruncatedException(offset, entryIndex, entryType);
            {
                // Only the payload start is returned; the caller adds payloadSize to reach the
                // next entry.
                payloadOffset = offset;
            }
        }

        /// <summary>
        /// Parse an events blob to a list of <see cref="ClientEventSource"/>
        /// without the items' raw metadata.
        /// </summary>
        [Throws(typeof(Exception), "Parsing failed due to unknown error")]
        [Throws(typeof(BadEncodingException), "Failed to decode (decrypted) event payload")]
        [Throws(typeof(DataTruncatedException), "Events data ended unexpectedly")]
        [Throws(typeof(BadEncryptionException), "Failed to decrypt payload")]
        [Throws(typeof(UnsupportedVersionException), "Events payload version not supported by current implementation")]
        [Throws(typeof(MissingSessionKeyException), "Session key needed to decrypt payload is missing")]
        public List<ClientEventSource> Parse(byte[] eventsData)
        {
            int version;
            // Parses in non-raw mode, so key, blob and header elements don't end up in the source
            // documents, and only events and header values reach the creator.
            var list = Parse_(eventsData, /*raw*/false, out version);
            return CreateEventSourcesFromData_(list);
        }

        /// <summary>
        /// Parse an events blob to a list of <see cref="ClientEventSource"/>.
        /// If <paramref name="raw"/> is <c>true</c> all entries will
        /// also include all item's metadata properties and encoding.
        /// </summary>
        [Throws(typeof(DataTruncatedException), "Events data ended unexpectedly")]
        [Throws(typeof(MissingSessionKeyException), "Session key needed to decrypt payload is missing")]
        [Throws(typeof(BadEncodingException), "Failed to decode (decrypted) event payload")]
        [Throws(typeof(BadEncryptionException), "Failed to decrypt payload")]
        [Throws(typeof(Exception), "Parsing failed due to unknown error")]
        [Throws(typeof(UnsupportedVersionException), "Events payload version not supported by current implementation")]
        private EventSourceDataCollection Parse_(byte[] eventsData, bool raw, out int version)
        {
            // Starts each parse with no session key on this thread, so an encrypted entry needs a
            // key entry earlier in the same blob.
            sessionKeyInstalled_ = false;

            int offset = 0;
            // Starts at -1 so the version field is reported as entry -1 and the first real entry
            // gets index 0.
            int entryIndex = -1;

            var rtv = new EventSourceDataCollection();

            // read version

            if (eventsData.Length - offset < VersionEntrySizeInBytes_)
                throw new DataTruncatedException(offset, entryIndex, EntryTypes.Version);
            else
                version = ParseVersion_(ref eventsData, offset, entryIndex);

            // The version field is 4 bytes; ParseVersion_ can also replace eventsData through its
            // ref parameter, and the loop below then walks the replaced array.
            offset += VersionEntrySizeInBytes_;

            // read entries

            bool symmetricKeyPreviouslyInstalled = false;
            // Each pass reads one entry; offset moves to the payload start via ParseEntry's out
            // parameter and then past the payload, so it ends exactly at the array length or
            // throws truncation.
            while (offset < eventsData.Length)
            {
                ++entryIndex;

                EntryTypes entryType;
                int payloadSize;
                // Passing offset as the payloadOffset output advances it past the type and length
                // fields. For example, an entry at 4 leaves offset at 9, and with a 20-byte
                // payload the next entry starts at 29.
                ParseEntry(entryIndex, eventsData, offset, out entryType, out offset, out payloadSize);

                try
                {
                    // The encrypted flag passed in is whether an earlier key entry parsed
                    // successfully, which mirrors Compile encrypting only after a K element.
                    bool symkeysetinpart = ParseEntryPayload_(
                        entryIndex,
                        entryType,
                        eventsData,
                        offset,
                        payloadSize,
                        symmetricKeyPreviouslyInstalled,
                        raw,
                        rtv);                
                  // Once a key entry has succeeded, every later header and event is treated as
                  // encrypted; a key entry that fails is reported and leaves the flag as it was.
                  if (symkeysetinpart)
                    symmetricKeyPreviouslyInstalled = true;
                }
                catch (BadEncryptionException ex)
                {
                    // Decryption and decoding failures affect one entry only: it is reported,
                    // skipped by its length, and parsing continues.
                    FireEntryParsingFailureEvent_(ex);
                }
                catch (BadEncodingException ex)
                {
                    FireEntryParsingFailureEvent_(ex);
                }
	#pragma warning disable 168
                catch (Exception ex)
                {
	#pragma warning restore 168
                    // Every other failure, including truncation, missing keys and unknown entry
                    // types, stops the whole parse.
                    throw;
                }

                // prepare offset for next step

                offset += payloadSize;
            }
            return rtv;
        }

        [Throws(typeof(MissingSessionKeyException), "Session key needed to decrypt payload is missing")]
        [Throws(typeof(BadEncodingException), "Failed to decode (decrypted) event payload")]
        [Throws(typeof(BadEncryptionException), "Failed to decrypt payload")]
        [Throws(typeof(UnsupportedVersionException), "Events payload version not supported by current implementation")]
        private bool ParseEntryPayload_(
            int entryIndex,
            EntryTypes entryType,
            byte[] eventData,
            int offset,
            int payloadSize,
            bool isEncrypted,
            bool raw,
            EventSourceDataCollection sources)
        {
            // Returns true only for a key entry; for other types it returns the incoming flag, so
            // the caller's state never switches back off.
            switch (entryType)
            {
                case EntryTypes.SymmetricKey:
                    {
                        ParseSymmetricKeyEntryPayload_(
                            entryIndex,
                            eventData,
                            offset,
                            payloadSize,
                            raw,
                            sources);
                        return true;
                    }
                case EntryTypes.Header:
                    {
                        // Every header starts a new source, and its attributes become that
                        // source's header values.
                        sources.UpdateCurrent();
                        ParseHeaderEntryPayload_(
                            entryIndex,
                            eventData,
                            offset,
                            payloadSize,
                            isEncrypted,
                            raw,
                            sources);
                        // A header entry never installs a key, so the flag passed in is returned
                        // unchanged.
                        return isEncrypted;
                    }
                case EntryTypes.Event:
                    {
                        ParseEventEntryPayload_(
                            entryIndex,
                            eventData,
                            offset,
                            payloadSize,
                            isEncrypted,
                            sources);
                        return isEncrypted;
                    }
                case EntryTypes.Blob:
                    {
                        ParseBlobEntryPayload_(
                            entryIndex,
                            eventData,
                            offset,
                            payloadSize,
                            sources);
                        return isEncrypted;
                    }
                default:
                    // Version, Unknown and unlisted byte values land here; Parse_ rethrows this
                    // instead of skipping the entry.
                    throw new NotImplementedException(
                        String.Format("Don't know how to parse {0} entry types", entryType));
            }
        }

        private int ParseVersion_(int entryIndex, byte[] eventData, int offset)
        {
            try
            {
                // Reads 4 bytes in machine order; out-of-range offsets surface as
                // BadEncodingException for the Version component.
                return BitConverter.ToInt32(eventData, offset);
            }
            catch (Exception e)
            {
                throw new BadEncodingException(e, offset, entryIndex, EntryTypes.Version);
            }
        }

        [Throws(typeof(BadEncryptionException), "Failed to decrypt payload")]
        private void ParseSymmetricKeyEntryPayload_(
            int entryIndex,
            byte[] eventData,
            int offset,
            int payloadSize,
            bool raw,
            EventSourceDataCollection sources)
        {
            // decrypt session parameters

            SymmetricAlgorithm symmetricKeyProvider;
            CryptoUtils.GetClientEventsSymmetricProviderFromTLS(out symmetricKeyProvider);

            // The IV takes the last BlockSize/8 bytes of the payload and the encrypted key the
            // rest. For example, a 128-bit block and a 272-byte payload give a 256-byte key and a
            // 16-byte IV.
            int encryptedKeySize = payloadSize - symmetricKeyProvider.BlockSize / 8;
            var encryptedKey = new byte[encryptedKeySize];
            Array.Copy(eventData, offset, encryptedKey, 0, encryptedKeySize);

            try
            {
                // Uses the RSA provider taken from the pool in the constructor, with PKCS#1 v1.5
                // padding as in Compile.
                symmetricKeyProvider.Key = symmetricKeyDecryptor_.Decrypt(encryptedKey, false);
            }
            catch (Exception e)
            {
                throw new BadEncryptionException(e, offset, entryIndex, EntryTypes.SymmetricKey);
            }

            // The IV is copied from right after the encrypted key, which is the end of the
            // payload.
            var initVector = new byte[symmetricKeyProvider.BlockSize / 8]; // divide by 8 bits to get block size in bytes (assuming : sizeof(byte) == 1)
            Array.Copy(eventData, offset + encryptedKeySize, initVector, 0, initVector.Length);

            symmetricKeyProvider.IV = initVector;

            // Sets the per-thread flag that DecryptIfEncrypted_ checks before decrypting later
            // entries.
            sessionKeyInstalled_ = true;

            // In raw mode the decrypted key and IV are written back as a K element in the current
            // source's document.
            if (raw)
            {
                XmlElement symKeyElement = sources.Current.Events.CreateElement(Xml.TagSymKey);

                XmlUtils.SetAttributeValue(
                    symKeyElement,
                    Xml.AtrKey,
                    Convert.ToBase64String(symmetricKeyProvider.Key),
                    false);

                XmlUtils.SetAttributeValue(
                    symKeyElement,
                    Xml.AtrIV,
                    Convert.ToBase64String(symmetricKeyProvider.IV),
                    false);

                sources.Current.Events.DocumentElement.AppendChild(symKeyElement);
            }
        }

        [Throws(typeof(BadEncodingException), "Failed to decode (decrypted) event payload")]
        [Throws(typeof(BadEncryptionException), "Failed to decrypt event payload")]
        [Throws(typeof(MissingSessionKeyException), "Session key needed to decrypt payload is missing")]
        private void ParseEventEntryPayload_(
            int entryIndex,
            byte[] eventData,
            int offset,
            int payloadSize,
            bool isEncrypted,
            EventSourceDataCollection sources)
        {
            byte[] messageBytes;
            int payloadOffset, decodingSize;
            // Plaintext payloads are read in place; encrypted ones are decrypted into a new buffer
            // starting at 0.
            DecryptIfEncrypted_(
                entryIndex,
                EntryTypes.Event,
                isEncrypted,
                eventData, offset, payloadSize,
                out messageBytes, out payloadOffset, out decodingSize);

            try
            {
                // Payload bytes are UTF-16 text, matching Encoding.Unicode in Compile.
                string xml_event = Encoding.Unicode.GetString(
                    messageBytes,
                    payloadOffset,
                    decodingSize);

                XmlElement newEvent = null;
                try
                {
                    // Reads the text as an XML fragment through the shared parser context, so the
                    // node belongs to the current source's document and can be appended to it.
                    newEvent = (XmlElement)
                    sources.Current.Events.ReadNode(
                        new XmlTextReader(
                            xml_event,
                            XmlNodeType.Element,
                            xmlParserContext_));
                }
                catch
                {
                    // If the first read fails, control characters, which XML rejects, become '?'
                    // and the read is tried once more; a second failure goes to the outer catch.
                    char[] hex = xml_event.ToCharArray();
                    for (int i = 0; i < hex.Length; ++i)
                        if (char.IsControl(hex[i]))
                            hex[i] = '?';
                    xml_event = new string(hex);

                    newEvent = (XmlElement)
                    sources.Current.Events.ReadNode(
                       new XmlTextReader(
                            xml_event,
                            XmlNodeType.Element,
                            xmlParserContext_));
                }

                // Records the payload's start offset in the blob, not the entry's start, which
                // lies 5 bytes earlier.
                XmlUtils.SetAttributeValue(
                    newEvent,
                    EventOffsetAttributeName,
                    offset.ToString(),
                    false);

                // Records the stored payload length, which for encrypted entries is the ciphertext
                // size rather than the decoded text length.
                XmlUtils.SetAttributeValue(
                    newEvent,
                    EventLengthAttributeName,
                    payloadSize.ToString(),
                    false);

                sources.Current.Events.DocumentElement.AppendChild(newEvent);
            }
            catch (Exception e)
            {
                throw new BadEncodingException(e, offset, entryIndex, EntryTypes.Event);
            }
        }

        [Throws(typeof(BadEncodingException), "Failed to decode blob payload")]
        private void ParseBlobEntryPayload_(
            int entryIndex,
            byte[] eventData,
            int offset,
            int payloadSize,
            EventSourceDataCollection sources)
        {
            try
            {
                // Blob payloads are never decrypted; the raw bytes are Base64-encoded straight
                // from the blob.
                string blob = Convert.ToBase64String(eventData, offset, payloadSize);

                XmlElement blobElement = sources.Current.Events.CreateElement(Xml.TagBlob);
                blobElement.InnerText = blob;

                sources.Current.Events.DocumentElement.AppendChild(blobElement);
            }
            catch (Exception e)
            {
                throw new BadEncodingException(e, offset, entryIndex, EntryTypes.Blob);
            }
        }

        [Throws(typeof(MissingSessionKeyException), "Session key needed to decrypt payload is missing")]
        [Throws(typeof(BadEncryptionException), "Failed to decrypt event payload")]
        private void DecryptIfEncrypted_(
            int entryIndex,
            EntryTypes entryType,
            bool isEncrypted,
            byte[] inBuffer,
            int inOffset,
            int inLength,
            out byte[] outBuffer,
            out int outOffset,
            out int outLength)
        {
            // The unencrypted path returns the input buffer itself with the same offset and
            // length, with no copy.
            if (!isEncrypted)
            {
                outBuffer = inBuffer;
                outOffset = inOffset;
                outLength = inLength;
            }
            else
            {
                // Checked before decrypting, so an encrypted entry on a thread with no installed
                // key fails with this distinct error instead of a decryption error.
                if (!sessionKeyInstalled_)
                    throw new MissingSessionKeyException(inOffset, entryIndex, entryType);

                try
                {
                    SymmetricAlgorithm symmetricKeyProvider;
                    CryptoUtils.GetClientEventsSymmetricProviderFromTLS(out symmetricKeyProvider);
                    // Uses the key and IV that ParseSymmetricKeyEntryPayload_ put on the provider
                    // fetched the same way.
                    outBuffer = BasicCryptoUtils.DecryptMessage(
                        inBuffer, inOffset, inLength,
                        symmetricKeyProvider);

                    outOffset = 0;
                    outLength = outBuffer.Length;
                }
                catch (Exception e)
                {
                    throw new BadEncryptionException(e, inOffset, entryIndex, entryType);
                }
            }
        }

        [Throws(typeof(MissingSessionKeyException), "Session key needed to decrypt payload is missing")]
        [Throws(typeof(BadEncryptionException), "Failed to decrypt event payload")]
        [Throws(typeof(BadEncodingException), "Failed to decode (decrypted) event payload")]
        private void ParseHeaderEntryPayload_(
            int entryIndex,
            byte[] eventData,
            int offset,
            int payloadSize,
            bool isEncrypted,
            bool raw,
            EventSourceDataCollection sources)
        {
            byte[] xmlContent;
            int payloadOffset, decodingSize;
            // The failure type reported from here is Event; a header's decoding errors below are
            // reported as Header.
            DecryptIfEncrypted_(
                entryIndex,
                EntryTypes.Event,
                isEncrypted,
                eventData, offset, payloadSize,
                out xmlContent, out payloadOffset, out decodingSize);

            try
            {
                // The header is UTF-16 XML text, decoded and read like an event payload but
                // without the control-character retry.
                string xml_header = Encoding.Unicode.GetString(
                    xmlContent,
                    payloadOffset,
                    decodingSize);

                XmlElement newHeader = (XmlElement)
                    sources.Current.Events.ReadNode(
                    new XmlTextReader(
                        xml_header,
                        XmlNodeType.Element,
                        xmlParserContext_));

                // Every header attribute is copied in as a string; a later header in the same
                // source would overwrite values with the same name.
                foreach (XmlAttribute attribute in newHeader.Attributes)
                    sources.Current.Header[attribute.Name] = attribute.Value;

                // ClientVersion => ClientVersion & ClientBuildNumber

                bool hasBuildNumber = false;
                // A non-blank build number that is already present is left as is, and no splitting
                // happens.
                if (sources.Current.Header.ContainsKey(Event.Attributes.HeaderClientBuildNumber))
                {
                    var existingBuildNumber =
                        (string)sources.Current.Header[Event.Attributes.HeaderClientBuildNumber];
                    if (existingBuildNumber.Trim().Length > 0)
                        hasBuildNumber = true;
                }

                if (!hasBuildNumber)
                {
                    // The client version attribute must exist at this point; if it doesn't, the
                    // lookup fails and the header becomes a BadEncodingException.
                    var parenthesedClientVersion =
                        (string)sources.Current.Header[Event.Attributes.HeaderClientVersion];

                    int pos1 = parenthesedClientVersion.IndexOf('(');
                    int pos2 = parenthesedClientVersion.IndexOf(')');

                    // Splits a value such as "5.1 (1234)": pos1=4 and pos2=9, so the version
                    // becomes "5.1" and the build number the 4 characters "1234".
                    if (pos1 != -1 && pos2 != -1)
                    {
                        sources.Current.Header[Event.Attributes.HeaderClientVersion] =
                            parenthesedClientVersion.Substring(0, pos1).Trim();

                        // The length pos2-pos1-1 is negative when ')' comes before '(', which
                        // throws and is wrapped as BadEncodingException.
                        var buildnumberstr = parenthesedClientVersion.Substring(pos1 + 1, pos2 - pos1 - 1);

                        int buildnumber;
                        // A number that parses is stored in its integer form; otherwise the text
                        // between the parentheses is kept. Without parentheses the build number is
                        // set to empty.
                        if (TextUtils.ParseToInt(buildnumberstr, out buildnumber))
                        {
                            // only numbers is ok, as I expect it to be
                            sources.Current.Header[Event.Attributes.HeaderClientBuildNumber] =
                                buildnumber.ToString();
                        }
                        else
                        {
                            // fall back if its not a number, it may change on the client
                            sources.Current.Header[Event.Attributes.HeaderClientBuildNumber] = buildnumberstr;
                        }
                    }
                    else
                    {
                        // can happen on old clients if we do not have events with build numbers
                        sources.Current.Header[Event.Attributes.HeaderClientBuildNumber] =
                            String.Empty;
                    }
                }

                //
                // raw=true so eventSource dictionary holds whole header encoding
                //

                if (raw)
                {
                    // In raw mode the header element itself is also added, after its values have
                    // been copied.
                    newHeader = (XmlElement)sources.Current.Events.ImportNode(newHeader, true);
                    sources.Current.Events.DocumentElement.AppendChild(newHeader);
                }
            }
            catch (Exception e)
            {
                throw new BadEncodingException(e, offset, entryIndex, EntryTypes.Header);
            }
        }

        private void FireEntryParsingFailureEvent_(EventsDataFormatException ex)
        {
            // With no subscribers the failure is dropped silently and parsing continues.
            if (entryParsingFailure_ != null)
                entryParsingFailure_(ex);
        }

        /// <summary>
        /// Create a <see cref="ClientEventSource"/> list
        /// from parsed <paramref name="dataSources"/>.
        /// </summary>
        private List<ClientEventSource> CreateEventSourcesFromData_(EventSourceDataCollection dataSources)
        {
            var sources = new List<ClientEventSource>();

            foreach (EventSourceData sourceData in dataSources.Sources)
            {
                // The creator gets the header values only; a source from a header with no
                // following events still produces an entry.
                ClientEventSource newEventSource =
                    sourceCreator_(sourceData.Header);

                // Selects only EV children of the root, so K, H and B elements that raw mode or
                // blobs added are left out.
                XmlNodeList eventNodes = sourceData.Events.DocumentElement.SelectNodes(Xml.TagEvent);
                foreach (XmlElement e in eventNodes)
                    newEventSource.Events.Add(new Event(e));

                sources.Add(newEventSource);
            }

            return sources;
        }

        private int ParseVersion_(
            ref byte[] eventsData,
            int offset,
            int entryIndex)
        {
            int version = ParseVersion_(entryIndex, eventsData, offset);

            // Data recognized as the older version-2 layout is replaced with a reformatted array
            // and treated as version 2, whatever the 4 bytes said.
            if (EventUtils.IsVersion2ClientEventsData(eventsData))
            {
                eventsData = EventUtils.ReformatVersion2ClientEventsData(eventsData);
                version = 2;
            }

            // Accepts 1 through the current Version, so Parse reads older versions while Compile
            // writes only the current one.
            if (version <= 0 ||
                version > Version)
                throw new UnsupportedVersionException(version);

            return version;
        }
        #endregion

        #region Enums

        /// <summary>
        /// Stored as the single type byte of each entry, so the numeric values are part of the
        /// binary format: SymmetricKey is 0, and each following member is one higher.
        /// </summary>
        public enum EntryTypes : byte
        {
            SymmetricKey = 0,
            Event,
            Version,
            Header,
            Blob,
            Unknown
        }
        #endregion

        #region Constructor

        public ClientEventsParser(
            RSACryptoServiceProviderPool pool,
            EventSourceCreator sourceCreator)
        {
            ArgumentGuard.NotNull(pool);
            ArgumentGuard.NotNull(sourceCreator);

            // BitConverter follows machine byte order, and the blob format depends on the
            // little-endian layout used when the data was written.
            if (!BitConverter.IsLittleEndian)
                throw new NotImplementedException(
                    "Current implementation does not support big-endian architectures");

            pool_ = pool;
            sourceCreator_ = sourceCreator;

            // This provider encrypts session keys in Compile and decrypts them when parsing; it
            // belongs to this instance until Dispose.
            symmetricKeyDecryptor_ = pool_.GetProvider();
            sessionKeyInstalled_ = false;

            // Fragment context shared by every ReadNode call, with an empty xml:lang and UTF-16
            // encoding.
            xmlParserContext_ = new XmlParserContext(
                null, null, string.Empty, XmlSpace.None, Encoding.Unicode);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Written by Compile and the upper bound ParseVersion_ accepts.
        /// </summary>
        public const int Version = 6;

        private const int ExpectedEventsPerDataBuffer_ = 50;

        private const int EntryTypeComponentSizeInBytes_ = 1;
        private const int EntryPayloadSizeComponentSizeInBytes_ = 4;
        private const int VersionEntrySizeInBytes_ = 4;

        private RSACryptoServiceProvider symmetricKeyDecryptor_;

        /// <summary>
        /// Per thread, so it is shared by every parser instance on a thread; Compile and Parse_
        /// both reset it before use.
        /// </summary>
        [ThreadStatic]
        private static bool sessionKeyInstalled_;

        // internal implementations:

        private XmlParserContext xmlParserContext_;
        private RSACryptoServiceProviderPool pool_;
        private EventSourceCreator sourceCreator_;

        public delegate ClientEventSource EventSourceCreator(IDictionary<string, object> dictionary);

        #endregion

        public void Dispose()
        {
            // Returns the RSA provider taken in the constructor to the pool, after which the
            // instance must not compile or parse again.
            pool_.ReturnProvider(symmetricKeyDecryptor_);
        }
    }
}
