/*
 * Enumerates the media elements of an XML media list file. The reader only stores the path. Each
 * GetEnumerator call creates a MediaEnumerator, which loads and checks the whole file at once. It
 * then walks the root's child elements one by one, skips non-element nodes, and throws on any
 * element not named media.
 */
using System;
using System.Collections;
using System.Xml;

namespace Caltavex.Backend.Console.Policy {
  /// <summary>
  /// Used to read media list file and lazily materialize it's content
  /// </summary>
  public class LazyMediaListReader : IEnumerable {
    private string _mediaFile;
    
    /// <param name="mediaFile">Media file in Xml format</param>
    public LazyMediaListReader(string mediaFile) {
      if (mediaFile == null) {
        throw new ArgumentNullException("mediaFile");
      }

      _mediaFile = mediaFile;
    }


    public IEnumerator GetEnumerator() {
      return new MediaEnumerator(_mediaFile);
    }   
  }


  /// <summary>
  /// Used to lazily iterate over media list (preset/custom) file
  /// </summary>
  internal class MediaEnumerator : IEnumerator {
    private string _mediaFile;
    private XmlDocument _mediaXml;
    private XmlElement _current;

    public MediaEnumerator(string mediaFile) {
      _mediaFile = mediaFile;
      Reset();
    }


    #region IEnumerator 
    public void Reset() {
      _current = null;

      _mediaXml = new XmlDocument();
      // With a null resolver, the document does not fetch external resources while loading.
      _mediaXml.XmlResolver = null;
      _mediaXml.PreserveWhitespace = false;
      _mediaXml.Load(_mediaFile);
      
      // A wrong root makes Reset throw, so a bad file fails as soon as the enumerator is created.
      if (_mediaXml.DocumentElement.Name != Xml.TagMediaList) {
        throw new ArgumentException("Invalid media list file");
      }
    }


    public object Current {
      get {
        if (_current == null) {
          throw new InvalidOperationException("No current element");
        }
        
        return _current;
      }
    }


    public bool MoveNext() {
      XmlNode node = null;

      if (_current == null) {
        node = _mediaXml.DocumentElement.FirstChild;
      } else {
        node = _current.NextSibling;
      }

      while (node != null && node.NodeType != XmlNodeType.Element) {
        node = node.NextSibling;
      }

      _current = (XmlElement) node;

      if (_current != null) {
        // For example, given mediaList holding media, a comment, then other, the first call
        // returns true. The second call skips the comment and throws FormatException on other.
        if (_current.Name != Xml.TagMedia) {
          throw new FormatException(string.Format("{0} element expected",
                                                  Xml.TagMedia));
        }

        return true;
      }

      return false;
    }
    #endregion

    #region Nested type: Xml
    public abstract class Xml {
      public const string TagMediaList = "mediaList";
      public const string TagMedia = "media";
    }
    #endregion
  }
}
