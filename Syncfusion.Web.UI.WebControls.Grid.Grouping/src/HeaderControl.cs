/*
 * Renders a grid column header as a padded div holding the header text, sometimes wrapped in a
 * one-row borderless table that puts a grouping-button image cell before the text and a sort image
 * cell after it. The owner sets the properties, and then Render merges styles from the enclosing
 * cell, row and table, so the control must sit directly inside a TableCell within a TableRow
 * within a Table. The merged style and the image sources together decide whether the inner table
 * is built. A trimmed copy of the merged style then styles the text cell.
 */
namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Drawing;
    using Syncfusion.Web.UI.WebControls.Tools.Common;
    using Syncfusion.Web.UI.WebControls.Tools.Common.Controls;

    [System.ComponentModel.ToolboxItem(false)]
    internal class HeaderControl : WebControl
    {
        private string text;
        /// <summary>
        /// An empty string means no sort image is drawn; a non-empty value also forces the inner
        /// table.
        /// </summary>
        private string sortingImgSrc = string.Empty;
        private string groupingImgSrc = string.Empty;
        /// <summary>
        /// GroupingBtnId and GroupingBtnOnClick are written only onto the grouping image cell,
        /// which is rendered only when GroupingImgSrc is non-empty.
        /// </summary>
        private string groupingBtnId;
        private string groupingBtnClass;
        private string groupingBtnOnClick;
        /// <summary>
        /// When this is left empty, the text cell gets cursor: default instead of a class.
        /// </summary>
        private string headerTextCssClass = string.Empty;
        private HorizontalAlign horizontalAlign;
        private VerticalAlign verticalAlign;

        internal string Text
        {
            get { return this.text; }
            set { this.text = value; }
        }
        internal string SortingImgSrc
        {
            get { return this.sortingImgSrc; }
            set { this.sortingImgSrc = value; }
        }
        internal string GroupingImgSrc
        {
            get { return this.groupingImgSrc; }
            set { this.groupingImgSrc = value; }
        }
        internal string GroupingBtnId
        {
            get { return this.groupingBtnId; }
            set { this.groupingBtnId = value; }
        }
        internal string GroupingBtnClass
        {
            get { return this.groupingBtnClass; }
            set { this.groupingBtnClass = value; }
        }
        internal string GroupingBtnOnClick
        {
            get { return this.groupingBtnOnClick; }
            set { this.groupingBtnOnClick = value; }
        }
        internal HorizontalAlign HorizontalAlign
        {
            get { return this.horizontalAlign; }
            set { this.horizontalAlign = value; }
        }
        internal VerticalAlign VerticalAlign
        {
            get { return this.verticalAlign; }
            set { this.verticalAlign = value; }
        }
        internal string HeaderTextCssClass
        {
            get { return this.headerTextCssClass; }
            set { this.headerTextCssClass = value; }
        }


        #region Protected function
        /// <summary>
        /// Makes ControlStyle a TableItemStyle, so alignment and wrapping settings can be held
        /// alongside the ordinary style properties.
        /// </summary>
        protected override Style CreateControlStyle()
        {
            return new TableItemStyle();
        }

        #endregion
        /// <summary>
        /// Style.CopyFrom overwrites only the properties set in the source, so copying table, then
        /// row, then cell gives the cell priority: a row with VerticalAlign Top and a cell with
        /// VerticalAlign Bottom yield Bottom. Width and Height are cleared only after the table
        /// copy, so the table's size is not inherited, but a row or cell size still can be. Back
        /// color and CSS class are cleared last, so the header does not repeat the enclosing
        /// element's background or class. The casts throw if the parent chain is not cell, row,
        /// table.
        /// </summary>
        private TableItemStyle ComposeTableItemStyle()
        {
            TableItemStyle itemStyle = new TableItemStyle();
            itemStyle.CopyFrom(((Table)Parent.Parent.Parent).ControlStyle);
            itemStyle.Width = Unit.Empty;
            itemStyle.Height = Unit.Empty;

            itemStyle.CopyFrom(((TableRow)Parent.Parent).ControlStyle);
            itemStyle.CopyFrom(((TableCell)Parent).ControlStyle);

            itemStyle.BackColor = Color.Empty;
            itemStyle.CssClass = string.Empty;
            return itemStyle;
        }

        /// <summary>
        /// Copies the merged style for the text cell but drops vertical alignment and borders, so
        /// the cell neither repeats the outer border nor takes valign from inherited style; any
        /// valign on this cell comes only from the control's own VerticalAlign property in Render.
        /// </summary>
        private TableItemStyle GetTextTableItemStyle(TableItemStyle outerTableStyle)
        {
            TableItemStyle textStyle = new TableItemStyle();
            textStyle.CopyFrom(outerTableStyle);
            textStyle.VerticalAlign = VerticalAlign.NotSet;

            textStyle.BorderColor = Color.Empty;
            textStyle.BorderWidth = 0;
            textStyle.BorderStyle = BorderStyle.NotSet;
			
            return textStyle;
        }

        /// <summary>
        /// The inner table is needed whenever there is an image to place beside the text or the
        /// merged style asks for vertical alignment; for example, no images but VerticalAlign
        /// Middle inherited from the cell still returns true.
        /// </summary>
        private bool NeedInnerTable(TableItemStyle tableStyle)
        {
            if (this.SortingImgSrc != string.Empty || this.GroupingImgSrc != string.Empty || tableStyle.VerticalAlign != VerticalAlign.NotSet)
            {
                return true;
            }
            return false;
        }

        #region Rendering
        /// <summary>
        /// Renders the control to the specified HTML writer.
        /// </summary>
        /// <param name="writer"><see cref="System.Web.UI.HtmlTextWriter"></see> 
        /// that represents the output stream to render HTML content on the client.</param>
        protected override void Render(HtmlTextWriter writer)
        {
            // Attributes for an element are queued on the writer before AddingChildTags is called
            // on its TagInserter, since HtmlTextWriter applies queued attributes to the next begin
            // tag it renders.
            using (TagInserter divTag = new TagInserter(HtmlTextWriterTag.Div, writer, null))
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.PaddingLeft, "3px");
                writer.AddStyleAttribute(HtmlTextWriterStyle.PaddingRight, "3px");

                if (this.CssClass != string.Empty)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, this.CssClass);
                }

                // add the style to the div
                foreach (string key in this.Style.Keys)
                {
                    writer.AddStyleAttribute(key, this.Style[(string)key]);
                }

                // add table parent properties
                if (!this.Height.IsEmpty)
                {
                    // Height is written as a CSS height on the div, so the inner table's 100%
                    // height has a definite box to fill.
                    writer.AddStyleAttribute("height", this.Height.ToString());
                }

                //create a table only when we need to reserve a place both sides of text
                TableItemStyle tableStyle = this.ComposeTableItemStyle();

                if (this.NeedInnerTable(tableStyle))
                {
                    divTag.AddingChildTags();

                    using (TagInserter innerTableTag = new TagInserter(HtmlTextWriterTag.Table, writer, null))
                    {
                        // Zero padding, spacing and border keep the inner table from adding space
                        // or lines around the header content.
                        writer.AddAttribute("cellpadding", "0");
                        writer.AddAttribute("cellspacing", "0");
                        writer.AddAttribute("border", "0");
                        writer.AddStyleAttribute("height", "100%");

                        //add groupig button if needed
                        if (this.GroupingImgSrc != string.Empty)
                        {
                            // Cells go straight into the table with no tr element; the grouping
                            // cell comes first, so the button sits left of the text.
                            innerTableTag.AddingChildTags();

                            using (TagInserter trTag = new TagInserter(HtmlTextWriterTag.Td, writer, null))
                            {
                                writer.AddAttribute("align", "center");
                                writer.AddAttribute("valign", "middle");
                                writer.AddAttribute(HtmlTextWriterAttribute.Id, this.GroupingBtnId);
                                // The id and click handler go on the cell rather than the image,
                                // so a click anywhere in the cell runs GroupingBtnOnClick.
                                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, this.GroupingBtnOnClick);
                                trTag.AddingChildTags();

                                using (new TagInserter(HtmlTextWriterTag.Img, writer, null))
                                {
                                    writer.AddAttribute(HtmlTextWriterAttribute.Src, this.GroupingImgSrc);
                                }
                            }
                        }

                        //add header text
                        TableItemStyle textTableItemStyle = this.GetTextTableItemStyle(tableStyle);
                        innerTableTag.AddingChildTags();

                        using (TagInserter tdAlignTag = new TagInserter(HtmlTextWriterTag.Td, writer, null))
                        {
                            // TableItemStyle adds its style plus its alignment and wrap attributes
                            // here; its vertical alignment was cleared earlier, so the valign
                            // added just below is the only one on this cell.
                            textTableItemStyle.AddAttributesToRender(writer);

                            if (this.VerticalAlign != VerticalAlign.NotSet)
                            {
                                writer.AddAttribute(HtmlTextWriterAttribute.Valign, this.verticalAlign.ToString());
                            }

                            if (this.HeaderTextCssClass != string.Empty)
                            {
                                writer.AddAttribute(HtmlTextWriterAttribute.Class, this.HeaderTextCssClass);
                            }
                            else
                            {
                                // The default cursor is set only when no header class is given, so
                                // a supplied class keeps control of the cursor.
                                writer.AddStyleAttribute("cursor", "default");
                            }
                            tdAlignTag.AddingChildTags();

                            using (TagInserter textDivTag = new TagInserter(HtmlTextWriterTag.Div, writer, null))
                            {
                                writer.Write(this.Text);
                            }
                        }

                        //add spotSort if needed
                        if (this.SortingImgSrc != string.Empty)
                        {
                            // The sort image cell comes last, placing the indicator right of the
                            // text, with a 3px left margin on the image separating them.
                            innerTableTag.AddingChildTags();

                            using (TagInserter trTag = new TagInserter(HtmlTextWriterTag.Td, writer, null))
                            {
                                writer.AddAttribute("align", "center");
                                writer.AddAttribute("valign", "middle");
                                trTag.AddingChildTags();

                                using (new TagInserter(HtmlTextWriterTag.Img, writer, null))
                                {
                                    writer.AddAttribute(HtmlTextWriterAttribute.Src, this.SortingImgSrc);
                                    writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, "3px");
                                }
                            }
                        }

                    }
                }
                else
                {
                    // With no images and no vertical alignment, the text is written directly
                    // inside the padded div.
                    divTag.AddingChildTags();
                    writer.Write(this.Text);
                }
            }
        }
        #endregion


    }

}
