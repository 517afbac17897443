using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.App.UI
{
    /// <summary>
    /// Edits one data label: whether it is added and its text (rich text for e-mail headers and
    /// footers), with buttons that insert the classification-name and sensitivity-level tokens at
    /// the caret. The label is changed only when the dialog closes with OK.
    /// </summary>
    public class DataLabelEditorForm : Form
    {
        private readonly Label description_ = new Label();
        private readonly RadioButton labelRadio_ = new RadioButton();
        private readonly RadioButton noLabelRadio_ = new RadioButton();
        private readonly RichTextBox text_ = new RichTextBox();
        private readonly Button classificationBtn_ = new Button();
        private readonly Button sensitivityBtn_ = new Button();
        private readonly Button okBtn_ = new Button();
        private readonly Button cancelBtn_ = new Button();
        private DataLabel dataLabel_;
        private bool richText_;

        public DataLabelEditorForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Icon = ControlUtils.CompanyIcon;
            ClientSize = new Size(460, 330);
            description_.SetBounds(10, 10, 440, 36);
            labelRadio_.SetBounds(10, 50, 440, 20);
            noLabelRadio_.SetBounds(10, 72, 440, 20);
            text_.SetBounds(28, 96, 422, 150);
            classificationBtn_.SetBounds(28, 252, 160, 26);
            sensitivityBtn_.SetBounds(194, 252, 160, 26);
            okBtn_.SetBounds(290, 294, 75, 26);
            cancelBtn_.SetBounds(375, 294, 75, 26);
            okBtn_.DialogResult = DialogResult.OK;
            cancelBtn_.DialogResult = DialogResult.Cancel;
            AcceptButton = okBtn_;
            CancelButton = cancelBtn_;
            labelRadio_.CheckedChanged += delegate { text_.Enabled = classificationBtn_.Enabled = sensitivityBtn_.Enabled = labelRadio_.Checked; };
            classificationBtn_.Click += delegate { InsertToken_(ClassificationNameToken); };
            sensitivityBtn_.Click += delegate { InsertToken_(SensitivityLevelToken); };
            Controls.AddRange(new Control[] { description_, labelRadio_, noLabelRadio_, text_, classificationBtn_, sensitivityBtn_, okBtn_, cancelBtn_ });
        }

        /// <summary>Fills the title and the button texts.</summary>
        public void Localize(ResourceManager resourceManager)
        {
            Text = LocalizationUtils.GetString(resourceManager, "DataLabelEditorForm_Title");
            classificationBtn_.Text = LocalizationUtils.GetString(resourceManager, "DataLabelEditorForm_InsertClassificationName");
            sensitivityBtn_.Text = LocalizationUtils.GetString(resourceManager, "DataLabelEditorForm_InsertSensitivityLevel");
            okBtn_.Text = LocalizationUtils.GetString(resourceManager, "DataLabelEditorForm_OK");
            cancelBtn_.Text = LocalizationUtils.GetString(resourceManager, "DataLabelEditorForm_Cancel");
        }

        public string Description
        {
            get { return description_.Text; }
            set { description_.Text = value; }
        }

        public string LabelRadioText
        {
            get { return labelRadio_.Text; }
            set { labelRadio_.Text = value; }
        }

        public string NoLabelRadioText
        {
            get { return noLabelRadio_.Text; }
            set { noLabelRadio_.Text = value; }
        }

        /// <summary>The token that stands for the classification name in the text.</summary>
        public string ClassificationNameToken { get; set; }

        /// <summary>The token that stands for the sensitivity level in the text.</summary>
        public string SensitivityLevelToken { get; set; }

        /// <summary>Whether the text is kept as rich text (RTF) rather than plain text.</summary>
        public bool RichText
        {
            get { return richText_; }
            set
            {
                richText_ = value;
                ShowText_();
            }
        }

        /// <summary>The label edited; it shows at once and gets the edits on OK.</summary>
        public DataLabel DataLabel
        {
            get { return dataLabel_; }
            set
            {
                dataLabel_ = value;
                labelRadio_.Checked = value.Enabled;
                noLabelRadio_.Checked = !value.Enabled;
                ShowText_();
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (DialogResult == DialogResult.OK && dataLabel_ != null)
            {
                dataLabel_.Enabled = labelRadio_.Checked;
                dataLabel_.Text = richText_ ? text_.Rtf : text_.Text;
            }
        }

        private void ShowText_()
        {
            if (dataLabel_ == null)
            {
                return;
            }
            string text = dataLabel_.Text ?? string.Empty;
            if (richText_ && text.StartsWith(@"{\rtf"))
            {
                text_.Rtf = text;
            }
            else
            {
                text_.Text = dataLabel_.GetFormat(DataLabel.Formats.RTFWithouNameAndProperties);
            }
        }

        private void InsertToken_(string token)
        {
            text_.SelectedText = token ?? string.Empty;
            text_.Focus();
        }
    }
}
