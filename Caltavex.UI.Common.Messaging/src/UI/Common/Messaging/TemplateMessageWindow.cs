using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Xml;

using Syncfusion.Windows.Forms.Tools;

using Caltavex.Common.Agent.Interfaces;
using Caltavex.UI.Common.Messaging.Controls;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex.UI.Common.Messaging
{
    /// <summary>
    /// A message window that lays its messages out from the template: for each message the
    /// components of the template layout of the wanted kind (subject, labels, links, inputs,
    /// line spaces), then the buttons the template asks for.
    /// </summary>
    public abstract class TemplateMessageWindow : BaseMessageWindow
    {
        private int row_;

        /// <summary>
        /// Creates the window; see <see cref="BaseMessageWindow"/>.
        /// </summary>
        protected TemplateMessageWindow(
            bool disableCloseButton,
            SplitMessagesDelegate splitMessagesDelegate,
            ResourceManager resourceManager,
            WindowTemplate template,
            IAdditionalDataViewer additionalDataViewer,
            Tracer tracer)
            : base(disableCloseButton, splitMessagesDelegate, resourceManager, template, additionalDataViewer, tracer)
        {
            ControlBox = !disableCloseButton;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            XmlElement root = (XmlElement)template.GetConfig();
            Text = Attribute_(root.SelectSingleNode(WindowTemplate.Xml.Common + "/" + WindowTemplate.Xml.Title), WindowTemplate.Xml.text) ?? string.Empty;
            int width;
            fixedWidth_ = Int32.TryParse(Attribute_(root, WindowTemplate.Xml.width), out width);
            if (fixedWidth_)
            {
                ClientSize = new Size(width, ClientSize.Height);
            }
        }

        /// <summary>The template's timeout in seconds; 0 when it has none.</summary>
        protected int Timeout_
        {
            get
            {
                int timeout;
                Int32.TryParse(Attribute_(Template.GetConfig(), WindowTemplate.Xml.timeout), out timeout);
                return timeout;
            }
        }

        /// <summary>
        /// Nothing more to do after a message was added.
        /// </summary>
        protected override void AfterAddMessage_(UserMessage msg)
        {
        }

        /// <summary>
        /// Lays every message out with the template layout of the given kind.
        /// </summary>
        protected override void CreateLayout_(WindowTemplate.LayoutType layoutType)
        {
            SuspendLayout();
            List<Control> old = new List<Control>();
            foreach (Control control in Controls)
            {
                old.Add(control);
            }
            Controls.Clear();
            foreach (Control control in old)
            {
                control.Dispose();
            }
            if (gridBagLayout_ != null)
            {
                gridBagLayout_.Dispose();
            }
            gridBagLayout_ = new GridBagLayout();
            gridBagLayout_.ContainerControl = this;
            row_ = 0;

            XmlNode config = Template.GetConfig();
            Add_(new PictureBox { Image = layoutType == WindowTemplate.LayoutType.SingleMessageBig ? largeLogo_ : smallLogo_, SizeMode = PictureBoxSizeMode.AutoSize }, false);
            foreach (UserMessage msg in messages_)
            {
                XmlNode layout = FindLayout_(config, layoutType);
                if (layout == null)
                {
                    continue;
                }
                foreach (XmlNode component in layout.SelectNodes(WindowTemplate.Xml.Components + "/*"))
                {
                    Control control = CreateComponent_(component, msg);
                    if (control != null)
                    {
                        Add_(control, true);
                    }
                }
            }
            AddButtons_(config);
            ResumeLayout(false);
        }

        /// <summary>
        /// Paints the strip at the top of the window.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.FillRectangle(topStripBrush_, 0, 0, ClientSize.Width, 4);
        }

        private static XmlNode FindLayout_(XmlNode config, WindowTemplate.LayoutType layoutType)
        {
            // Older templates name the full layout Normal or Maximized and the short one Merged or
            // Compact.
            WindowTemplate.LayoutType[] names = layoutType == WindowTemplate.LayoutType.SingleMessageBig
                ? new[] { layoutType, WindowTemplate.LayoutType.Normal, WindowTemplate.LayoutType.Maximized }
                : new[] { layoutType, WindowTemplate.LayoutType.Merged, WindowTemplate.LayoutType.Compact };
            foreach (WindowTemplate.LayoutType name in names)
            {
                XmlNode layout = config.SelectSingleNode(String.Format("{0}[@{1}='{2}']", WindowTemplate.Xml.Layout, WindowTemplate.Xml.type, name));
                if (layout != null)
                {
                    return layout;
                }
            }
            return config.SelectSingleNode(WindowTemplate.Xml.Layout);
        }

        private Control CreateComponent_(XmlNode component, UserMessage msg)
        {
            string text = Attribute_(component, WindowTemplate.Xml.text) ?? string.Empty;
            string contextItem = Attribute_(component, WindowTemplate.Xml.contextItem);
            if (contextItem != null && msg.ContainsItem(contextItem) && msg[contextItem] != null)
            {
                text = msg[contextItem].ToString();
            }
            string ctlId = Attribute_(component, WindowTemplate.Xml.ctlId);
            switch (component.Name)
            {
                case "subject":
                    return new Label { Text = text, AutoSize = true, MaximumSize = new Size(ClientSize.Width - 20, 0), Font = new Font(Font, FontStyle.Bold) };
                case "label":
                    return new Label { Text = text, AutoSize = true, MaximumSize = new Size(ClientSize.Width - 20, 0) };
                case "lineSpace":
                    return new Label { Text = string.Empty, Height = 8, AutoSize = false };
                case "link":
                    LinkLabel link = new LinkLabel { Text = text, AutoSize = true };
                    string target = Attribute_(component, WindowTemplate.Xml.value);
                    link.LinkClicked += delegate
                    {
                        if (target != null)
                        {
                            System.Diagnostics.Process.Start(target);
                        }
                        else
                        {
                            ShowMoreInfo_();
                        }
                    };
                    return link;
                case "input":
                    return CreateInput_(component, ctlId, msg);
                default:
                    return null;
            }
        }

        private Control CreateInput_(XmlNode component, string ctlId, UserMessage msg)
        {
            if (ctlId == MessageContextItems.ManualClassificationCheckListControlId)
            {
                McCheckList checkList = new McCheckList(ctlId);
                if (msg.ContainsItem(MessageContextItems.ManualClassification))
                {
                    checkList.SetEntries((IList<CheckListEntry>)msg[MessageContextItems.ManualClassification]);
                }
                return checkList;
            }
            XmlNodeList options = component.SelectNodes(WindowTemplate.Xml.Option);
            if (options.Count == 0)
            {
                return new McTextBox(ctlId, Attribute_(component, WindowTemplate.Xml.defaultValue));
            }
            McComboBox combo = new McComboBox(ctlId);
            foreach (XmlNode option in options)
            {
                int index = combo.Items.Add(Attribute_(option, WindowTemplate.Xml.text) ?? Attribute_(option, WindowTemplate.Xml.value));
                if (True_(option, WindowTemplate.Xml.selected))
                {
                    combo.SelectedIndex = index;
                }
            }
            return combo;
        }

        private void AddButtons_(XmlNode config)
        {
            FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.Add(Button_(Attribute_(config, WindowTemplate.Xml.submitButtonText) ?? "OK", DialogResult.OK));
            if (Template.ShowDontReportButton)
            {
                buttons.Controls.Add(Button_(Attribute_(config, WindowTemplate.Xml.dismissButtonText) ?? "Ignore", DialogResult.Ignore));
            }
            if (True_(config, WindowTemplate.Xml.showMoreInfoButton) &&
                messages_.Count > 0 && additionalDataViewer_.CanShow(messages_[0].AdditionalData))
            {
                Button more = Button_(Attribute_(config, WindowTemplate.Xml.moreInfoButtonText) ?? "More Info", DialogResult.None);
                more.Click += delegate { ShowMoreInfo_(); };
                buttons.Controls.Add(more);
            }
            Add_(buttons, false);
        }

        private Button Button_(string text, DialogResult result)
        {
            Button button = new Button { Text = text, DialogResult = result, AutoSize = true };
            if (result == DialogResult.OK)
            {
                AcceptButton = button;
            }
            return button;
        }

        private void Add_(Control control, bool fill)
        {
            Controls.Add(control);
            gridBagLayout_.SetConstraints(control, new GridBagConstraints(0, row_++, 1, 1, 1, 0,
                fill ? AnchorTypes.West : AnchorTypes.East, fill ? FillType.Horizontal : FillType.None, new Insets(10, 4, 10, 4), 0, 0));
        }

        private static bool True_(XmlNode node, string name)
        {
            return String.Equals(Attribute_(node, name), Boolean.TrueString, StringComparison.OrdinalIgnoreCase);
        }

        private static string Attribute_(XmlNode node, string name)
        {
            return node == null ? null : XmlUtils.GetAttributeValue((XmlElement)node, name, false);
        }
    }
}
