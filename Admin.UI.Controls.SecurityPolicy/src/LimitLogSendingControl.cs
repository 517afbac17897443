/*
 * Provides a WinForms control for editing a log-sending restriction: a checkbox turns the
 * restriction on, two time pickers give the allowed window, an up-down box gives the number of
 * failed days after which logs may be sent anyway, and a second checkbox extends the restriction
 * to alerts. Each child control's change handler, and each public property setter, raises one of
 * five public events, so a host can track edits without reading the child controls. The send-logs
 * checkbox drives the enabled state of every other input. A static method builds a localized
 * one-line summary from the same values without needing an instance. A grid-bag layout positions
 * the children, and the control resizes itself to the layout's minimum size after construction and
 * after localization.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

using Caltavex.Utils;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Controls.Layout;


namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
	public class LimitLogSendingControl : UserControl, Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation
	{
		/// <summary>
		/// Day range that SetFailureDurationMinMax_ puts on the up-down box during Init_, replacing
		/// the designer's Min 1 and Max 9999999.
		/// </summary>
		private const long MinDurationInDays_ = 1;
		private const long MaxDurationInDays_ = 1000;

		/// <summary>
		/// Format string passed to ScheduleTime.ToString for both ends of the window in the summary
		/// text.
		/// </summary>
		private const string HoursMinutesFormat = "HH:mm";

		/// <summary>
		/// Resource keys, not display text; each is looked up through LocalizationUtils.GetString.
		/// DoNotRestrictLogTransferTime maps to a key with a different name.
		/// </summary>
		private abstract class Strings
		{
			public const string SendLogsCheckBoxText			= "SendLogsCheckBoxText";
			public const string AndLabelText					= "AndLabelText";
			public const string LogFailureLabelText				= "LogFailureLabelText";
			public const string DaysLabelText					= "DaysLabelText";
			public const string ApplyToAlertsLabelText			= "ApplyToAlertsLabelText";
			public const string DoNotRestrictLogTransferTime	= "GlobalPolicyDescription_SendOff";
			public const string ApplyToAlertsLabelTextShort		= "ApplyToAlertsLabelTextShort";
			public const string OrAfterLabelText				= "OrAfterLabelText";
			public const string Comma							= "Comma";
		}

		private Syncfusion.Windows.Forms.Tools.GridBagLayout controlLayout_;
		private LayoutCheckBox cbxSendLogs_;
		private LayoutLabel lblAnd_;
		private LayoutTimeControl timeLowerLimit_;
		private LayoutTimeControl timeUpperLimit_;
		private LayoutCheckBox cbxApplyToAlerts_;
		private LayoutLabel lblDays_;
		private Panel horizontalPlaceHolder_;
		private LayoutLabel lblLogsFailure_;
		private LayoutUpDownBox upDownFailureDurationInDays_;
		private Panel verticalPlaceHolder_;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Backing delegates for the five events. A field is null while its event has no
		/// subscriber, and each On*_ method checks for that before invoking it.
		/// </summary>
		private EventHandler sendLogsChanged_;
		private EventHandler fromTimeChanged_;
		private EventHandler toTimeChanged_;
		private EventHandler failureDurationInDaysChanged_;
		private EventHandler applyToAlertsChanged_;

		/// <summary>
		/// Subscribing reads the current delegate, builds a combined one and stores it only if the
		/// field still holds the value that was read; otherwise it retries with the newer value, so
		/// concurrent subscriptions don't overwrite each other. The other four events use the same
		/// pattern.
		/// </summary>
		public event EventHandler SendLogsChanged
		{
			add
			{
				EventHandler eventHandler;
				EventHandler eventHandlerOld;
				EventHandler eventHandlerNew;
				
				eventHandler = sendLogsChanged_;
				do
				{
					eventHandlerOld = eventHandler;
					eventHandlerNew = eventHandlerOld;
					
					eventHandlerNew += value;
					
					// CompareExchange returns the value the field held before the call; if that
					// isn't eventHandlerOld, another thread changed the field, and the loop
					// repeats from that value.
					eventHandler = System.Threading.Interlocked.CompareExchange
						(ref sendLogsChanged_, eventHandlerNew, eventHandlerOld);
					
				} while((object)eventHandler != (object)eventHandlerOld);
			}

			remove
			{
				EventHandler eventHandler;
				EventHandler eventHandlerOld;
				EventHandler eventHandlerNew;
				
				eventHandler = sendLogsChanged_;
				do
				{
					eventHandlerOld = eventHandler;
					eventHandlerNew = eventHandlerOld;
					
					// Removing a handler that was never added leaves the delegate unchanged;
					// removing the last one sets the field to null.
					eventHandlerNew -= value;
					
					eventHandler = System.Threading.Interlocked.CompareExchange
						(ref sendLogsChanged_, eventHandlerNew, eventHandlerOld);
					
				} while((object)eventHandler != (object)eventHandlerOld);
			}
		}


		public event EventHandler FromTimeChanged
		{
			add
			{
				EventHandler eventHandler;
				EventHandler eventHandlerOld;
				EventHandler eventHandlerNew;
				
				eventHandler = fromTimeChanged_;
				do
				{
					eventHandlerOld = eventHandler;
					eventHandlerNew = eventHandlerOld;
					
					eventHandlerNew += value;
					
					eventHandler = System.Threading.Interlocked.CompareExchange
						(ref fromTimeChanged_, eventHandlerNew, eventHandlerOld);
					
				} while((object)eventHandler != (object)eventHandlerOld);
			}

			remove
			{
				EventHandler eventHandler;
				EventHandler eventHandlerOld;
				EventHandler eventHandlerNew;
				
				eventHandler = fromTimeChanged_;
				do
				{
					eventHandlerOld = eventHandler;
					eventHandlerNew = eventHandlerOld;
					
					eventHandlerNew -= value;
					
					eventHandler = System.Threading.Interlocked.CompareExchange
						(ref fromTimeChanged_, eventHandlerNew, eventHandlerOld);
					
				} while((object)eventHandler != (object)eventHandlerOld);
			}
		}


		public event EventHandler ToTimeChanged
		{
			add
			{
				EventHandler eventHandler;
				EventHandler eventHandlerOld;
				EventHandler eventHandlerNew;
				
				eventHandler = toTimeChanged_;
				do
				{
					eventHandlerOld = eventHandler;
					eventHandlerNew = eventHandlerOld;
					
					eventHandlerNew += value;
					
					eventHandler = System.Threading.Interlocked.CompareExchange
						(ref toTimeChanged_, eventHandlerNew, eventHandlerOld);
					
				} while((object)eventHandler != (object)eventHandlerOld);
			}

			remove
			{
				EventHandler eventHandler;
				EventHandler eventHandlerOld;
				EventHandler eventHandlerNew;
				
				eventHandler = toTimeChanged_;
				do
				{
					eventHandlerOld = eventHandler;
					eventHandlerNew = eventHandlerOld;
					
					eventHandlerNew -= value;
					
					eventHandler = System.Threading.Interlocked.CompareExchange
						(ref toTimeChanged_, eventHandlerNew, eventHandlerOld);
					
				} while((object)eventHandler != (object)eventHandlerOld);
			}
		}


		public event EventHandler FailureDurationInDaysChanged
		{
			add
			{
				EventHandler eventHandler;
				EventHandler eventHandlerOld;
				EventHandler eventHandlerNew;
				
				eventHandler = failureDurationInDaysChanged_;
				do
				{
					eventHandlerOld = eventHandler;
					eventHandlerNew = eventHandlerOld;
					
					eventHandlerNew += value;
					
					eventHandler = System.Threading.Interlocked.CompareExchange
						(ref failureDurationInDaysChanged_, eventHandlerNew, eventHandlerOld);
					
				} while((object)eventHandler != (object)eventHandlerOld);
			}

			remove
			{
				EventHandler eventHandler;
				EventHandler eventHandlerOld;
				EventHandler eventHandlerNew;
				
				eventHandler = failureDurationInDaysChanged_;
				do
				{
					eventHandlerOld = eventHandler;
					eventHandlerNew = eventHandlerOld;
					
					eventHandlerNew -= value;
					
					eventHandler = System.Threading.Interlocked.CompareExchange
						(ref failureDurationInDaysChanged_, eventHandlerNew, eventHandlerOld);
					
				} while((object)eventHandler != (object)eventHandlerOld);
			}
		}


		public event EventHandler ApplyToAlertsChanged
		{
			add
			{
				EventHandler eventHandler;
				EventHandler eventHandlerOld;
				EventHandler eventHandlerNew;
				
				eventHandler = applyToAlertsChanged_;
				do
				{
					eventHandlerOld = eventHandler;
					eventHandlerNew = eventHandlerOld;
					
					eventHandlerNew += value;
					
					eventHandler = System.Threading.Interlocked.CompareExchange
						(ref applyToAlertsChanged_, eventHandlerNew, eventHandlerOld);
					
				} while((object)eventHandler != (object)eventHandlerOld);
			}

			remove
			{
				EventHandler eventHandler;
				EventHandler eventHandlerOld;
				EventHandler eventHandlerNew;
				
				eventHandler = applyToAlertsChanged_;
				do
				{
					eventHandlerOld = eventHandler;
					eventHandlerNew = eventHandlerOld;
					
					eventHandlerNew -= value;
					
					eventHandler = System.Threading.Interlocked.CompareExchange
						(ref applyToAlertsChanged_, eventHandlerNew, eventHandlerOld);
					
				} while((object)eventHandler != (object)eventHandlerOld);
			}
		}


		public LimitLogSendingControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Must follow InitializeComponent, because Init_ changes the child controls and layout
			// settings that it creates.
			Init_();
		}

		/// <summary>
		/// Replaces the designer's default texts with resource strings. UpdateLayout_ runs
		/// afterwards because the new texts change the autosized widths, and the control must
		/// shrink or grow to the new minimum.
		/// </summary>
		public void Localize()
		{
			ResourceManager resourceManager;

			resourceManager = LocalizationUtils.OpenResource(AssemblyCommons.BaseName);

			cbxSendLogs_.Text =
				LocalizationUtils.GetString
										(resourceManager
										, Strings.SendLogsCheckBoxText);

			lblAnd_.Text =
				LocalizationUtils.GetString
										(resourceManager
										, Strings.AndLabelText);

			lblLogsFailure_.Text =
				LocalizationUtils.GetString
										(resourceManager
										, Strings.LogFailureLabelText);

			lblDays_.Text =
				LocalizationUtils.GetString
										(resourceManager
										, Strings.DaysLabelText);

			cbxApplyToAlerts_.Text =
				LocalizationUtils.GetString
										(resourceManager
										, Strings.ApplyToAlertsLabelText);

			resourceManager.ReleaseAllResources();

			UpdateLayout_();
		}

		/// <summary>
		/// Static, so a caller can describe a stored policy without creating the control. For
		/// example, with sending restricted, 3 days and alerts checked, the result is the SendLogs
		/// text, the from time, the And text, the to time, the OrAfter text, "3", the Days text,
		/// then the Comma text with no space before it, a space and the short alerts text, with
		/// single spaces between the other pieces.
		/// </summary>
		public static string GetLocalizedGlobalDescription
			(ResourceManager resourceManager
			, bool sendLogsChecked
			, ScheduleTime fromTime
			, ScheduleTime toTime
			, int failureDurationInDays
			, bool applyToAlertsChecked)
		{
			string description = null;

			if (sendLogsChecked)
			{
				description
					= LocalizationUtils.GetString(resourceManager, Strings.SendLogsCheckBoxText) + " " +
					fromTime.ToString(HoursMinutesFormat) + " " + 
					LocalizationUtils.GetString
													(resourceManager
													, Strings.AndLabelText) +
													" " +
					toTime.ToString(HoursMinutesFormat) + " " +
					LocalizationUtils.GetString
													(resourceManager
													, Strings.OrAfterLabelText) +
													" " +
					failureDurationInDays + " " +
					LocalizationUtils.GetString
													(resourceManager
													, Strings.DaysLabelText);

				// The alerts suffix belongs to the restricted branch only, so applyToAlertsChecked
				// has no effect when sendLogsChecked is false.
				if(applyToAlertsChecked)
				{
					description += 		
						LocalizationUtils.GetString
										(resourceManager
										, Strings.Comma) + " " +
										LocalizationUtils.GetString
										(resourceManager
										, Strings.ApplyToAlertsLabelTextShort);
				}
			}
			else
			{
				// When sending is unrestricted, the times, day count and alerts flag are ignored.
				description
					= LocalizationUtils.GetString
													(resourceManager
													, Strings.DoNotRestrictLogTransferTime);
			}

			return description;
		}

		public ScheduleTime FromTime
		{
			get
			{
				// The picker's value is the only storage; each read wraps it in a new
				// ScheduleTime.
				return new ScheduleTime(timeLowerLimit_.Value);
			}

			set
			{
				// Converts through text: the ScheduleTime string is parsed by DateTime.Parse,
				// which throws FormatException if the text can't be parsed. FromTimeChanged is
				// raised here even when the value is unchanged.
				timeLowerLimit_.Value = DateTime.Parse(value.ToString());
				OnFromTimeChanged_();
			}
		}

		public ScheduleTime ToTime
		{
			get
			{
				return new ScheduleTime(timeUpperLimit_.Value);
			}

			set
			{
				timeUpperLimit_.Value = DateTime.Parse(value.ToString());
				OnToTimeChanged_();
			}
		}

		public int FailureDurationInDays
		{
			get
			{
				// The box stores a long; the cast to int assumes the value stays within int range,
				// as the 1 to 1000 limits set in Init_ do.
				return (int)upDownFailureDurationInDays_.Value;
			}

			set
			{
				// The event is raised even when the value is unchanged.
				upDownFailureDurationInDays_.Value = value;
				OnFailureDurationInDaysChanged_();
			}
		}

		public bool SendLogsChecked
		{
			get
			{
				return cbxSendLogs_.Checked;
			}

			set
			{
				// Enabling and the event are called directly, so both follow the setter even when
				// the checked state does not change.
				cbxSendLogs_.Checked = value;
				EnableDisableControls_();
				OnSendLogsChanged_();
			}
		}

		public bool ApplyToAlertsChecked
		{
			get
			{
				return cbxApplyToAlerts_.Checked;
			}

			set
			{
				cbxApplyToAlerts_.Checked = value;
				OnApplyToAlertsChanged_();
			}
		}

		#region IProvideLayoutInformation Members

		/// <summary>
		/// Hides Control.MinimumSize, so only code that refers to this type sees the computed
		/// value. It is the layout's minimum plus the margins; for example, a 380x70 layout minimum
		/// with BottomMargin 7 and the other margins at 0 gives 380x77.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		public new Size MinimumSize
		{
			get
			{
				int width;
				int height;

				width = controlLayout_.MinimumLayoutSize().Width + controlLayout_.HorzFarMargin
					+ controlLayout_.HorzNearMargin;

				height = controlLayout_.MinimumLayoutSize().Height + controlLayout_.TopMargin
					+ controlLayout_.BottomMargin;

				return new Size(width, height);
			}
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public new Size PreferredSize
		{
			get
			{

				int width;
				int height;

				width = controlLayout_.PreferredLayoutSize().Width + controlLayout_.HorzFarMargin
					+ controlLayout_.HorzNearMargin;

				height = controlLayout_.PreferredLayoutSize().Height + controlLayout_.TopMargin
					+ controlLayout_.BottomMargin;

				return new Size(width, height);
			}
		}
		#endregion



		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components owns controlLayout_, which was created with it, so the layout is disposed
			// here too.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.controlLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.cbxSendLogs_ = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
			this.lblAnd_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.timeLowerLimit_ = new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl();
			this.timeUpperLimit_ = new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl();
			this.lblLogsFailure_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.upDownFailureDurationInDays_ = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
			this.cbxApplyToAlerts_ = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
			this.lblDays_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.horizontalPlaceHolder_ = new System.Windows.Forms.Panel();
			this.verticalPlaceHolder_ = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.controlLayout_)).BeginInit();
			this.SuspendLayout();
			// 
			// controlLayout_
			// 
			this.controlLayout_.BottomMargin = 7;
			this.controlLayout_.ContainerControl = this;
			// 
			// cbxSendLogs_
			// 
			this.cbxSendLogs_.AutoSize = true;
			this.cbxSendLogs_.Checked = false;
			this.cbxSendLogs_.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.controlLayout_.SetConstraints(this.cbxSendLogs_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 15, 0), 0, 0, false));
			this.cbxSendLogs_.HGap = 6;
			this.cbxSendLogs_.Location = new System.Drawing.Point(0, 0);
			this.cbxSendLogs_.Name = "_cbxSendLogs";
			this.cbxSendLogs_.PreferredSize = new System.Drawing.Size(156, 19);
			this.cbxSendLogs_.Size = new System.Drawing.Size(156, 19);
			this.cbxSendLogs_.TabIndex = 0;
			this.cbxSendLogs_.Text = "Send logs only between";
			this.cbxSendLogs_.UIStyle = Xceed.UI.UIStyle.Professional;
			this.cbxSendLogs_.CheckedChanged += new System.EventHandler(this.cbxSendLogs_CheckedChanged_);
			// 
			// lblAnd_
			// 
			this.lblAnd_.AutoSize = true;
			this.controlLayout_.SetConstraints(this.lblAnd_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.lblAnd_.Location = new System.Drawing.Point(237, 3);
			this.lblAnd_.Name = "_lblAnd";
			this.lblAnd_.Size = new System.Drawing.Size(25, 13);
			this.lblAnd_.TabIndex = 2;
			this.lblAnd_.Text = "and";
			// 
			// timeLowerLimit_
			// 
			this.timeLowerLimit_.BackColor = System.Drawing.Color.White;
			this.controlLayout_.SetConstraints(this.timeLowerLimit_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.timeLowerLimit_.Location = new System.Drawing.Point(171, 0);
			this.timeLowerLimit_.Name = "_timeLowerLimit";
			this.timeLowerLimit_.ShowSeconds = false;
			this.timeLowerLimit_.Size = new System.Drawing.Size(56, 20);
			this.timeLowerLimit_.TabIndex = 1;
			this.timeLowerLimit_.Value = new System.DateTime(2007, 1, 28, 11, 3, 8, 717);
			this.timeLowerLimit_.OnValueChanged += new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl.ValueChangedEventHandler(this.timeLowerLimit_OnValueChanged_);
			// 
			// timeUpperLimit_
			// 
			this.timeUpperLimit_.BackColor = System.Drawing.Color.White;
			this.controlLayout_.SetConstraints(this.timeUpperLimit_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.timeUpperLimit_.Location = new System.Drawing.Point(273, 0);
			this.timeUpperLimit_.Name = "_timeUpperLimit";
			this.timeUpperLimit_.ShowSeconds = false;
			this.timeUpperLimit_.Size = new System.Drawing.Size(56, 20);
			this.timeUpperLimit_.TabIndex = 3;
			this.timeUpperLimit_.Value = new System.DateTime(2007, 1, 28, 11, 3, 8, 717);
			this.timeUpperLimit_.OnValueChanged += new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl.ValueChangedEventHandler(this.timeUpperLimit_OnValueChanged_);
			// 
			// lblLogsFailure_
			// 
			this.lblLogsFailure_.AutoSize = true;
			this.controlLayout_.SetConstraints(this.lblLogsFailure_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 3, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(16, 5, 5, 0), 0, 0, false));
			this.lblLogsFailure_.Location = new System.Drawing.Point(16, 28);
			this.lblLogsFailure_.Name = "_lblLogsFailure";
			this.lblLogsFailure_.Size = new System.Drawing.Size(252, 13);
			this.lblLogsFailure_.TabIndex = 4;
			this.lblLogsFailure_.Text = "Send logs at any time if failed to send logs in the last";
			// 
			// upDownFailureDurationInDays_
			// 
			this.upDownFailureDurationInDays_.BackColor = System.Drawing.Color.White;
			this.controlLayout_.SetConstraints(this.upDownFailureDurationInDays_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 5, 0), 0, 0, false));
			this.upDownFailureDurationInDays_.EnableUnlimited = false;
			this.upDownFailureDurationInDays_.Location = new System.Drawing.Point(273, 25);
			this.upDownFailureDurationInDays_.Max = ((long)(9999999));
			this.upDownFailureDurationInDays_.Min = ((long)(1));
			this.upDownFailureDurationInDays_.Name = "_upDownFailureDurationInDays";
			this.upDownFailureDurationInDays_.Size = new System.Drawing.Size(56, 20);
			this.upDownFailureDurationInDays_.TabIndex = 5;
			this.upDownFailureDurationInDays_.UnlimitedText = "unlimited";
			this.upDownFailureDurationInDays_.Value = ((long)(1));
			this.upDownFailureDurationInDays_.OnValueChange += new System.EventHandler(this.upDownFailureDurationInDays_OnValueChange_);
			// 
			// cbxApplyToAlerts_
			// 
			this.cbxApplyToAlerts_.AutoSize = true;
			this.cbxApplyToAlerts_.Checked = false;
			this.cbxApplyToAlerts_.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.controlLayout_.SetConstraints(this.cbxApplyToAlerts_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(16, 5, 0, 0), 0, 0, false));
			this.cbxApplyToAlerts_.HGap = 6;
			this.cbxApplyToAlerts_.Location = new System.Drawing.Point(16, 50);
			this.cbxApplyToAlerts_.Name = "_cbxApplyToAlerts";
			this.cbxApplyToAlerts_.PreferredSize = new System.Drawing.Size(183, 19);
			this.cbxApplyToAlerts_.Size = new System.Drawing.Size(183, 19);
			this.cbxApplyToAlerts_.TabIndex = 7;
			this.cbxApplyToAlerts_.Text = "Apply this restriction to alerts";
			this.cbxApplyToAlerts_.UIStyle = Xceed.UI.UIStyle.Professional;
			this.cbxApplyToAlerts_.CheckedChanged += new System.EventHandler(this.cbxApplyToAlerts_CheckedChanged_);
			// 
			// lblDays_
			// 
			this.lblDays_.AutoSize = true;
			this.controlLayout_.SetConstraints(this.lblDays_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
			this.lblDays_.Location = new System.Drawing.Point(334, 28);
			this.lblDays_.Name = "_lblDays";
			this.lblDays_.Size = new System.Drawing.Size(29, 13);
			this.lblDays_.TabIndex = 6;
			this.lblDays_.Text = "days";
			// 
			// horizontalPlaceHolder_
			// 
			this.controlLayout_.SetConstraints(this.horizontalPlaceHolder_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 5, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.horizontalPlaceHolder_.Location = new System.Drawing.Point(0, 69);
			this.controlLayout_.SetMinimumSize(this.horizontalPlaceHolder_, new System.Drawing.Size(377, 69));
			this.horizontalPlaceHolder_.Name = "_horizontalPlaceHolder";
			this.controlLayout_.SetPreferredSize(this.horizontalPlaceHolder_, new System.Drawing.Size(377, 69));
			this.horizontalPlaceHolder_.Size = new System.Drawing.Size(377, 76);
			this.horizontalPlaceHolder_.TabIndex = 9;
			// 
			// verticalPlaceHolder_
			// 
			this.controlLayout_.SetConstraints(this.verticalPlaceHolder_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(5, 0, 1, 3, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.verticalPlaceHolder_.Location = new System.Drawing.Point(377, 0);
			this.controlLayout_.SetMinimumSize(this.verticalPlaceHolder_, new System.Drawing.Size(53, 69));
			this.verticalPlaceHolder_.Name = "_verticalPlaceHolder";
			this.controlLayout_.SetPreferredSize(this.verticalPlaceHolder_, new System.Drawing.Size(53, 69));
			this.verticalPlaceHolder_.Size = new System.Drawing.Size(63, 69);
			this.verticalPlaceHolder_.TabIndex = 8;
			// 
			// LimitLogSendingControl
			// 
			this.Controls.Add(this.verticalPlaceHolder_);
			this.Controls.Add(this.horizontalPlaceHolder_);
			this.Controls.Add(this.lblDays_);
			this.Controls.Add(this.cbxApplyToAlerts_);
			this.Controls.Add(this.upDownFailureDurationInDays_);
			this.Controls.Add(this.lblLogsFailure_);
			this.Controls.Add(this.timeUpperLimit_);
			this.Controls.Add(this.timeLowerLimit_);
			this.Controls.Add(this.lblAnd_);
			this.Controls.Add(this.cbxSendLogs_);
			this.Name = "LimitLogSendingControl";
			this.Size = new System.Drawing.Size(440, 152);
			((System.ComponentModel.ISupportInitialize)(this.controlLayout_)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion


		#region Event Handlers
		/// <summary>
		/// The user's clicks and the SendLogsChecked setter both lead to the same
		/// enable-then-notify order.
		/// </summary>
		private void cbxSendLogs_CheckedChanged_(object sender, System.EventArgs e)
		{
			EnableDisableControls_();
			OnSendLogsChanged_();
		}

		/// <summary>
		/// Raises the event with this control as sender and empty arguments; does nothing when
		/// there are no subscribers.
		/// </summary>
		private void OnSendLogsChanged_()
		{
			if(sendLogsChanged_ != null)
			{
				sendLogsChanged_(this, EventArgs.Empty);
			}
		}

		private void timeLowerLimit_OnValueChanged_(object sender, System.EventArgs e)
		{
			OnFromTimeChanged_();
		}

		private void OnFromTimeChanged_()
		{
			if(fromTimeChanged_ != null)
			{
				fromTimeChanged_(this, EventArgs.Empty);
			}
		}

		private void timeUpperLimit_OnValueChanged_(object sender, System.EventArgs e)
		{
			OnToTimeChanged_();
		}

		private void OnToTimeChanged_()
		{
			if(toTimeChanged_ != null)
			{
				toTimeChanged_(this, EventArgs.Empty);
			}
		}

		private void cbxApplyToAlerts_CheckedChanged_(object sender, System.EventArgs e)
		{
			OnApplyToAlertsChanged_();
		}

		private void OnApplyToAlertsChanged_()
		{
			if(applyToAlertsChanged_ != null)
			{
				applyToAlertsChanged_(this, EventArgs.Empty);
			}
		}

		private void upDownFailureDurationInDays_OnValueChange_(object sender, System.EventArgs e)
		{
			OnFailureDurationInDaysChanged_();
		}

		private void OnFailureDurationInDaysChanged_()
		{
			if(failureDurationInDaysChanged_ != null)
			{
				failureDurationInDaysChanged_(this, EventArgs.Empty);
			}
		}

		#endregion


		/// <summary>
		/// Turning EnableUnlimited off keeps the box to plain numbers within the 1 to 1000 range.
		/// </summary>
		private void SetFailureDurationMinMax_()
		{
			upDownFailureDurationInDays_.EnableUnlimited		= false;
			upDownFailureDurationInDays_.Min					= MinDurationInDays_;
			upDownFailureDurationInDays_.Max					= MaxDurationInDays_;
		}


		/// <summary>
		/// Every input except cbxSendLogs_ follows its checked state; the placeholders are not
		/// changed. Disabled inputs keep their values, and the properties still return them.
		/// </summary>
		private void EnableDisableControls_()
		{
			bool enabled;

			enabled = cbxSendLogs_.Checked;

			timeUpperLimit_.Enabled					= enabled;			
			lblAnd_.Enabled							= enabled;
			timeLowerLimit_.Enabled					= enabled;
			lblLogsFailure_.Enabled					= enabled;
			upDownFailureDurationInDays_.Enabled	= enabled;
			lblDays_.Enabled						= enabled;
			cbxApplyToAlerts_.Enabled				= enabled;
		}


		private void Init_()
		{
			// This call reduces flickering on repaints
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			UpdateStyles(); //forces the new style settings to take effect

			// Zeroing the placeholders' minimum and preferred sizes, which the designer set to
			// 377x69 and 53x69, keeps them from inflating MinimumSize. They keep their non-zero
			// fill weights, so they take up any extra space when the control is made larger.
			controlLayout_.SetMinimumSize(horizontalPlaceHolder_, new Size(0,0));
			controlLayout_.SetPreferredSize(horizontalPlaceHolder_, new Size(0,0));
			controlLayout_.SetMinimumSize(verticalPlaceHolder_, new Size(0,0));
			controlLayout_.SetPreferredSize(verticalPlaceHolder_, new Size(0,0));		

			SetFailureDurationMinMax_();

			// The designer leaves cbxSendLogs_ unchecked, so the other inputs start disabled.
			EnableDisableControls_();
			
			// Sizes the control to its new, smaller minimum once the placeholders no longer count.
			UpdateLayout_();

		}
		#region Helpers

		/// <summary>
		/// Lays out the children before reading the size so MinimumSize reflects their current
		/// texts. The assignment then uses this class's hiding MinimumSize, not the base property.
		/// </summary>
		private void UpdateLayout_()
		{
			PerformLayout();
			Size = MinimumSize;
		}

		#endregion


	}
}
