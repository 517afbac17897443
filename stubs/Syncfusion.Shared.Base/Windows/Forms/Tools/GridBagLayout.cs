// Stand-in for Syncfusion.Shared.Base (Syncfusion Essential Studio for Windows Forms): the grid-bag layout manager.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>
    /// Where a control sits inside a cell larger than the control. North/South and West/East
    /// are bits: a side not named (or both sides named) centres the control on that axis.
    /// </summary>
    [Flags]
    public enum AnchorTypes
    {
        /// <summary>Centred both ways.</summary>
        Center = 0,
        /// <summary>Top edge.</summary>
        North = 1,
        /// <summary>Bottom edge.</summary>
        South = 2,
        /// <summary>Left edge.</summary>
        West = 4,
        /// <summary>Right edge.</summary>
        East = 8,
        /// <summary>Top left corner.</summary>
        NorthWest = North | West,
        /// <summary>Top right corner.</summary>
        NorthEast = North | East,
        /// <summary>Bottom left corner.</summary>
        SouthWest = South | West,
        /// <summary>Bottom right corner.</summary>
        SouthEast = South | East,
        /// <summary>Same as NorthWest.</summary>
        Northwest = NorthWest,
        /// <summary>Same as North.</summary>
        Top = North,
        /// <summary>Same as South.</summary>
        Bottom = South,
        /// <summary>Same as West.</summary>
        Left = West,
        /// <summary>Same as East.</summary>
        Right = East,
        /// <summary>Same as NorthWest.</summary>
        TopLeft = NorthWest,
        /// <summary>Same as SouthWest.</summary>
        BottomLeft = SouthWest,
        /// <summary>Same as SouthEast.</summary>
        BottomRight = SouthEast,
        /// <summary>Same as SouthWest.</summary>
        LowerLeft = SouthWest,
        /// <summary>Same as SouthEast.</summary>
        LowerRight = SouthEast,
        /// <summary>Same as Center.</summary>
        None = Center,
        /// <summary>Same as Center.</summary>
        Default = Center,
        /// <summary>Same as Center.</summary>
        BaseLineCenter = Center
    }

    /// <summary>
    /// Whether a control is stretched to the size of its cell.
    /// </summary>
    public enum FillType
    {
        /// <summary>The control keeps its preferred size.</summary>
        None = 0,
        /// <summary>The control takes the cell's width.</summary>
        Horizontal = 1,
        /// <summary>The control takes the cell's height.</summary>
        Vertical = 2,
        /// <summary>The control takes the whole cell.</summary>
        Both = Horizontal | Vertical,
        /// <summary>Same as Both.</summary>
        Fill = Both,
        /// <summary>Same as Horizontal.</summary>
        X = Horizontal,
        /// <summary>Same as None: the control's own size.</summary>
        ControlSize = None,
        /// <summary>Same as None.</summary>
        Default = None
    }

    /// <summary>
    /// Space kept free around a control inside its cell.
    /// </summary>
    public struct Insets
    {
        /// <summary>
        /// Creates the insets from the four sides.
        /// </summary>
        public Insets(int left, int top, int right, int bottom)
            : this()
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>Space at the left.</summary>
        public int Left { get; set; }

        /// <summary>Space at the top.</summary>
        public int Top { get; set; }

        /// <summary>Space at the right.</summary>
        public int Right { get; set; }

        /// <summary>Space at the bottom.</summary>
        public int Bottom { get; set; }
    }

    /// <summary>
    /// Where and how a control is placed by a GridBagLayout.
    /// </summary>
    public class GridBagConstraints
    {
        /// <summary>
        /// Constraints for a one-cell control at the first free cell, centred, not stretched.
        /// </summary>
        public GridBagConstraints()
        {
            GridPosX = -1;
            GridPosY = -1;
            CellSpanX = 1;
            CellSpanY = 1;
        }

        /// <summary>
        /// Constraints with every value given.
        /// </summary>
        public GridBagConstraints(int gridPosX, int gridPosY, int cellSpanX, int cellSpanY, double weightX, double weightY,
            AnchorTypes anchor, FillType fill, Insets insets, int ipadX, int ipadY)
            : this(gridPosX, gridPosY, cellSpanX, cellSpanY, weightX, weightY, anchor, fill, insets, ipadX, ipadY, false)
        {
        }

        /// <summary>
        /// Constraints with every value given, and whether they are switched off.
        /// </summary>
        public GridBagConstraints(int gridPosX, int gridPosY, int cellSpanX, int cellSpanY, double weightX, double weightY,
            AnchorTypes anchor, FillType fill, Insets insets, int ipadX, int ipadY, bool isEmpty)
        {
            GridPosX = gridPosX;
            GridPosY = gridPosY;
            CellSpanX = cellSpanX;
            CellSpanY = cellSpanY;
            WeightX = weightX;
            WeightY = weightY;
            Anchor = anchor;
            Fill = fill;
            Insets = insets;
            IpadX = ipadX;
            IpadY = ipadY;
            IsEmpty = isEmpty;
        }

        /// <summary>Column of the control's first cell; negative: the first free column.</summary>
        public int GridPosX { get; set; }

        /// <summary>Row of the control's first cell; negative: the first free row.</summary>
        public int GridPosY { get; set; }

        /// <summary>Number of columns the control spans.</summary>
        public int CellSpanX { get; set; }

        /// <summary>Number of rows the control spans.</summary>
        public int CellSpanY { get; set; }

        /// <summary>Share of extra width given to the control's columns.</summary>
        public double WeightX { get; set; }

        /// <summary>Share of extra height given to the control's rows.</summary>
        public double WeightY { get; set; }

        /// <summary>Where the control sits in a larger cell.</summary>
        public AnchorTypes Anchor { get; set; }

        /// <summary>Whether the control is stretched to its cell.</summary>
        public FillType Fill { get; set; }

        /// <summary>Space kept free around the control.</summary>
        public Insets Insets { get; set; }

        /// <summary>Width added to the control's size.</summary>
        public int IpadX { get; set; }

        /// <summary>Height added to the control's size.</summary>
        public int IpadY { get; set; }

        /// <summary>When set, the layout leaves the control alone.</summary>
        public bool IsEmpty { get; set; }

        internal GridBagConstraints Clone()
        {
            return (GridBagConstraints)MemberwiseClone();
        }
    }

    /// <summary>
    /// Lays controls out on a grid: each control takes the cells its constraints name; column
    /// widths and row heights come from the controls' preferred sizes (their minimum sizes when
    /// the container is too small), and the space left over goes to the columns and rows by
    /// their weights (with no weights, the grid is centred).
    /// </summary>
    public class GridBagLayout : LayoutManager
    {
        private readonly Dictionary<Control, GridBagConstraints> constraints_ = new Dictionary<Control, GridBagConstraints>();

        /// <summary>
        /// Creates a grid-bag layout.
        /// </summary>
        public GridBagLayout()
        {
        }

        /// <summary>
        /// Creates a grid-bag layout owned by the given components container.
        /// </summary>
        public GridBagLayout(IContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// Sets (a copy of) the constraints the control is placed by.
        /// </summary>
        public void SetConstraints(Control control, GridBagConstraints constraints)
        {
            Register(control);
            constraints_[control] = constraints.Clone();
            Relayout();
        }

        /// <summary>
        /// A copy of the control's constraints (default constraints if it has none).
        /// </summary>
        public GridBagConstraints GetConstraints(Control control)
        {
            GridBagConstraints constraints;
            return constraints_.TryGetValue(control, out constraints) ? constraints.Clone() : new GridBagConstraints();
        }

        /// <summary>
        /// Forgets the control and its constraints.
        /// </summary>
        public override void RemoveLayoutComponent(Control control)
        {
            constraints_.Remove(control);
            base.RemoveLayoutComponent(control);
        }

        /// <summary>
        /// The size the grid needs with every control at its preferred size (margins excluded).
        /// </summary>
        public Size PreferredLayoutSize()
        {
            return LayoutSize_(true);
        }

        /// <summary>
        /// The size the grid needs with every control at its minimum size (margins excluded).
        /// </summary>
        public Size MinimumLayoutSize()
        {
            return LayoutSize_(false);
        }

        /// <summary>
        /// Places the controls on the grid inside the area.
        /// </summary>
        protected override void Arrange(Rectangle area)
        {
            List<Item_> items = Items_();
            if (items.Count == 0)
            {
                return;
            }

            int[] widths = Sizes_(items, true, true);
            if (Sum_(widths, 0, widths.Length) > area.Width)
            {
                widths = Sizes_(items, true, false);
            }

            int[] heights = Sizes_(items, false, true);
            if (Sum_(heights, 0, heights.Length) > area.Height)
            {
                heights = Sizes_(items, false, false);
            }

            int left = area.Left + Distribute_(widths, Weights_(items, true), area.Width);
            int top = area.Top + Distribute_(heights, Weights_(items, false), area.Height);

            foreach (Item_ item in items)
            {
                GridBagConstraints c = item.Constraints;
                Rectangle cell = new Rectangle(
                    left + Sum_(widths, 0, item.X) + c.Insets.Left,
                    top + Sum_(heights, 0, item.Y) + c.Insets.Top,
                    Sum_(widths, item.X, item.X + item.SpanX) - c.Insets.Left - c.Insets.Right,
                    Sum_(heights, item.Y, item.Y + item.SpanY) - c.Insets.Top - c.Insets.Bottom);
                Size size = GetPreferredSize(item.Control) + new Size(c.IpadX, c.IpadY);
                int width = (c.Fill & FillType.Horizontal) != 0 ? cell.Width : Math.Min(size.Width, cell.Width);
                int height = (c.Fill & FillType.Vertical) != 0 ? cell.Height : Math.Min(size.Height, cell.Height);
                int x = Align_(cell.X, cell.Width, width, (c.Anchor & AnchorTypes.West) != 0, (c.Anchor & AnchorTypes.East) != 0);
                int y = Align_(cell.Y, cell.Height, height, (c.Anchor & AnchorTypes.North) != 0, (c.Anchor & AnchorTypes.South) != 0);
                item.Control.Bounds = new Rectangle(x, y, Math.Max(0, width), Math.Max(0, height));
            }
        }

        private Size LayoutSize_(bool preferred)
        {
            List<Item_> items = Items_();
            int[] widths = Sizes_(items, true, preferred);
            int[] heights = Sizes_(items, false, preferred);
            return new Size(Sum_(widths, 0, widths.Length), Sum_(heights, 0, heights.Length));
        }

        /// <summary>
        /// The controls taking part, with their cells: controls with fixed cells are placed
        /// first, then each control with a negative position takes the first free cell(s).
        /// </summary>
        private List<Item_> Items_()
        {
            List<Item_> items = new List<Item_>();
            HashSet<Point> used = new HashSet<Point>();
            foreach (Control control in LayoutControls)
            {
                GridBagConstraints c;
                if (constraints_.TryGetValue(control, out c) && !c.IsEmpty && IsLaidOut(control))
                {
                    items.Add(new Item_(control, c));
                }
            }

            foreach (Item_ item in items)
            {
                if (item.X >= 0 && item.Y >= 0)
                {
                    Occupy_(used, item);
                }
            }

            foreach (Item_ item in items)
            {
                if (item.X >= 0 && item.Y >= 0)
                {
                    continue;
                }

                bool fixedX = item.X >= 0;
                bool fixedY = item.Y >= 0;
                int x = Math.Max(0, item.X);
                int y = Math.Max(0, item.Y);
                int rowLength = item.SpanX + Columns_(items);
                for (int n = 1; !IsFree_(used, x, y, item); n++)
                {
                    // Only the free coordinates move: a free row is scanned column by column,
                    // a free column row by row, and with both free the grid in row order.
                    if (!fixedX && !fixedY)
                    {
                        x = n % rowLength;
                        y = n / rowLength;
                    }
                    else if (fixedX)
                    {
                        y++;
                    }
                    else
                    {
                        x++;
                    }
                }

                item.X = x;
                item.Y = y;
                Occupy_(used, item);
            }

            return items;
        }

        private static int Columns_(List<Item_> items)
        {
            int count = 0;
            foreach (Item_ item in items)
            {
                count = Math.Max(count, item.X + item.SpanX);
            }

            return count;
        }

        private static bool IsFree_(HashSet<Point> used, int x, int y, Item_ item)
        {
            for (int i = x; i < x + item.SpanX; i++)
            {
                for (int j = y; j < y + item.SpanY; j++)
                {
                    if (used.Contains(new Point(i, j)))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private static void Occupy_(HashSet<Point> used, Item_ item)
        {
            for (int i = item.X; i < item.X + item.SpanX; i++)
            {
                for (int j = item.Y; j < item.Y + item.SpanY; j++)
                {
                    used.Add(new Point(i, j));
                }
            }
        }

        /// <summary>
        /// Column weights (or row weights): a one-cell control lends its weight to its column;
        /// a spanning control adds what its columns lack to the last of them.
        /// </summary>
        private static double[] Weights_(List<Item_> items, bool horizontal)
        {
            double[] weights = new double[Count_(items, horizontal)];
            foreach (Item_ item in BySpan_(items, horizontal))
            {
                int first = horizontal ? item.X : item.Y;
                int span = horizontal ? item.SpanX : item.SpanY;
                double weight = horizontal ? item.Constraints.WeightX : item.Constraints.WeightY;
                double current = 0;
                for (int i = first; i < first + span; i++)
                {
                    current += weights[i];
                }

                if (weight > current)
                {
                    weights[first + span - 1] += weight - current;
                }
            }

            return weights;
        }

        /// <summary>
        /// Column widths (or row heights) that fit every control at its preferred or minimum
        /// size plus insets and padding. A spanning control's shortfall goes to its columns by
        /// their weights, or to the last column when they have none.
        /// </summary>
        private int[] Sizes_(List<Item_> items, bool horizontal, bool preferred)
        {
            int[] sizes = new int[Count_(items, horizontal)];
            double[] weights = Weights_(items, horizontal);
            foreach (Item_ item in BySpan_(items, horizontal))
            {
                GridBagConstraints c = item.Constraints;
                Size size = preferred ? GetPreferredSize(item.Control) : GetMinimumSize(item.Control);
                int need = horizontal
                    ? size.Width + c.IpadX + c.Insets.Left + c.Insets.Right
                    : size.Height + c.IpadY + c.Insets.Top + c.Insets.Bottom;
                int first = horizontal ? item.X : item.Y;
                int span = horizontal ? item.SpanX : item.SpanY;
                int lack = need - Sum_(sizes, first, first + span);
                if (lack <= 0)
                {
                    continue;
                }

                double total = 0;
                for (int i = first; i < first + span; i++)
                {
                    total += weights[i];
                }

                int given = 0;
                for (int i = first; i < first + span - 1 && total > 0; i++)
                {
                    int share = (int)(lack * weights[i] / total);
                    sizes[i] += share;
                    given += share;
                }

                sizes[first + span - 1] += lack - given;
            }

            return sizes;
        }

        /// <summary>
        /// Gives the space left over (or missing) to the sizes by weight and returns the offset
        /// of the grid: with no weight at all, the grid is centred instead.
        /// </summary>
        private static int Distribute_(int[] sizes, double[] weights, int available)
        {
            int diff = available - Sum_(sizes, 0, sizes.Length);
            double total = 0;
            foreach (double weight in weights)
            {
                total += weight;
            }

            if (total <= 0)
            {
                return diff / 2;
            }

            int given = 0;
            int last = 0;
            for (int i = 0; i < sizes.Length; i++)
            {
                if (weights[i] > 0)
                {
                    int share = (int)(diff * weights[i] / total);
                    sizes[i] += share;
                    given += share;
                    last = i;
                }
            }

            sizes[last] += diff - given;
            for (int i = 0; i < sizes.Length; i++)
            {
                sizes[i] = Math.Max(0, sizes[i]);
            }

            return 0;
        }

        private static int Align_(int start, int room, int size, bool near, bool far)
        {
            if (near && !far)
            {
                return start;
            }

            return far && !near ? start + room - size : start + (room - size) / 2;
        }

        private static int Count_(List<Item_> items, bool horizontal)
        {
            int count = 0;
            foreach (Item_ item in items)
            {
                count = Math.Max(count, horizontal ? item.X + item.SpanX : item.Y + item.SpanY);
            }

            return count;
        }

        private static List<Item_> BySpan_(List<Item_> items, bool horizontal)
        {
            List<Item_> sorted = new List<Item_>(items);
            sorted.Sort((a, b) => horizontal ? a.SpanX.CompareTo(b.SpanX) : a.SpanY.CompareTo(b.SpanY));
            return sorted;
        }

        private static int Sum_(int[] sizes, int from, int to)
        {
            int sum = 0;
            for (int i = from; i < to && i < sizes.Length; i++)
            {
                sum += sizes[i];
            }

            return sum;
        }

        /// <summary>
        /// A control with its constraints and its resolved cells.
        /// </summary>
        private class Item_
        {
            public Item_(Control control, GridBagConstraints constraints)
            {
                Control = control;
                Constraints = constraints;
                X = constraints.GridPosX;
                Y = constraints.GridPosY;
                SpanX = Math.Max(1, constraints.CellSpanX);
                SpanY = Math.Max(1, constraints.CellSpanY);
            }

            public Control Control;
            public GridBagConstraints Constraints;
            public int X;
            public int Y;
            public int SpanX;
            public int SpanY;
        }
    }
}
