/*
 * Shows incident text in a read-only rich text box, loaded from a UTF-8 file, given as plain text
 * or given as RTF, and marks it up by selecting ranges and setting their colors and font.
 * HighlightHits paints hits with the highlight font and color and keeps their adjusted ranges, so
 * ResetHits can repaint exactly those ranges. FindText, FindNext and SelectLexem paint one current
 * selection in selection colors; _currentSelectedLocation and _currentSelectedLength remember it
 * so the next one, or a click on the control, can undo it. Plain text over a set length is cut to
 * a preview with a link that calls a delegate. Print renders a character range onto a printer page
 * through the native control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using Caltavex.Common.Events.Inspector;
using Caltavex.Utils.Resources;
using Caltavex.Utils;

namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer.FileViewing
{
	public class RichTextViewer : RichTextBox, IDataViewer
	{
	    private System.Resources.ResourceManager _resourceMgr;

		#region Inner Classes

	    public abstract class Strings
        {
            public const string OpenError = "RichTextViewer_FileOpenError";
        }

	    #endregion

		#region Fields
	    /// <summary>
	    /// Ranges painted by HighlightHits, already in the control's own positions, kept so
	    /// ResetHits can restore them.
	    /// </summary>
	    private List<AnnotationInfo> _higlightedLexems;
		private Color _highlightForeColor;
		private Color _highlightBackColor;
		private FontStyle _higlightStyle;
		private Font _highLightFont;
		/// <summary>
		/// A value of -1 in both this field and _currentSelectedLength means no search selection is
		/// painted; ShowText and _ClearSelectionHighlight set this state.
		/// </summary>
		private int _currentSelectedLocation;
		private int _currentSelectedLength;
		private string _originalText;
		/// <summary>
		/// Fore color given back to the current search selection when its painting is undone: Black
		/// by default, or the highlight color when that range is also a hit.
		/// </summary>
		private Color _currentSelectionPreviousColor;
		private Color _selectionBackColor;
		private Color _selectionForeColor;
		/// <summary>
		/// CFM_LINK in dwMask tells EM_SETCHARFORMAT to apply the link bit, CFE_LINK in dwEffects
		/// turns it on, and SCF_SELECTION limits the change to the selected text.
		/// </summary>
		private const uint CFE_LINK = 0x20;
		private const uint CFM_LINK = 0x20;
		private const int SCF_SELECTION = 0x1;
		private const int WM_USER = 0x400;
		private const int EM_FORMATRANGE = (WM_USER + 57);
		private const int EM_SETCHARFORMAT = (WM_USER + 68);
		/// <summary>
		/// Plain text longer than this is replaced by a preview and link. It starts at
		/// int.MaxValue, so no text is cut until SetLengthLimitation is called.
		/// </summary>
		private int _totalTextLimitation; 
		private int _promoTextLength;
		private string _linkText;
		private LinkDelegate _linkClicked;
		private object _lock;
		#endregion

		#region P/Invokes
		[DllImport("USER32.dll", EntryPoint = "SendMessage")]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);
		/// <summary>
		/// Scales hundredths of an inch, the unit of PrintPageEventArgs bounds, to twips, the unit
		/// EM_FORMATRANGE expects: one inch is 100 * 14.4 = 1440 twips.
		/// </summary>
		private const double anInch = 14.4;

		[StructLayout(LayoutKind.Sequential)]
		private struct FORMATRANGE
		{
			public IntPtr hdc;
			public IntPtr hdcTarget;
			public RECT rc;
			public RECT rcPage;
			public CHARRANGE chrg;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct CHARRANGE
		{
			public int cpMin;
			public int cpMax;
		}

		[StructLayout(LayoutKind.Sequential)]
			private struct CHARFORMAT2_STRUCT
		{
			/// <summary>
			/// Must hold the structure's size so the control knows which format structure it
			/// receives; fields are laid out sequentially in declared order for the native call.
			/// </summary>
			public UInt32 cbSize;
			public UInt32 dwMask;
			public UInt32 dwEffects;
			public Int32 yHeight;
			public Int32 yOffset;
			public Int32 crTextColor;
			public byte bCharSet;
			public byte bPitchAndFamily;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public char[] szFaceName;
			public UInt16 wWeight;
			public UInt16 sSpacing;
			public int crBackColor;
			public int lcid;
			public Int32 dwReserved;
			public Int16 sStyle;
			public Int16 wKerning;
			public byte bUnderlineType;
			public byte bAnimation;
			public byte bRevAuthor;
			public byte bReserved1;
		}
		#endregion
		
		public RichTextViewer()
		{
			// Read before BackColor is changed below, so the highlight back color is the control's
			// initial back color, not WhiteSmoke.
			_highlightBackColor = BackColor;
			_highlightForeColor = Color.Blue;
			_highLightFont = new Font(Font, FontStyle.Bold | FontStyle.Underline);
			_higlightedLexems = new System.Collections.Generic.List<AnnotationInfo>();
			ReadOnly = true;
			BackColor = Color.WhiteSmoke;
			_selectionBackColor = Color.DarkBlue;
			_selectionForeColor = Color.White;
			_currentSelectionPreviousColor = Color.Black;
			_lock = new object();
			_totalTextLimitation = int.MaxValue;
			_promoTextLength = int.MaxValue;
			_linkText = string.Empty;
			// Focusing or clicking the control removes the painting of the current search
			// selection.
			Enter += RichTextViewer_Enter;
			Click += RichTextViewer_Enter;
		
		}

		#region IDataViewer Members

		public bool ShowFile(string filePath)
		{
			// Old hit ranges are dropped without repainting, because loading replaces both the
			// text and its formatting.
			_higlightedLexems.Clear();
			return _LoadTextFromFile(filePath);
		}

		public bool ShowText(string text)
		{
            ArgumentGuard.NotNullOrEmpty(text);
			Clear();
			// Removes any bold or underline left in the control font, so the new text starts
			// regular.
			Font = new Font(Font, FontStyle.Regular);

			// The preview is _promoTextLength characters plus '\n', with the link at the end of
			// the control's Text. OriginalText then holds the preview and link, not the full text.
			if (text.Length > _totalTextLimitation)
			{
				var promoText = TextUtils.TrimText(text, _promoTextLength) + '\n';
				promoText.PadRight(_linkText.Length);
				Text = promoText; 
				// The link goes at Text.Length, after the '\n'. OnLinkClicked later recognises it
				// only by its text matching _linkText.
				_InsertLink(_linkText, Text.Length);
				_originalText = Text;

			}
			else
			{
				Text = text;
				_originalText = text;
			}
			// The old search selection range does not refer to this text, so the marker is reset.
			_currentSelectedLength = -1;
			_currentSelectedLocation = -1;
			return true;
		}

		public void ClearSelection()
		{
			SelectionStart = 0;
			SelectionLength = 0;
			_ClearSelectionHighlight();
		}

        public bool ShowFormattedText(string text)
        {
            ArgumentGuard.NotNullOrEmpty(text);
            // Setting Rtf replaces content and formatting but leaves _originalText as it was, so
            // _CountCRBeforeMatch still works on the last plain or file text.
            Rtf = text;
            return true;
        }

		public string GetCurrentTextFormatted()
		{
			return Rtf;
		}

		/// <summary>
		/// Annotate by index and length
		/// </summary>
        public void Annotate(List<AnnotationInfo> annotationsInfo, Color color, FontStyle style)
		{
		    // One font is built from the control font and the given style and shared by all
		    // ranges. After each range, _Annotate leaves the selection empty at position 0.
		    var newFont = new Font(Font, style);
			foreach (var ann in annotationsInfo)
			{
				_Annotate(ann, color, newFont);
			}
		}

		public void Zoom(int value)
		{
			_SetZoom(value);
		}

		public void SelectLexem(MatchedItemLocation lexem, int count, int offset)
		{
			_SelectLexem(lexem, offset);
		}

		/// <summary>
		/// Highlights the given hits
		/// </summary>
		public void HighlightHits(List<MatchedItemLocation> lexems, int offset)
		{
		    int locationMinus;
			foreach (var lexem in lexems)
			{
                // Shifts the hit left by the '\r' characters found before it. The same shifted
                // location is painted and stored, so ResetHits later repaints exactly this range.
                locationMinus = _CountCRBeforeMatch(lexem, offset);
				_HighlightMatch(lexem, offset - locationMinus);
                _higlightedLexems.Add(new AnnotationInfo(lexem.Location + offset - locationMinus, lexem.Length));
			}
		}

		public void SelectLexem(MatchedItemLocation lexem, int count)
		{
			SelectLexem(lexem,count,0);
		}

		public void HighlightHits(List<MatchedItemLocation> lexems)
		{
			HighlightHits(lexems, 0);
		}

		public int FindText (string phrase, bool matchCase)
		{

			var findOptions=RichTextBoxFinds.None;

			if (matchCase)
			{
				findOptions = RichTextBoxFinds.MatchCase;
			}
			
			// Find searches the whole text from the start. On a hit it selects the match and
			// returns its index; otherwise it returns -1. Only a hit is painted.
			var immediateResult = Find(phrase, findOptions);
			ScrollToCaret();
            if (immediateResult > -1)
            {
                _HighlightCurrentSelection();
            }
			return immediateResult;


		}

		public int FindNext(string phrase, bool matchCase)
		{
					var findOptions = RichTextBoxFinds.None;
					if (matchCase)
					{
						findOptions = RichTextBoxFinds.MatchCase;
					}
					// The search starts at the end of the current selection, so repeated calls
					// step through successive matches.
					var immediateResult = Find(phrase, SelectionStart + SelectionLength, findOptions);
			if (immediateResult > -1)
			{
				_HighlightCurrentSelection();
			}

			ScrollToCaret();
			return immediateResult;
		}

		public void ResetHits()
		{
			// Each stored range gets back the control font and colors, or the selection colors if
			// it is the current search selection.
			foreach (var ann in _higlightedLexems)
			{
				_ResetHighlight(ann);
			}

			_higlightedLexems.Clear();

		}

		public void SetLengthLimitation(int largTextLength, int promoLength, string linkText, LinkDelegate linkClicked)
		{
			// largTextLength is the length above which ShowText cuts plain text, promoLength is
			// the preview length, and linkClicked runs when the link whose text equals linkText is
			// clicked.
			_totalTextLimitation = largTextLength;
			_promoTextLength = promoLength;
			_linkText = linkText;
			_linkClicked = linkClicked;
		}

	    public System.Resources.ResourceManager ResourceMgr
	    {
            set{ _resourceMgr = value; }
            get{ return _resourceMgr; } 
	    }

		public bool RTL
		{
			get
			{
				// RightToLeft.Inherit reads as false here.
				if (RightToLeft == RightToLeft.Yes)
				{
					return true;
				}
				else
				{
					return false;
				}

			}
			set
			{
				if (value)
				{
					RightToLeft = RightToLeft.Yes;
				}
				else
				{
					RightToLeft = RightToLeft.No;
				}
			}
		}

		public Control Control
		{
			get { return (this); }
		}

		public string OriginalText
		{
			get
			{
				return (_originalText);
			}
			set
			{
				_originalText = value;
			}
		}

		public Color HighlightForeColor
		{
			get
			{
				return (_highlightForeColor);
			}
			set
			{
				_highlightForeColor = value;
			}
		}

		public Color HighlightBackColor
		{
			get
			{
				return (_highlightBackColor);
			}
			set
			{
				_highlightBackColor = value;
			}
		}

		public FontStyle HiglightStyle
		{
			get
			{
				return (_higlightStyle);
			}
			set
			{
				_higlightStyle = value;
			}
		}

		public Font HighLightFont
		{
			get
			{
				return (_highLightFont);
			}
			set
			{
				_highLightFont = value;
			}
		}
		

		#endregion

		private void RichTextViewer_Enter(object sender, EventArgs e)
		{
			_ClearSelectionHighlight();
		}

		private bool _LoadTextFromFile(string filePath)
		{
			try
			{
				// Reads the file as UTF-8. On any exception the control shows the localized
				// open-error text, _originalText keeps its previous value and false is returned.
				var fileText = System.IO.File.ReadAllText(filePath, System.Text.Encoding.UTF8);
				Text = fileText;
				_originalText = fileText;
			}
			catch (Exception e)
			{
				_ShowFileViewErrorMessage(e); 
				return (false);
			}

			return (true);
		}

		private void _HighlightCurrentSelection()
		{
			// The selection just made by Find or _SelectLexem is saved, because undoing the old
			// painting moves the selection.
			int tempStartPosition = SelectionStart;
			int tempSelectionLength = SelectionLength;
			
			if (_currentSelectedLocation != -1 && _currentSelectedLength != -1) //reset highlight of previously selected
			{
				SelectionLength = _currentSelectedLength;
				SelectionStart = _currentSelectedLocation;
				SelectionBackColor = BackColor;
				SelectionColor = _currentSelectionPreviousColor;
			}
			SelectionStart = tempStartPosition;
			SelectionLength = tempSelectionLength;

			// The new selection is painted and remembered, and Black is recorded as the fore color
			// to restore when this painting is undone.
			SelectionBackColor = _selectionBackColor;
			SelectionColor = _selectionForeColor;
			_currentSelectionPreviousColor = Color.Black;
			_currentSelectedLength = tempSelectionLength;
			_currentSelectedLocation = tempStartPosition;

			
		}

		private void _ClearSelectionHighlight()
		{
			if (_currentSelectedLocation != -1 && _currentSelectedLength != -1) //reset highlight of previously selected
			{
				// The caret position is saved and restored, so clearing the painting leaves it
				// where the user put it.
				var tempSelectionStart = SelectionStart;
				SelectionStart = _currentSelectedLocation;
				SelectionLength = _currentSelectedLength;
				SelectionBackColor = BackColor;
				SelectionColor = _currentSelectionPreviousColor;
				_currentSelectedLocation = -1;
				_currentSelectedLength = -1;
				SelectionLength = 0;
				SelectionStart = tempSelectionStart;
			}

		}

		private void _ShowFileViewErrorMessage(Exception e)
		{
			Text = LocalizationUtils.GetString(_resourceMgr, Strings.OpenError);
		}

		private void _SetZoom(int value)
		{
			// value is a percentage: 150 gives a ZoomFactor of 1.5.
			ZoomFactor = (float)(value / 100f);
		}

		private void _SelectLexem(MatchedItemLocation lexem, int offset)
		{
            // Applies the same '\r' shift as HighlightHits to map the match into the control's
            // text, then selects it, paints it and scrolls it into view.
            SelectionStart = lexem.Location + offset - _CountCRBeforeMatch(lexem, offset);
            SelectionLength = lexem.Length;
            _HighlightCurrentSelection();
            ScrollToCaret();

        }

		private void _HighlightMatch(MatchedItemLocation lexem, int offset)
		{
			int tempStartPosition = SelectionStart;
			int tempSelectionLength = SelectionLength;
		    SelectionStart = lexem.Location + offset;
		    SelectionLength = lexem.Length;
			
		    SelectionFont = _highLightFont;
		
		    // If this hit is the painted search selection, its selection colors stay, and the
		    // highlight color is stored as the color to restore when that painting is undone.
		    if (_currentSelectedLocation == lexem.Location + offset && _currentSelectedLength == lexem.Length)
			{
				_currentSelectionPreviousColor = _highlightForeColor;
			}
			else
			{
				SelectionColor = _highlightForeColor;
			}
			// The caller's selection is put back, so highlighting does not move it.
			SelectionStart = tempStartPosition;
			SelectionLength = tempSelectionLength;
		}


        /// <summary>
        /// Counts the '\r' characters in _originalText between the block start given by offset and
        /// the match, because the control holds each line break as a single '\n'. The first loop
        /// counts '\r' in indices 0 to offset to place the block start. The second loop counts from
        /// that start (exclusive) up to start plus Location (inclusive). Example: offset 0, text
        /// "a\r\nb\r\nX", Location 6. The '\r' at indices 1 and 4 give 2, and 6 - 2 = 4 is X in
        /// "a\nb\nX".
        /// </summary>
        private int _CountCRBeforeMatch(MatchedItemLocation lexem, int offset)
        {
            int count = 0;

            try
            {
                int initialSelctionStart = lexem.Location;
                int crOffset = 0;
                for (int i = 0; i <= offset; i++)
                {
                    if (_originalText[i] == '\r')
                    {
                        crOffset++;
                    }
                }


                int diffSelection = offset + crOffset;
                for (int i = initialSelctionStart + diffSelection; i > diffSelection; i--)
                {
                    if (_originalText[i] == '\r')
                    {
                        count++;
                    }
                }

            }
            catch { }

            // Any exception, such as an index past the end or a null _originalText, ends the count
            // early, and the count gathered so far is returned.
            return count;
        }

		private void _Annotate(AnnotationInfo ann, Color color, Font font)
		{

			// Afterwards the selection is left empty at 0 instead of restoring the caller's
			// selection.
			SelectionStart = ann.Location;
			SelectionLength = ann.Length;
			SelectionColor = color;
			SelectionFont = font;
			SelectionStart = 0;
			SelectionLength = 0;
		}

		private void _ResetHighlight(AnnotationInfo ann)
		{
			int tempStartPosition = SelectionStart;
			int tempSelectionLength = SelectionLength;
			SelectionStart = ann.Location;
			SelectionLength = ann.Length;
			if (_currentSelectedLocation == ann.Location && _currentSelectedLength == ann.Length)
			{//if selected

				// Keeps the current search selection visible after its hit highlight is removed.
				SelectionColor = _selectionForeColor;
				SelectionBackColor = _selectionBackColor;
			}
			else
			{
				SelectionColor = ForeColor;
				SelectionBackColor = BackColor;
			}
			// Applied in both branches, so the highlight font is removed either way.
			SelectionFont = Font;
			SelectionStart = tempStartPosition;
			SelectionLength = tempSelectionLength;
				

		}

		protected override void OnLinkClicked(LinkClickedEventArgs e)
		{
			base.OnLinkClicked(e);
			
			// Only the preview link runs the delegate; any other link is left to base handling.
			if (e.LinkText == _linkText)
			{
				_linkClicked.Invoke();
			}
		}

		private void _InsertLink(string text, int position)
		{
			if (position < 0 || position > Text.Length)
				throw new ArgumentOutOfRangeException("position");

			// Select the text where the link should be inserted
			SelectionStart = position;
			// Assigning SelectedText inserts the text at the caret. The inserted text is then
			// selected so the link effect applies to it alone.
			SelectedText = text;
			Select(position, text.Length);
			

			// Make the selected text a link
			_SetSelectionStyle(CFM_LINK, CFE_LINK);

			// Deselect the link so we can keep inserting stuff without it becoming a link too
			Select(position + text.Length, 0);
		}

		private void _SetSelectionStyle(uint mask, uint effect)
		{
			CHARFORMAT2_STRUCT cf = new CHARFORMAT2_STRUCT();
			cf.cbSize = (UInt32)Marshal.SizeOf(cf);
			cf.dwMask = mask;
			cf.dwEffects = effect;

			IntPtr wordparam = new IntPtr(SCF_SELECTION);
			// The structure is copied to unmanaged memory for the synchronous SendMessage call and
			// freed right after it returns.
			IntPtr lparam = Marshal.AllocCoTaskMem(Marshal.SizeOf(cf));
			Marshal.StructureToPtr(cf, lparam, false);
			SendMessage(Handle, EM_SETCHARFORMAT, wordparam, lparam);
			Marshal.FreeCoTaskMem(lparam);
		}


		/// <summary>
		/// Renders characters charFrom to charTo into the page's margin area. It returns the index
		/// after the last character that fit, so a PrintPage handler can pass that as the next
		/// charFrom until the whole range is printed.
		/// </summary>
		public int Print(int charFrom, int charTo, PrintPageEventArgs e)
		{
			RECT rectToPrint, rectPage;
			IntPtr hdc;
			FORMATRANGE fmtRange = new FORMATRANGE();
			IntPtr res = IntPtr.Zero;


			rectToPrint.Top = (int)(e.MarginBounds.Top * anInch);
			rectToPrint.Bottom = (int)(e.MarginBounds.Bottom * anInch);
			rectToPrint.Left = (int)(e.MarginBounds.Left * anInch);
			rectToPrint.Right = (int)(e.MarginBounds.Right * anInch);

			rectPage.Top = (int)(e.PageBounds.Top * anInch);
			rectPage.Bottom = (int)(e.PageBounds.Bottom * anInch);
			rectPage.Left = (int)(e.PageBounds.Left * anInch);
			rectPage.Right = (int)(e.PageBounds.Right * anInch);

			// The device context is taken from Graphics for the native call and released before
			// returning; hdcTarget uses the same context for layout.
			hdc = e.Graphics.GetHdc();
			fmtRange.chrg.cpMax = charTo;
			fmtRange.chrg.cpMin = charFrom;
			fmtRange.hdc = hdc;
			fmtRange.hdcTarget = hdc;
			fmtRange.rc = rectToPrint;
			fmtRange.rcPage = rectPage;

			res = IntPtr.Zero;

			var wparam = IntPtr.Zero;
			// A wParam of 1 makes EM_FORMATRANGE draw the text rather than only measure it.
			wparam = new IntPtr(1);
			var lparam = IntPtr.Zero;
			lparam = Marshal.AllocCoTaskMem(Marshal.SizeOf(fmtRange));
			Marshal.StructureToPtr(fmtRange, lparam, false);

			res = SendMessage(Handle, EM_FORMATRANGE, wparam, lparam);
			Marshal.FreeCoTaskMem(lparam);
			e.Graphics.ReleaseHdc(hdc);
			return res.ToInt32();
		}
	}
}
