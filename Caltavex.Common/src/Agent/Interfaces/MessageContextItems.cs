namespace Caltavex.Common.Agent.Interfaces
{
    /// <summary>
    /// The keys of a <see cref="MessageContext"/> and of the control ids of a message layout. A
    /// suffix names the type of the value where the readers cast it (_Int, _Uint, _Bool, _String).
    /// </summary>
    public static class MessageContextItems
    {
        /// <summary>Handle of the window the message is shown over (int).</summary>
        public const string ParentWindowHandle_Int = "ParentWindowHandle_Int";
        /// <summary>Handle of the window that first asked for the message (int).</summary>
        public const string OriginalParentWindowHandle_Int = "OriginalParentWindowHandle_Int";
        /// <summary>Windows session the message is meant for (uint).</summary>
        public const string WindowsSessionId_Uint = "WindowsSessionId_Uint";
        /// <summary>True when every session shows the message (bool).</summary>
        public const string BroadcastMessage_Bool = "BroadcastMessage_Bool";
        /// <summary>True when the parent window is disabled while the message shows (bool).</summary>
        public const string ForceDisableParent_Bool = "ForceDisableParent_Bool";
        /// <summary>The button the user closed the message with (string).</summary>
        public const string DialogResult_String = "DialogResult_String";
        /// <summary>Id of the message template to show (string).</summary>
        public const string TemplateId_String = "TemplateId_String";
        /// <summary>Id that ties a reply to its request.</summary>
        public const string TransactionId = "TransactionId";
        /// <summary>The event scope that raised the message.</summary>
        public const string Scope = "Scope";
        /// <summary>The kind of administrative message.</summary>
        public const string AdminMessageType = "AdminMessageType";
        /// <summary>The security action taken.</summary>
        public const string SecurityAction = "SecurityAction";
        /// <summary>Where the tray icon message comes from.</summary>
        public const string TrayIconSource = "TrayIconSource";
        /// <summary>Key identifying the message among those shown.</summary>
        public const string IdentificationKey = "IdentificationKey";
        /// <summary>The step of an ask-user dialog.</summary>
        public const string AskUserStep = "AskUserStep";
        /// <summary>The classifications the user can pick by hand.</summary>
        public const string ManualClassification = "ManualClassification";
        /// <summary>The message title.</summary>
        public const string Title = "Title";
        /// <summary>The message text.</summary>
        public const string Text = "Text";
        /// <summary>How long the state the message reports lasts.</summary>
        public const string Duration = "Duration";
        /// <summary>Name of the device the message is about.</summary>
        public const string DeviceName = "DeviceName";
        /// <summary>Port of the device the message is about.</summary>
        public const string DevicePort = "DevicePort";
        /// <summary>Type of the device the message is about.</summary>
        public const string DeviceType = "DeviceType";
        /// <summary>Parameters of a secret exchange (challenge and response).</summary>
        public const string SecretParams = "SecretParams";
        /// <summary>Control id of the message text.</summary>
        public const string MessageControlId = "MessageControlId";
        /// <summary>Control id of the action link.</summary>
        public const string ActionLinkControlId = "ActionLinkControlId";
        /// <summary>Control id of the assistance information.</summary>
        public const string AssistanceInfoControlId = "AssistanceInfo";
        /// <summary>Control id of the free-text justification box.</summary>
        public const string JustificationFreeTextControlId = "JustificationFreeTextControlId";
        /// <summary>Control id of the label explaining the free-text justification.</summary>
        public const string JustificationFreeTextExplanationLabelControlId = "JustificationFreeTextExplanationLabelControlId";
        /// <summary>Control id of the justification choice list.</summary>
        public const string JustificationMultiSelectionControlId = "JustificationMultiSelectionControlId";
        /// <summary>Control id of the label explaining the justification choice list.</summary>
        public const string JustificationMultiSelectionExplanationLabelControlId = "JustificationMultiSelectionExplanationLabelControlId";
        /// <summary>Control id of the manual classification check list.</summary>
        public const string ManualClassificationCheckListControlId = "ManualClassificationCheckListControlId";
    }
}
