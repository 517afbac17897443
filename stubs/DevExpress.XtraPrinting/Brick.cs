// Stand-in for DevExpress.XtraPrinting: one printed item of a report document.
namespace DevExpress.XtraPrinting
{
    /// <summary>
    /// A control as printed for one row: its text and the value (the control's Tag at print time)
    /// that handlers of the HTML export read back.
    /// </summary>
    public class Brick
    {
        /// <summary>The printed text.</summary>
        public string Text { get; set; }

        /// <summary>The value carried with the text.</summary>
        public object Value { get; set; }
    }
}
