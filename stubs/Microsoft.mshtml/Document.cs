// Stand-in for the mshtml interop assembly (Microsoft.mshtml): the document, frame, window and
// element interfaces a hosted browser's DOM offers. Implemented by the browser's document
// object; where the browser offers none, callers see no document.
using System.Collections;

namespace mshtml
{
    /// <summary>An HTML element.</summary>
    public interface IHTMLElement
    {
        /// <summary>The tag name.</summary>
        string tagName { get; }

        /// <summary>The element's markup.</summary>
        string outerHTML { get; }

        /// <summary>The value of an attribute, or null.</summary>
        object getAttribute(string strAttributeName, int lFlags);
    }

    /// <summary>An option of a select element.</summary>
    public interface HTMLOptionElement : IHTMLElement
    {
        /// <summary>Whether the option is selected.</summary>
        bool selected { get; }
    }

    /// <summary>A list of elements.</summary>
    public interface IHTMLElementCollection : IEnumerable
    {
    }

    /// <summary>The frames of a document.</summary>
    public interface FramesCollection
    {
        /// <summary>Number of frames.</summary>
        int length { get; }

        /// <summary>The frame window at an index or of a name.</summary>
        object item(ref object pvarIndex);
    }

    /// <summary>A window (or frame) and its document.</summary>
    public interface IHTMLWindow2
    {
        /// <summary>The window name.</summary>
        string name { get; }

        /// <summary>The window's document.</summary>
        HTMLDocument document { get; }
    }

    /// <summary>A document's element lookups.</summary>
    public interface DispHTMLDocument
    {
        /// <summary>The element of an id, or null.</summary>
        IHTMLElement getElementById(string v);

        /// <summary>The elements of a tag name.</summary>
        IHTMLElementCollection getElementsByTagName(string v);
    }

    /// <summary>An HTML document.</summary>
    public interface HTMLDocument : DispHTMLDocument
    {
        /// <summary>The document's frames.</summary>
        FramesCollection frames { get; }

        /// <summary>Runs a command such as "print".</summary>
        bool execCommand(string cmdID, bool showUI, object value);
    }
}
