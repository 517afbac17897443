namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The ids of the built-in definitions. Several names stand for one definition: the fullest
    /// name comes first.
    /// </summary>
    public enum ReservedDefinitions : ulong
    {
        /// <summary>The known applications (executables).</summary>
        ApplicationList = 0x40000000,
        ApplicationDefinition = ApplicationList,
        KnownApplicationsDefinition = ApplicationList,

        /// <summary>The application groups.</summary>
        ApplicationGroups = 0x40000001,
        ApplicationGroup = ApplicationGroups,
        Applications = ApplicationGroups,
        ReferenceApplicationGroup = ApplicationGroups,
        GroupsId = ApplicationGroups,
        ApplicationReputation_Applications = ApplicationGroups,

        /// <summary>The file formats.</summary>
        FileFormatsDefId = 0x40000002,
        FILE_FORMATS = FileFormatsDefId,
        FileType = FileFormatsDefId,
        InspectorFileType = FileFormatsDefId,

        /// <summary>The applications with their group.</summary>
        ApplicationsGroup = 0x40000003,
        ApplicationReputation_Checksums = ApplicationsGroup,

        /// <summary>The context predicates.</summary>
        Context = 0x40000004,
        ContextPredicates = Context,
        ContextPredicatesDefId = Context,
        ContextParameters = Context,
        ContextDefinition = Context,
        ContextCondition = Context,
        CONTEXT_ATTRIBUTES = Context,
        FilePropertiesContext = Context,
        ContextGroupsDefId = Context,

        /// <summary>The complex predicates.</summary>
        ComplexPredicate = 0x40000005,
        COMPLEX_PREDICATES = ComplexPredicate,
        PredicateOperators = ComplexPredicate,
        CompoundDefinition = ComplexPredicate,
        CompoundRules = ComplexPredicate,
        SDefComplexPred = ComplexPredicate,
        ClassificationPredicates = ComplexPredicate,

        /// <summary>The token predicates.</summary>
        PredicatesTokens = 0x40000006,
        PredicateDefintion = PredicatesTokens,
        PredicatesFingerprints = PredicatesTokens,
        KeywordsDefinition = PredicatesTokens,

        /// <summary>The tag predicates.</summary>
        TagPredicate = 0x40000007,
        SDefTagPred = TagPredicate,
        TagFileName = TagPredicate,
        PredFileName = TagPredicate,
        PredGroupName = TagPredicate,

        /// <summary>The channels; the item ids are the <see cref="Inspector.Channels"/> values.</summary>
        CoreChannel = 0x40000008,
        Channels = CoreChannel,
        ContextValues = CoreChannel,
        CONTEXT_ATTRIBUTE_CHANNEL = CoreChannel,

        /// <summary>The data security rules.</summary>
        CoreSecurity = 0x40000009,
        SecurityRules = CoreSecurity,
        SecurityRule = CoreSecurity,
        DataSecurityRules = CoreSecurity,
        SECURITY_RULES = CoreSecurity,
        SDefSecRuleSet = CoreSecurity,
        DynamicRules = CoreSecurity,

        /// <summary>The classification rules.</summary>
        Classification = 0x4000000B,
        Classifications = Classification,
        ClassificationRules = Classification,
        ContentInspectionClassificationRule = Classification,
        CorePolicyClassification = Classification,
        InspectorClassifications = Classification,
        DataClassificationDefId = Classification,
        DataClassificationRuleSystem = Classification,
        RESERVED_DEFINITION_CLASSIFICATION_POLICY = Classification,

        /// <summary>The built-in "all data" classification.</summary>
        AllDataClassification = 0x4000000C,

        /// <summary>The end-user messages.</summary>
        EndUserMessage = 0x4000000D,
        EndUserMessages = EndUserMessage,
        END_USER_MESSAGES = EndUserMessage,
        EndUserDefItems = EndUserMessage,
        AdminEndUserMessages = 0x4000000E,
        GlobalAdminMessages = 0x4000000F,
        _GlobalAdminMessagesDefinition = GlobalAdminMessages,
        OfficialMessages = 0x40000010,

        /// <summary>The tokenization rules.</summary>
        TokenRulees = 0x40000011,
        PatternRules = TokenRulees,
        UserDefined_TokenizationPatterns = 0x40000012,
        UserDefined_TokenizationDictionaries = 0x40000013,
        ReservedAPIs_Tokenization = 0x40000014,
        PatternVerifiers = 0x40000015,

        RedirectMessages = 0x40000016,
        MessageCenter = 0x40000017,
        UncategorizedApplicationGroup = 0x40000018,
        MessageCenterLayout = 0x40000019,
        MESSAGE_LAYOUTS_HASH_TABLE = MessageCenterLayout,
        COMPONENTS_HASH_TABLE = 0x4000001A,
        UI_COMPONENTS = COMPONENTS_HASH_TABLE,
        GlobalMessageControls = 0x4000001B,
        ENCRYPT_EMAIL = 0x4000001C,
        AppControlHash = 0x4000001D,
        AppControlGroupName = 0x4000001E,
        AntiSpyWare = 0x40000021,
        Devices = 0x40000022,
        MyCompanyDevicesDefinitionID = 0x40000023,
        SysadminDevicesDefinitionID = 0x40000024,
        _FloppyKey = 0x40000025,
        _ExternalStorageKey = 0x40000026,
        CreditCardsDefinition = 0x40000027,
        FilePathNameDefinition = 0x40000028,
        DEF_ATTRIBUTES = 0x40000029,
        DEF_DOMAIN_ADMIN_NODE = 0x4000002A,
        SharedAcrossPolicies = 0x4000002B,
        DataControlPoliciesContainerId = 0x4000002C,
        DeviceControlPoliciesContainerId = 0x4000002D,
        Complex26GuidblacklistContainer = 0x4000002E,
        Context37Blacklist = 0x4000002F,

        /// <summary>Every definition.</summary>
        All_Definitions = 0x7FFFFFFF
    }
}
