// Stand-in for Syncfusion.Shared.Base (Syncfusion Essential Studio for Windows Forms): the card layout manager.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>
    /// How a CardLayout sizes and shows its cards.
    /// </summary>
    public enum CardLayoutMode
    {
        /// <summary>The selected card fills the container; the others are hidden.</summary>
        Fill,
        /// <summary>Same as Fill.</summary>
        Stretch,
        /// <summary>Same as Fill.</summary>
        ShowOnlyActiveCard,
        /// <summary>The container keeps its own size and the selected card fills it; the others are hidden.</summary>
        FixedSize,
        /// <summary>Every card fills the container and stays visible; the selected one is in front.</summary>
        Stack
    }

    /// <summary>
    /// Shows one named control (card) of the container at a time.
    /// </summary>
    public class CardLayout : LayoutManager
    {
        private readonly Dictionary<Control, string> names_ = new Dictionary<Control, string>();
        private string selectedCard_;

        /// <summary>
        /// Creates a card layout.
        /// </summary>
        public CardLayout()
        {
        }

        /// <summary>
        /// Creates a card layout owned by the given components container.
        /// </summary>
        public CardLayout(IContainer container)
            : base(container)
        {
        }

        /// <summary>How the cards are sized and shown.</summary>
        public CardLayoutMode LayoutMode { get; set; }

        /// <summary>
        /// Name of the card shown; the first card named until another is selected.
        /// </summary>
        public string SelectedCard
        {
            get
            {
                return selectedCard_;
            }
            set
            {
                selectedCard_ = value;
                Control card = GetComponentFromName(value);
                if (card != null)
                {
                    card.Visible = true;
                    card.BringToFront();
                }

                Relayout();
            }
        }

        /// <summary>
        /// Gives the control its card name.
        /// </summary>
        public void SetCardName(Control control, string name)
        {
            Register(control);
            names_[control] = name;
            if (selectedCard_ == null)
            {
                selectedCard_ = name;
            }

            Relayout();
        }

        /// <summary>
        /// Shows the named card.
        /// </summary>
        public void Show(string name)
        {
            SelectedCard = name;
        }

        /// <summary>
        /// The card with the given name, or null.
        /// </summary>
        public Control GetComponentFromName(string name)
        {
            foreach (KeyValuePair<Control, string> pair in names_)
            {
                if (pair.Value == name)
                {
                    return pair.Key;
                }
            }

            return null;
        }

        /// <summary>
        /// Forgets the card.
        /// </summary>
        public override void RemoveLayoutComponent(Control control)
        {
            names_.Remove(control);
            base.RemoveLayoutComponent(control);
        }

        /// <summary>
        /// Sizes the cards and shows the selected one.
        /// </summary>
        protected override void Arrange(Rectangle area)
        {
            foreach (Control card in LayoutControls)
            {
                string name;
                if (!names_.TryGetValue(card, out name) || card.Parent != ContainerControl)
                {
                    continue;
                }

                bool selected = name == selectedCard_;
                if (selected || LayoutMode == CardLayoutMode.Stack)
                {
                    card.Bounds = area;
                }

                bool visible = selected || LayoutMode == CardLayoutMode.Stack;
                if (card.Visible != visible)
                {
                    card.Visible = visible;
                }
            }
        }
    }
}
