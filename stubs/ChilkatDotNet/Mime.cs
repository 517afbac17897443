// Stand-in for Chilkat's MIME component (Chilkat.Mime): one MIME entity, parsed by MimeKit.
// UnlockComponent is the component's purchase check; the key format is not known here, so every
// key is refused.
using System;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;

namespace Chilkat
{
    /// <summary>A MIME entity: its headers, its parts when multipart, else its body.</summary>
    public class Mime
    {
        private MimeEntity entity_;

        /// <summary>Creates an empty entity.</summary>
        public Mime()
        {
        }

        private Mime(MimeEntity entity)
        {
            entity_ = entity;
        }

        /// <summary>Unlocks the component with a purchased key; no key is accepted.</summary>
        public bool UnlockComponent(string unlockCode)
        {
            return false;
        }

        /// <summary>Loads the entity from a file; false when it can't be parsed.</summary>
        public bool LoadMimeFile(string path)
        {
            try
            {
                entity_ = MimeEntity.Load(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>The value of a header, or null.</summary>
        public string GetHeaderField(string name)
        {
            return entity_.Headers[name];
        }

        /// <summary>An attribute of a Content-Type or Content-Disposition header, or null.</summary>
        public string GetHeaderFieldAttribute(string name, string attrName)
        {
            ParameterList parameters = string.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase) ? entity_.ContentType.Parameters
                : string.Equals(name, "Content-Disposition", StringComparison.OrdinalIgnoreCase) && entity_.ContentDisposition != null ? entity_.ContentDisposition.Parameters
                : null;
            string value;
            return parameters != null && parameters.TryGetValue(attrName, out value) ? value : null;
        }

        /// <summary>All headers as text, one per line.</summary>
        public string GetEntireHead()
        {
            return string.Join("\r\n", entity_.Headers.Select(h => h.Field + ": " + h.Value));
        }

        /// <summary>Whether the entity has parts.</summary>
        public bool IsMultipart()
        {
            return entity_ is Multipart;
        }

        /// <summary>Whether the entity is text.</summary>
        public bool IsText()
        {
            return string.Equals(entity_.ContentType.MediaType, "text", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Number of parts.</summary>
        public int NumParts
        {
            get { Multipart multipart = entity_ as Multipart; return multipart != null ? multipart.Count : 0; }
        }

        /// <summary>A part by index.</summary>
        public Mime GetPart(int index)
        {
            return new Mime(((Multipart)entity_)[index]);
        }

        /// <summary>The charset of the content type.</summary>
        public string Charset
        {
            get { return entity_.ContentType.Charset; }
        }

        /// <summary>The file name of the Content-Disposition header.</summary>
        public string Filename
        {
            get { return entity_.ContentDisposition != null ? entity_.ContentDisposition.FileName : null; }
        }

        /// <summary>The body, transfer-decoded, as text in its charset (the system code page if none).</summary>
        public string GetBodyDecoded()
        {
            TextPart text = entity_ as TextPart;
            if (text != null)
            {
                return text.Text;
            }
            byte[] body = Body_();
            return body == null ? string.Empty : Encoding.Default.GetString(body);
        }

        /// <summary>Writes the transfer-decoded body to a file.</summary>
        public bool SaveBody(string path)
        {
            byte[] body = Body_();
            if (body == null)
            {
                return false;
            }
            File.WriteAllBytes(path, body);
            return true;
        }

        private byte[] Body_()
        {
            MimePart part = entity_ as MimePart;
            if (part == null || part.Content == null)
            {
                return null;
            }
            using (MemoryStream body = new MemoryStream())
            {
                part.Content.DecodeTo(body);
                return body.ToArray();
            }
        }
    }
}
