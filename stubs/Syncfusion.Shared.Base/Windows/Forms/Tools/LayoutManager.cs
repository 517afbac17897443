// Stand-in for Syncfusion.Shared.Base (Syncfusion Essential Studio for Windows Forms): the layout managers' base.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>
    /// A control that tells layout managers the sizes it wants.
    /// </summary>
    public interface IProvideLayoutInformation
    {
        /// <summary>The smallest size the control can work with.</summary>
        Size MinimumSize { get; }

        /// <summary>The size the control would like to have.</summary>
        Size PreferredSize { get; }
    }

    /// <summary>
    /// Lets the host give a layout manager the size of one of its controls.
    /// </summary>
    public class ProvideLayoutInformationEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the request for the given control.
        /// </summary>
        public ProvideLayoutInformationEventArgs(Control control)
        {
            Control = control;
        }

        /// <summary>The control whose size is asked for.</summary>
        public Control Control { get; private set; }

        /// <summary>The size to use, read when Handled is set.</summary>
        public Size Size { get; set; }

        /// <summary>Set when Size holds the answer.</summary>
        public bool Handled { get; set; }
    }

    /// <summary>
    /// Handles ProvideLayoutInformation.
    /// </summary>
    public delegate void ProvideLayoutInformationEventHandler(object sender, ProvideLayoutInformationEventArgs e);

    /// <summary>
    /// Base of the layout managers: positions the child controls of ContainerControl inside its
    /// client area less the margins, each time the container lays out.
    /// </summary>
    public abstract class LayoutManager : Component, ISupportInitialize
    {
        private readonly List<Control> controls_ = new List<Control>();
        private readonly Dictionary<Control, Size> preferred_ = new Dictionary<Control, Size>();
        private readonly Dictionary<Control, Size> minimum_ = new Dictionary<Control, Size>();
        private readonly Dictionary<Control, Size> initial_ = new Dictionary<Control, Size>();
        private Control container_;
        private int horzNearMargin_;
        private int horzFarMargin_;
        private int topMargin_;
        private int bottomMargin_;
        private int initCount_;
        private bool inLayout_;

        /// <summary>
        /// Creates a layout manager.
        /// </summary>
        protected LayoutManager()
        {
        }

        /// <summary>
        /// Creates a layout manager owned by the given components container.
        /// </summary>
        protected LayoutManager(IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        /// <summary>
        /// Raised when a control's minimum or preferred size is needed; a handler may give it.
        /// </summary>
        public event ProvideLayoutInformationEventHandler ProvideLayoutInformation;

        /// <summary>
        /// The control whose children are laid out.
        /// </summary>
        public Control ContainerControl
        {
            get
            {
                return container_;
            }
            set
            {
                if (container_ != null)
                {
                    container_.Layout -= Container_Layout_;
                    container_.VisibleChanged -= Container_VisibleChanged_;
                }

                container_ = value;
                if (container_ != null)
                {
                    container_.Layout += Container_Layout_;
                    container_.VisibleChanged += Container_VisibleChanged_;
                }

                Relayout();
            }
        }

        /// <summary>Space kept free at the left of the container.</summary>
        public int HorzNearMargin
        {
            get { return horzNearMargin_; }
            set { horzNearMargin_ = value; Relayout(); }
        }

        /// <summary>Space kept free at the right of the container.</summary>
        public int HorzFarMargin
        {
            get { return horzFarMargin_; }
            set { horzFarMargin_ = value; Relayout(); }
        }

        /// <summary>Space kept free at the top of the container.</summary>
        public int TopMargin
        {
            get { return topMargin_; }
            set { topMargin_ = value; Relayout(); }
        }

        /// <summary>Space kept free at the bottom of the container.</summary>
        public int BottomMargin
        {
            get { return bottomMargin_; }
            set { bottomMargin_ = value; Relayout(); }
        }

        /// <summary>
        /// The controls this manager knows, in the order they were given to it.
        /// </summary>
        public Control[] LayoutControls
        {
            get { return controls_.ToArray(); }
        }

        /// <summary>
        /// Sets the size the layout gives the control when there is room.
        /// </summary>
        public void SetPreferredSize(Control control, Size size)
        {
            Register(control);
            preferred_[control] = size;
            Relayout();
        }

        /// <summary>
        /// Sets the smallest size the layout gives the control.
        /// </summary>
        public void SetMinimumSize(Control control, Size size)
        {
            Register(control);
            minimum_[control] = size;
            Relayout();
        }

        /// <summary>
        /// The preferred size the layout uses for the control.
        /// </summary>
        public Size GetPreferredSize(Control control)
        {
            return GetSize_(control, true);
        }

        /// <summary>
        /// The minimum size the layout uses for the control.
        /// </summary>
        public Size GetMinimumSize(Control control)
        {
            return GetSize_(control, false);
        }

        /// <summary>
        /// Forgets the control; the layout no longer places it.
        /// </summary>
        public virtual void RemoveLayoutComponent(Control control)
        {
            controls_.Remove(control);
            control.SizeChanged -= Control_SizeChanged_;
            preferred_.Remove(control);
            minimum_.Remove(control);
            initial_.Remove(control);
            Relayout();
        }

        /// <summary>
        /// Lays out the container's controls now.
        /// </summary>
        public void LayoutContainer()
        {
            if (container_ == null || inLayout_)
            {
                return;
            }

            inLayout_ = true;
            container_.SuspendLayout();
            try
            {
                Rectangle area = container_.ClientRectangle;
                area = Rectangle.FromLTRB(
                    area.Left + horzNearMargin_,
                    area.Top + topMargin_,
                    Math.Max(area.Left + horzNearMargin_, area.Right - horzFarMargin_),
                    Math.Max(area.Top + topMargin_, area.Bottom - bottomMargin_));
                Arrange(area);
            }
            finally
            {
                container_.ResumeLayout(false);
                inLayout_ = false;
            }
        }

        /// <summary>
        /// Stops laying out until EndInit.
        /// </summary>
        public void BeginInit()
        {
            initCount_++;
        }

        /// <summary>
        /// Lays out again once the last BeginInit is ended.
        /// </summary>
        public void EndInit()
        {
            if (initCount_ > 0 && --initCount_ == 0)
            {
                Relayout();
            }
        }

        /// <summary>
        /// Places the controls inside the given area of the container.
        /// </summary>
        protected abstract void Arrange(Rectangle area);

        /// <summary>
        /// Adds the control to the known controls, keeping its present size as its default size;
        /// a size given to it later, other than by this layout, becomes its default size.
        /// </summary>
        protected void Register(Control control)
        {
            if (!controls_.Contains(control))
            {
                controls_.Add(control);
                initial_[control] = control.Size;
                control.SizeChanged += Control_SizeChanged_;
            }
        }

        private void Control_SizeChanged_(object sender, EventArgs e)
        {
            if (!inLayout_)
            {
                Control control = (Control)sender;
                initial_[control] = control.Size;
                Relayout();
            }
        }

        /// <summary>
        /// Asks the container to lay out again, unless initialization is under way.
        /// </summary>
        protected void Relayout()
        {
            if (container_ != null && initCount_ == 0 && !inLayout_)
            {
                container_.PerformLayout();
            }
        }

        /// <summary>
        /// Whether the control takes part in the layout: it is a child of the container and is
        /// not hidden. While the container itself is not shown, every child counts.
        /// </summary>
        protected bool IsLaidOut(Control control)
        {
            return control.Parent == container_ && (control.Visible || !container_.Visible);
        }

        private Size GetSize_(Control control, bool preferred)
        {
            ProvideLayoutInformationEventArgs args = new ProvideLayoutInformationEventArgs(control);
            if (ProvideLayoutInformation != null)
            {
                ProvideLayoutInformation(this, args);
                if (args.Handled)
                {
                    return args.Size;
                }
            }

            IProvideLayoutInformation info = control as IProvideLayoutInformation;
            if (info != null)
            {
                return preferred ? info.PreferredSize : info.MinimumSize;
            }

            Size size;
            if ((preferred ? preferred_ : minimum_).TryGetValue(control, out size))
            {
                return size;
            }

            // Without a minimum the preferred size is the minimum; without either, the size the
            // control had when the layout first met it.
            if (!preferred && preferred_.TryGetValue(control, out size))
            {
                return size;
            }

            return initial_.TryGetValue(control, out size) ? size : control.Size;
        }

        private void Container_Layout_(object sender, LayoutEventArgs e)
        {
            // As the library, the container's layouts are followed only once it has a window:
            // none while its constructor still builds it.
            if (initCount_ == 0 && container_.IsHandleCreated)
            {
                LayoutContainer();
            }
        }

        private void Container_VisibleChanged_(object sender, EventArgs e)
        {
            Relayout();
        }
    }
}
