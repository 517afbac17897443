// Stand-in for DevExpress.XtraPrinting: padding of a control, in the units of its Dpi.
namespace DevExpress.XtraPrinting
{
    /// <summary>
    /// The inner space of a control on each side, measured in units of <see cref="Dpi"/> per inch.
    /// </summary>
    public struct PaddingInfo
    {
        /// <summary>Creates a padding of the given sides at the given resolution.</summary>
        public PaddingInfo(int left, int right, int top, int bottom, float dpi)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
            Dpi = dpi;
        }

        /// <summary>Left padding.</summary>
        public int Left { get; set; }

        /// <summary>Right padding.</summary>
        public int Right { get; set; }

        /// <summary>Top padding.</summary>
        public int Top { get; set; }

        /// <summary>Bottom padding.</summary>
        public int Bottom { get; set; }

        /// <summary>Units per inch of the values.</summary>
        public float Dpi { get; set; }
    }
}
