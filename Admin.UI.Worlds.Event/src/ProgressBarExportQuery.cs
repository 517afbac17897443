/*
 * Exports the events of an event reader client to a Unicode XML file while a modal dialog shows
 * progress. Execute starts ProcessPages_ on a background thread and blocks in ShowDialog. The
 * worker reads pages one at a time and turns each row into an Event. It localizes the event,
 * rewrites its attributes per data source column and writes one line per event between events root
 * tags. After each page it marshals SetProgressBarValue_ to the UI thread, and the Abort button
 * clears threadRun_. The worker closes the form when it ends, and Execute then reports failure
 * through DialogResult.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Threading;

using Caltavex.Common.Events;
using Caltavex.Common.Queries;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils;
using Caltavex.UI.Common.Controls.XP;
using Caltavex.Common.Login;
using Caltavex.Utils.DependencyInjection;
using System.Text;

namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
	public class ProgressBarExportQuery : Form
	{
		#region InvokeMethodsHandling

		private delegate void ExceptionHandler(Exception ex);
		private delegate void NoParamsDelegate_();

		#endregion InvokeMethodsHandling

        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
        private Caltavex.UI.Common.Controls.XP.XpButton abortButton_;
		private System.ComponentModel.IContainer components;
		private Syncfusion.Windows.Forms.Tools.ProgressBarAdv progressBar_;
		private System.Resources.ResourceManager resourceManager_;
		private IEventReaderClient eventReaderClient_;
		private EventLocalizer eventLocalizer_;
		private string filePath_;
		/// <summary>
		/// Zero means all pages; ProcessPages_ later replaces zero with 10, so the bar then only
		/// cycles.
		/// </summary>
		private int numPagesToExport_;
		private DataSource.Types queryType_;
		private int numPagesAlreadyCollected_;
		private bool allPages_;
		/// <summary>
		/// Written on the UI thread and read by the worker only between pages, so an abort lets the
		/// current page finish.
		/// </summary>
		private bool threadRun_ = true;
		private bool exportFailed_;
		private NoParamsDelegate_ setProgressBarValueDelegate_;
		private DataSource dataSource_;
		private EventMappings eventMapper_;
		private Thread thread_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelTitle_;
		private Tracer tracer_;
		private bool hasViewUserInformationRights_;

		private const string EVENTS_ROOT_NAME = "events";
		private const string GMT_POSTFIX_ = "GMT";


		/// <summary>
		/// Only the client and tracer are checked for null; the query type is read from the
		/// client's filter once, here.
		/// </summary>
		public ProgressBarExportQuery(IEventReaderClient eventReaderClient, string filePath, int numPagesToExport, Tracer tracer)
		{
			if (eventReaderClient == null)
				throw new ArgumentNullException("eventReaderClient");

			if (tracer == null)
				throw new ArgumentNullException("tracer");

			InitializeComponent();

			tracer_ = tracer;

			resourceManager_ = LocalizationUtils.OpenResource(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Strings");
			SetLocalizedText_();

			setProgressBarValueDelegate_ = new NoParamsDelegate_(SetProgressBarValue_);

			eventReaderClient_ = eventReaderClient;
			filePath_ = filePath;
			numPagesToExport_ = numPagesToExport;
			allPages_ = (numPagesToExport_ == 0);
			queryType_ = eventReaderClient_.Filter.Type;

			dataSource_ = Query.DatasourceConfig.GetDataSource(queryType_);
			eventMapper_ = new EventMappings(Query.DatasourceConfig);
			eventLocalizer_ = new EventLocalizer(LocalizationUtils.CultureInfo);

			AccessRightsValidator accessRightsValidator = DIUtils.GetComponent<AccessRightsValidator>("AccessRightsValidator");
			// Without these rights, CreateEventFromRow_ drops the UserName and Domain columns from
			// every exported event.
			hasViewUserInformationRights_ =
				 accessRightsValidator.Validate("logs", AccessRights.Rights.OpenFunctionality, false);
		}

		public void Execute()
		{
			// The worker starts before ShowDialog, which blocks until ProcessPages_ closes the
			// form from its finally block; the form's handle is made first, as the worker's
			// Invoke calls need it (a page read at once came before ShowDialog made it).
			CreateHandle();
			thread_ = new Thread(new ThreadStart(ProcessPages_));
			thread_.IsBackground = true;
			thread_.Start();
			ShowDialog();

			// OK is also returned after a user abort, as that path raises no exception.
			DialogResult = exportFailed_ ? DialogResult.Abort : DialogResult.OK;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		    this.components = new System.ComponentModel.Container();
		    this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
		    this.abortButton_ = new Caltavex.UI.Common.Controls.XP.XpButton();
		    this.progressBar_ = new Syncfusion.Windows.Forms.Tools.ProgressBarAdv();
		    this.labelTitle_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
		    ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
		    ((System.ComponentModel.ISupportInitialize)(this.progressBar_)).BeginInit();
		    this.SuspendLayout();
		    // 
		    // gridBagLayout1
		    // 
		    this.gridBagLayout1.ContainerControl = this;
		    this.gridBagLayout1.SetConstraints(this.abortButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(0, 15, 0, 0), 0, 0, false));
		    // 
		    // abortButton_
		    // 
		    this.abortButton_.Location = new System.Drawing.Point(94, 64);
		    this.abortButton_.Name = "_abortButton";
		    this.abortButton_.Size = new System.Drawing.Size(92, 24);
		    this.abortButton_.TabIndex = 6;
		    this.abortButton_.Text = "Abort";
		    this.abortButton_.Click += new System.EventHandler(this.Abort_Click_);
		    // 
		    // progressBar_
		    // 
		    this.progressBar_.BackGradientEndColor = System.Drawing.Color.White;
		    this.progressBar_.BackGradientStartColor = System.Drawing.Color.LightGray;
		    this.progressBar_.BackMultipleColors = new System.Drawing.Color[0];
		    this.progressBar_.BackSegments = false;
		    this.progressBar_.BackTubeEndColor = System.Drawing.Color.White;
		    this.progressBar_.BackTubeStartColor = System.Drawing.Color.LightGray;
		    this.progressBar_.Border3DStyle = System.Windows.Forms.Border3DStyle.Flat;
		    this.progressBar_.BorderColor = System.Drawing.Color.Black;
		    this.gridBagLayout1.SetConstraints(this.progressBar_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
		    this.progressBar_.CustomWaitingRender = false;
		    this.progressBar_.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
		    this.progressBar_.FontColor = System.Drawing.Color.White;
		    this.progressBar_.ForegroundImage = null;
		    this.progressBar_.GradientEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(148)))), ((int)(((byte)(29)))));
		    this.progressBar_.GradientStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(239)))), ((int)(((byte)(210)))));
		    this.progressBar_.Location = new System.Drawing.Point(8, 33);
		    this.progressBar_.MultipleColors = new System.Drawing.Color[0];
		    this.progressBar_.Name = "_progressBar";
		    this.progressBar_.ProgressFallbackStyle = Syncfusion.Windows.Forms.Tools.ProgressBarStyles.Gradient;
		    this.progressBar_.ProgressStyle = Syncfusion.Windows.Forms.Tools.ProgressBarStyles.Gradient;
		    this.progressBar_.SegmentWidth = 12;
		    this.progressBar_.Size = new System.Drawing.Size(264, 16);
		    this.progressBar_.TabIndex = 7;
		    this.progressBar_.Text = "progressBarAdv1";
		    this.progressBar_.TextStyle = Syncfusion.Windows.Forms.Tools.ProgressBarTextStyles.Percentage;
		    this.progressBar_.ThemesEnabled = false;
		    this.progressBar_.TubeEndColor = System.Drawing.Color.Black;
		    this.progressBar_.TubeStartColor = System.Drawing.Color.Red;
		    this.progressBar_.Value = 0;
		    this.progressBar_.WaitingGradientWidth = 400;
		    // 
		    // labelTitle_
		    // 
		    this.labelTitle_.AutoSize = true;
		    this.gridBagLayout1.SetConstraints(this.labelTitle_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
		    this.labelTitle_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		    this.labelTitle_.Location = new System.Drawing.Point(8, 6);
		    this.labelTitle_.Name = "_labelTitle";
		    this.labelTitle_.Size = new System.Drawing.Size(139, 17);
		    this.labelTitle_.TabIndex = 8;
		    this.labelTitle_.Text = "Writing log records...";
		    // 
		    // ProgressBarExportQuery
		    // 
		    this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		    this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
		    this.ClientSize = new System.Drawing.Size(280, 95);
		    this.ControlBox = false;
		    this.Controls.Add(this.labelTitle_);
		    this.Controls.Add(this.progressBar_);
		    this.Controls.Add(this.abortButton_);
		    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		    this.MaximizeBox = false;
		    this.MinimizeBox = false;
		    this.Name = "ProgressBarExportQuery";
		    this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		    this.Text = "ProgressBarExportQuery";
		    ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
		    ((System.ComponentModel.ISupportInitialize)(this.progressBar_)).EndInit();
		    this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Copies each column value as a string into the attribute the mapper names; columns with
		/// no mapping are skipped. A DBNull value becomes an empty string.
		/// </summary>
		private Event CreateEventFromRow_(DataRow row)
		{
			Event newEvent = new Event();
			string attributeName;

			foreach (DataColumn col in row.Table.Columns)
			{

				if (! hasViewUserInformationRights_ && (col.ColumnName.Equals(ClientEventsProperties.UserName.ToString()) || col.ColumnName.Equals(ClientEventsProperties.Domain.ToString())))
					continue;

				attributeName = eventMapper_.GetAttribute(queryType_, col.ColumnName);
				if (attributeName == null)
				{
					continue;
				}

				newEvent[attributeName] = row[col.ColumnName].ToString();
			}
			return newEvent;
		}

		private void SetProgressBarValue_()
		{
			float currentPercentage = 0;
			// The cast makes this a float division, so with 4 pages and none collected the bar
			// shows (0+1)/4 = 25%.
			currentPercentage = (float) (numPagesAlreadyCollected_ + 1) / numPagesToExport_;
			progressBar_.Value = (int) (currentPercentage * 100);
			numPagesAlreadyCollected_ ++;

			// In all-pages mode the count stays below 10, so the bar goes 10%…100% and then starts
			// again at 10%. The page-count test in ProcessPages_ therefore never ends the loop in
			// this mode.
			if (allPages_)
				numPagesAlreadyCollected_ = numPagesAlreadyCollected_ % numPagesToExport_;
		}

		/// <summary>
		/// A row that fails to convert or localize is traced as a warning and skipped, so one bad
		/// row does not end the export.
		/// </summary>
		private void ProcessPage_(DataRowCollection rows, XmlDocument document, StreamWriter streamWriter)
		{
			Event ev = null;
			string localisedEvent = null;

			XmlElement eventsElement = document.CreateElement(Event.EventXmlTag);
			foreach (DataRow row in rows)
			{
				try
				{
					ev = CreateEventFromRow_(row);
					ev = eventLocalizer_.Localize(ev);
					localisedEvent = LocalizeEventColumns_(ev);
				}
				catch (Exception ex)
				{
					tracer_.Warning(ex);

					continue;
				}
				streamWriter.WriteLine("  {0}", localisedEvent);
			}
		}

		/// <summary>
		/// Invisible columns lose their attribute. Visible ones get renamed to the column name,
		/// with "GMT" removed and spaces turned into underscores, e.g. "StartTimeGMT" becomes
		/// "StartTime".
		/// </summary>
		private string LocalizeEventColumns_(Event ev)
		{
			string attributeName = null;
			if (ev == null)
				throw new ArgumentNullException("ev");

			XmlElement eventElement = ev.ToXml();

			bool isGmt;
			// change display/sorting fields
			foreach (DataSourceColumn dataSourceColumn in dataSource_)
			{
                isGmt = false;
				if (dataSourceColumn.Name.EndsWith(GMT_POSTFIX_))
                {
                    isGmt = true;
				}


				attributeName = eventMapper_.GetAttribute(queryType_, dataSourceColumn.Name);

				// Skip mapping removed fields
				if (attributeName == null)
					continue;

				if (! dataSourceColumn.Visible)
				{
					eventElement.RemoveAttribute(attributeName);
				}
				else
				{
					string n = dataSourceColumn.Name;
					if (n.EndsWith(GMT_POSTFIX_))
                    {
						// IndexOf removes the first "GMT", not always the suffix: "GMTOffsetGMT"
						// becomes "OffsetGMT".
						n = n.Remove(n.IndexOf(GMT_POSTFIX_), GMT_POSTFIX_.Length);
					}
                    XmlAttribute outputAttribute = eventElement.OwnerDocument.CreateAttribute(n.Replace(" ", "_"));

					XmlAttribute att = eventElement.Attributes[attributeName];
					// A missing attribute, such as a column skipped for rights or mapping, leaves
					// the column out of the output.
					if (( att != null) && ( att.Value != null ))
					{
						string attValStr = att.Value;
						if (isGmt && !attValStr.Equals(string.Empty))
						{
							// Parsing and output use the current culture; ToLocalTime treats the
							// parsed time, whose kind is unspecified, as UTC.
							outputAttribute.Value = Convert.ToDateTime(attValStr).ToLocalTime().ToString();
						}
						else
						{
							outputAttribute.Value = attValStr;
						}

						eventElement.RemoveAttribute(attributeName);
						// Appending moves the renamed attribute to the end, so renamed attributes
						// follow data source column order.
						eventElement.Attributes.Append(outputAttribute);
					}
				}
			}
			return eventElement.OuterXml;
		}

		private void ProcessPages_()
		{
		    StreamWriter streamWriter = null;
			XmlDocument doc = new XmlDocument();

			if (numPagesToExport_ == 0)
				numPagesToExport_ = 10;

			try
			{
                // Overwrites any existing file and writes UTF-16.
                using (streamWriter = new StreamWriter(filePath_, false, Encoding.Unicode))
                {
                    streamWriter.WriteLine("<{0}>", EVENTS_ROOT_NAME);

                    eventReaderClient_.GetFirstPage();

                    this.ProcessPage_(eventReaderClient_.Data.Rows, doc, streamWriter);
					// Invoke is synchronous, so the page counter is updated before the loop
					// condition reads it.
					this.Invoke(setProgressBarValueDelegate_);

                    while (numPagesAlreadyCollected_ < numPagesToExport_ && eventReaderClient_.HasNextPage && threadRun_)
                    {
						eventReaderClient_.GetNextPage();
						ProcessPage_(eventReaderClient_.Data.Rows, doc, streamWriter);
						this.Invoke(setProgressBarValueDelegate_);
					}
					streamWriter.WriteLine("</{0}>", EVENTS_ROOT_NAME);
				}
			}
			catch (Exception ex)
			{
				tracer_.Error(ex);
				exportFailed_ = true;

				// Only NoItemsToExport is rethrown, on the UI thread; other failures are traced
				// and reported through the dialog result.
				if (ex.GetType() == typeof(SOperationAbortedException))
				{
					SOperationAbortedException e = (SOperationAbortedException)ex;
					Errors erorrType = e.Error;

					if (erorrType == Errors.NoItemsToExport)
						this.BeginInvoke(new ExceptionHandler(ThrowException_), new object[] { ex });
				}

				// Closing xml root element
				try
				{
					// The using block has already disposed the writer, so the file is reopened in
					// append mode to add the closing root tag.
					streamWriter = new StreamWriter(filePath_, true, Encoding.Unicode);
					streamWriter.WriteLine("</{0}>", EVENTS_ROOT_NAME);
                    streamWriter.Close();
				}
				catch (Exception e)
				{
					tracer_.Error(e);
				}
			}
			finally
			{
				// Closing ends ShowDialog in Execute; this Invoke needs the handle that Execute
				// creates.
				this.Invoke(new NoParamsDelegate_(this.Close));
			}
		}

		private void ThrowException_(Exception ex)
		{
			throw ex;
		}

		private void SetLocalizedText_()
		{
			this.Text = LocalizationUtils.GetString(resourceManager_, "ProgressBarExportQuery_FormCaption");
			this.abortButton_.Text = LocalizationUtils.GetString(resourceManager_, "Abort");
			this.labelTitle_.Text = LocalizationUtils.GetString(resourceManager_, "WritingLogRecords");
		}

		private void Abort_Click_(object sender, EventArgs e)
		{
			// Only sets the flag; the worker then writes the closing tag and closes the form
			// normally.
			threadRun_ = false;
		}
	}
}
