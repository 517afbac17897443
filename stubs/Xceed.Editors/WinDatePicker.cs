// Stand-in for Xceed's Windows Forms editors library (Xceed.Editors): a date editor and its drop-down calendar.

using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Xceed.Editors
{
    /// <summary>
    /// A text editor holding a date; its drop-down button opens a calendar.
    /// </summary>
    public class WinDatePicker : WinTextBoxBase
    {
        private readonly WinCalendar calendar_;
        private ToolStripDropDown dropDown_;
        private DateTime value_ = DateTime.Today;

        /// <summary>Raised when Value changes.</summary>
        public event EventHandler ValueChanged;

        /// <summary>Creates a date editor showing today.</summary>
        public WinDatePicker()
        {
            MinValue = DateTime.MinValue;
            MaxValue = DateTime.MaxValue;
            DisplayFormatSpecifier = "d";
            EditFormatSpecifier = "d";
            calendar_ = new WinCalendar();
            calendar_.DateChosen += delegate
            {
                if (calendar_.SelectedDate.HasValue)
                {
                    Value = calendar_.SelectedDate.Value.Date + value_.TimeOfDay;
                }
                if (dropDown_ != null) { dropDown_.Close(); }
            };
            CreateDefaultDropDownButton();
            TextBoxArea.Leave += delegate { Parse_(); };
            ShowValue_();
        }

        /// <summary>The calendar the drop-down shows.</summary>
        public WinCalendar DropDownControl
        {
            get { return calendar_; }
        }

        /// <summary>The format the date shows in.</summary>
        public string DisplayFormatSpecifier { get; set; }

        /// <summary>The format the date is typed in.</summary>
        public string EditFormatSpecifier { get; set; }

        /// <summary>The earliest date taken.</summary>
        public DateTime MinValue { get; set; }

        /// <summary>The latest date taken.</summary>
        public DateTime MaxValue { get; set; }

        /// <summary>The date, kept between MinValue and MaxValue.</summary>
        public DateTime Value
        {
            get { return value_; }
            set
            {
                DateTime v = value < MinValue ? MinValue : value > MaxValue ? MaxValue : value;
                bool changed = v != value_;
                value_ = v;
                ShowValue_();
                if (changed && ValueChanged != null)
                {
                    ValueChanged(this, EventArgs.Empty);
                }
            }
        }

        private void ShowValue_()
        {
            TextBoxArea.Text = value_.ToString(DisplayFormatSpecifier, CultureInfo.CurrentCulture);
        }

        private void Parse_()
        {
            DateTime parsed;
            if (DateTime.TryParse(TextBoxArea.Text, CultureInfo.CurrentCulture, DateTimeStyles.None, out parsed))
            {
                Value = parsed.Date + value_.TimeOfDay;
            }
            else
            {
                ShowValue_();
            }
        }

        /// <summary>Opens the calendar on the date.</summary>
        protected override void OnDropDownButtonClick()
        {
            if (!Enabled)
            {
                return;
            }
            if (dropDown_ == null)
            {
                dropDown_ = new ToolStripDropDown();
                dropDown_.Padding = Padding.Empty;
                ToolStripControlHost host = new ToolStripControlHost(calendar_);
                host.Margin = Padding.Empty;
                dropDown_.Items.Add(host);
            }
            calendar_.SelectedDate = value_;
            calendar_.FirstMonth = new DateTime(value_.Year, value_.Month, 1);
            dropDown_.Show(this, new Point(0, Height));
        }

        /// <summary>Ends a batch of designer settings: shows the date in its format.</summary>
        public override void EndInit()
        {
            ShowValue_();
        }
    }

    /// <summary>
    /// The header of a calendar month: buttons to go to the previous and next month, and the title.
    /// </summary>
    public class MonthHeader
    {
        internal MonthHeader()
        {
            PreviousButton = new WinButton(new ButtonType(ButtonBackgroundImageType.Standard, ButtonImageType.ScrollLeft));
            NextButton = new WinButton(new ButtonType(ButtonBackgroundImageType.Standard, ButtonImageType.ScrollRight));
            TitleButton = new WinButton();
            Height = 17;
        }

        /// <summary>The button that shows the previous month.</summary>
        public WinButton PreviousButton { get; private set; }

        /// <summary>The button that shows the next month.</summary>
        public WinButton NextButton { get; private set; }

        /// <summary>The month's title.</summary>
        public WinButton TitleButton { get; private set; }

        /// <summary>The height of the header.</summary>
        public int Height { get; set; }
    }

    /// <summary>
    /// The row of week day names of a calendar.
    /// </summary>
    public class WeekDaysHeader
    {
        /// <summary>The names shown, Sunday first.</summary>
        public string[] DayNames { get; set; } = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames;

        /// <summary>The day the weeks start on.</summary>
        public DayOfWeek FirstDayOfWeek { get; set; } = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;

        /// <summary>The font of the names.</summary>
        public Font Font { get; set; } = Control.DefaultFont;
    }

    /// <summary>
    /// A month calendar: the header buttons move between months, a click on a day chooses it,
    /// Today chooses today and None chooses no date.
    /// </summary>
    public class WinCalendar : Control, ISupportInitialize
    {
        private DateTime firstMonth_ = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

        /// <summary>Raised when a date (or none) is chosen.</summary>
        public event EventHandler DateChosen;

        /// <summary>Creates a calendar on the current month.</summary>
        public WinCalendar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw, true);
            BackColor = SystemColors.Window;
            MonthHeader = new MonthHeader();
            WeekDaysHeader = new WeekDaysHeader();
            Margins = new Margins(1, 1, 1, 17);
            CurrentDate = DateTime.Today;
            TodayButton = new WinButton { Text = "Today", Size = new Size(60, 17) };
            NoneButton = new WinButton { Text = "None", Size = new Size(60, 17) };
            MonthHeader.PreviousButton.Click += delegate { FirstMonth = FirstMonth.AddMonths(-1); };
            MonthHeader.NextButton.Click += delegate { FirstMonth = FirstMonth.AddMonths(1); };
            TodayButton.Click += delegate { SelectedDate = DateTime.Today; Choose_(); };
            NoneButton.Click += delegate { SelectedDate = null; Choose_(); };
            Controls.Add(TodayButton);
            Controls.Add(NoneButton);
            Size = new Size(180, 160);
        }

        /// <summary>The month header.</summary>
        public MonthHeader MonthHeader { get; private set; }

        /// <summary>The week day names.</summary>
        public WeekDaysHeader WeekDaysHeader { get; private set; }

        /// <summary>The button that chooses today.</summary>
        public WinButton TodayButton { get; private set; }

        /// <summary>The button that chooses no date.</summary>
        public WinButton NoneButton { get; private set; }

        /// <summary>The space around the month; the bottom margin holds the Today and None buttons.</summary>
        public Margins Margins { get; set; }

        /// <summary>The date marked as today.</summary>
        public DateTime CurrentDate { get; set; }

        /// <summary>The chosen date, or null.</summary>
        public DateTime? SelectedDate { get; set; }

        /// <summary>The month shown.</summary>
        public DateTime FirstMonth
        {
            get { return firstMonth_; }
            set { firstMonth_ = new DateTime(value.Year, value.Month, 1); Invalidate(); }
        }

        private Rectangle DaysArea_
        {
            get
            {
                int top = Margins.Top + MonthHeader.Height + WeekDaysHeader.Font.Height + 2;
                return Rectangle.FromLTRB(Margins.Left, top, Width - Margins.Right, Height - Margins.Bottom);
            }
        }

        private DateTime FirstCell_
        {
            get { return firstMonth_.AddDays(-(((int)firstMonth_.DayOfWeek - (int)WeekDaysHeader.FirstDayOfWeek + 7) % 7)); }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            int y = Height - Margins.Bottom + 1;
            TodayButton.SetBounds(Margins.Left + 2, y, TodayButton.Width, Math.Max(1, Margins.Bottom - 2));
            NoneButton.SetBounds(Width - Margins.Right - NoneButton.Width - 2, y, NoneButton.Width, Math.Max(1, Margins.Bottom - 2));
            int h = MonthHeader.Height;
            MonthHeader.PreviousButton.SetBounds(Margins.Left, Margins.Top, h, h);
            MonthHeader.NextButton.SetBounds(Width - Margins.Right - h, Margins.Top, h, h);
            MonthHeader.TitleButton.SetBounds(Margins.Left + h, Margins.Top, Math.Max(1, Width - Margins.Left - Margins.Right - 2 * h), h);
            MonthHeader.TitleButton.Text = firstMonth_.ToString("Y", CultureInfo.CurrentCulture);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            MonthHeader.TitleButton.Text = firstMonth_.ToString("Y", CultureInfo.CurrentCulture);
            if (MonthHeader.TitleButton.Parent != this)
            {
                TextRenderer.DrawText(e.Graphics, MonthHeader.TitleButton.Text, Font,
                    new Rectangle(Margins.Left, Margins.Top, Width - Margins.Left - Margins.Right, MonthHeader.Height), ForeColor);
            }
            Rectangle days = DaysArea_;
            int cw = Math.Max(1, days.Width / 7), ch = Math.Max(1, days.Height / 6);
            for (int i = 0; i < 7; i++)
            {
                int day = ((int)WeekDaysHeader.FirstDayOfWeek + i) % 7;
                string name = WeekDaysHeader.DayNames != null && day < WeekDaysHeader.DayNames.Length ? WeekDaysHeader.DayNames[day] : string.Empty;
                TextRenderer.DrawText(e.Graphics, name, WeekDaysHeader.Font,
                    new Rectangle(days.Left + i * cw, days.Top - WeekDaysHeader.Font.Height - 2, cw, WeekDaysHeader.Font.Height), SystemColors.GrayText);
            }
            DateTime d = FirstCell_;
            for (int i = 0; i < 42; i++, d = d.AddDays(1))
            {
                Rectangle cell = new Rectangle(days.Left + (i % 7) * cw, days.Top + (i / 7) * ch, cw, ch);
                if (SelectedDate.HasValue && SelectedDate.Value.Date == d)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Highlight, cell);
                }
                else if (CurrentDate.Date == d)
                {
                    e.Graphics.DrawRectangle(SystemPens.Highlight, cell.X, cell.Y, cell.Width - 1, cell.Height - 1);
                }
                Color color = SelectedDate.HasValue && SelectedDate.Value.Date == d ? SystemColors.HighlightText
                    : d.Month == firstMonth_.Month ? ForeColor : SystemColors.GrayText;
                TextRenderer.DrawText(e.Graphics, d.Day.ToString(CultureInfo.CurrentCulture), Font, cell, color);
            }
            base.OnPaint(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            Rectangle days = DaysArea_;
            if (!days.Contains(e.Location))
            {
                return;
            }
            int cw = Math.Max(1, days.Width / 7), ch = Math.Max(1, days.Height / 6);
            int index = Math.Min(6, (e.Y - days.Top) / ch) * 7 + Math.Min(6, (e.X - days.Left) / cw);
            SelectedDate = FirstCell_.AddDays(index);
            Choose_();
        }

        private void Choose_()
        {
            Invalidate();
            if (DateChosen != null)
            {
                DateChosen(this, EventArgs.Empty);
            }
        }

        /// <summary>Starts a batch of designer settings.</summary>
        public void BeginInit()
        {
        }

        /// <summary>Ends a batch of designer settings.</summary>
        public void EndInit()
        {
        }
    }
}
