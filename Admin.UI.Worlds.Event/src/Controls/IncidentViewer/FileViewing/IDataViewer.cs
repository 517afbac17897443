using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

using Caltavex.Common.Events;
using Caltavex.Common.Events.Inspector;

namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer.FileViewing
{
    /// <summary>
    /// The main interface used by a client in order to show data given as input.
    /// according to desired format.
    /// </summary>
    internal interface IDataViewer
    {
        #region Properties

        /// <summary>
        /// Settable so the caller supplies the resources the viewer localizes with.
        /// </summary>
        System.Resources.ResourceManager ResourceMgr { get; set; }
        /// <summary>
        /// Settable on its own; this contract does not tie it to what ShowText or ShowFormattedText
        /// displays.
        /// </summary>
        String OriginalText { get; set; }
        /// <summary>
        /// Right-to-left display flag, which this contract allows to change at any time.
        /// </summary>
        bool RTL { get; set; }
        /// <summary>
        /// The control a host places on its form to show this viewer.
        /// </summary>
        Control Control { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Displays the given file
        /// </summary>
        /// <param name="filePath">path to file</param>
        /// <returns>true if file path is parable, false otherwise</returns>
        bool ShowFile(String filePath);

        /// <summary>
        /// Displays the given plain text.
        /// </summary>
        /// <param name="text">text to display</param>
        /// <returns>true if success</returns>
        bool ShowText(String text);

        /// <summary>
        /// Displays the given formatted text.
        /// </summary>
        /// <param name="formattedText">text to display</param>
        /// <returns>true if success</returns>
        bool ShowFormattedText(String formattedText);

        /// <summary>
        /// Returns the current content in formatted form, the counterpart of what ShowFormattedText
        /// takes.
        /// </summary>
        String GetCurrentTextFormatted();

        /// <summary>
        /// Zooms in/out
        /// </summary>
        /// <param name="value">zooming progress</param>
        void Zoom(int value);

        /// <summary>
        /// Selects lexem and scrolls 
        /// </summary>
        /// <param name="lexem">starting location of lexem</param>
        /// <param name="count">size of text over lexem</param>
        void SelectLexem(MatchedItemLocation lexem, int count);

        /// <summary>
        /// Selects lexem and scrolls (relative to offset)
        /// </summary>
        /// <param name="lexem">starting location of lexem</param>
        /// <param name="count">size of text over lexem</param>
        /// <param name="offset">bias from current place</param>
        void SelectLexem(MatchedItemLocation lexem, int count, int offset);

        /// <summary>
        /// Annotates lexems provided (just underlines them)
        /// </summary>
        /// <param name="annotationsInfo">lexems to annotate (offset,count)</param>
        /// <param name="color">annotation character color</param>
        /// <param name="style">annotation character style</param>
        void Annotate(List<AnnotationInfo> annotationsInfo, Color color, FontStyle style);

        /// <summary>
        /// Clears selection
        /// </summary>
        void ClearSelection();

        /// <summary>
        /// Highlights all hit words
        /// </summary>
        /// <param name="lexems">locations to highlight</param>
        /// <param name="offset">bias from current place</param>
        void HighlightHits(List<MatchedItemLocation> lexems, int offset);

        /// <summary>
        /// Highlights all hit words (from the begining of the text)
        /// </summary>
        /// <param name="lexems">locations to highlight</param>
        void HighlightHits(List<MatchedItemLocation> lexems);

        /// <summary>
        /// Finds a word in the displayed text
        /// </summary>
        /// <param name="phrase">word to find</param>
        /// <param name="matchCase">match case</param>
        /// <returns>-1 if matching text was not found, start index of matching</returns>
        int FindText(String phrase, bool matchCase);

        /// <summary>
        /// Finds a word in the diplayed text (searches from last find start index)
        /// </summary>
        /// <param name="phrase">word to find</param>
        /// <param name="matchCase">match case</param>
        int FindNext(String phrase, bool matchCase);

        /// <summary>
        /// Reset current find result
        /// </summary>
        void ResetHits();

        /// <summary>
        /// Show only a certain length or promote enterprise
        /// </summary>
        /// <param name="largTextLength">Long text length</param>
        /// <param name="promoLength">Length for free version</param>
        /// <param name="linkText">Test to be shown for link</param>
        void SetLengthLimitation(int largTextLength, int promoLength, String linkText, LinkDelegate linkClicked);

        #endregion
    }

    /// <summary>
    /// Callback for promote in long text
    /// </summary>
    public delegate void LinkDelegate();
}
