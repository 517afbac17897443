/*
 * Grid text editor that reports typing. Each control it builds is cloned by the base editor from
 * the template text box, and the handler given to the constructor is attached to that control's
 * text area, so the handler runs on every text change in any editor control.
 */
namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    using System;
    using Xceed.Editors;
    using Xceed.Grid;
    using Xceed.Grid.Editors;

    public class ExpansionTextEditor : TextEditor
    {
        #region privates
        private readonly EventHandler selectedValueChangedHandler_;
        #endregion

        #region Constructor
        public ExpansionTextEditor(WinTextBox templateControl, EventHandler selectedValueChangedHandler)
            : base(templateControl)
        {
            this.selectedValueChangedHandler_ = selectedValueChangedHandler;
        }
        #endregion

        protected override CreateControlMode CreateControlMode
        {
            get
            {
                return (CreateControlMode)2;
            }
        }

        protected override System.Windows.Forms.Control CreateControl()
        {
            WinTextBox textbox = (WinTextBox)base.CreateControl();
            // Subscribed once per created control, so every control this editor builds reports to
            // the same shared handler.
            textbox.TextBoxArea.TextChanged += selectedValueChangedHandler_;
            return textbox;
        }
    }
}
