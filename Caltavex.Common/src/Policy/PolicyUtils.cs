using System;
using System.Collections;
using System.IO;

using Caltavex.Utils;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The transfer form of published policies: the buffer the policy web service returns (the
    /// encoded payloads with their signatures) and the inflating of a payload.
    /// </summary>
    public static class PolicyUtils
    {
        /// <summary>
        /// One buffer holding the policies: their count, then each payload and its signature,
        /// each preceded by its length. <paramref name="payloads"/> and
        /// <paramref name="signatures"/> (byte arrays) go together by position.
        /// </summary>
        public static byte[] CreatePoliciesPublishBuffer(IList payloads, IList signatures)
        {
            if (payloads == null) throw new ArgumentNullException("payloads");
            if (signatures == null || signatures.Count != payloads.Count) throw new ArgumentException("A signature is needed for each payload", "signatures");
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(payloads.Count);
                for (int i = 0; i < payloads.Count; i++)
                {
                    WriteBytes_(writer, (byte[])payloads[i]);
                    WriteBytes_(writer, (byte[])signatures[i]);
                }
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>Reads a buffer made by <see cref="CreatePoliciesPublishBuffer"/>.</summary>
        public static void ParsePoliciesPublishBuffer(byte[] buffer, out IList signatures, out IList payloads)
        {
            if (buffer == null) throw new ArgumentNullException("buffer");
            signatures = new ArrayList();
            payloads = new ArrayList();
            using (BinaryReader reader = new BinaryReader(new MemoryStream(buffer)))
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    payloads.Add(reader.ReadBytes(reader.ReadInt32()));
                    signatures.Add(reader.ReadBytes(reader.ReadInt32()));
                }
            }
        }

        /// <summary>The policy text of a payload gzipped by the encoding sink, and its size.</summary>
        public static byte[] InflatePolicy(byte[] payload, out int size)
        {
            byte[] inflated = CompressionUtils.DecompressBytes(payload);
            size = inflated.Length;
            return inflated;
        }

        private static void WriteBytes_(BinaryWriter writer, byte[] bytes)
        {
            writer.Write(bytes.Length);
            writer.Write(bytes);
        }
    }
}
