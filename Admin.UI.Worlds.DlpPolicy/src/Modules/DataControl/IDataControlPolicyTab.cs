/*
 * Tabs of a data control policy editor load from and save to one main rule plus a list of
 * destination-group rules. Each tab reports its type, name, help topic and ordering position, and
 * whether it can save. IChannelPropExt lets a layout-providing control receive and update a rule.
 */
using System;
using System.Collections.Generic;
using Caltavex.UI.Common.Controls.Basic;
using System.Resources;
using Caltavex.Common.Policy.Inspector;


namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    /// <summary>
    /// Each value is a distinct bit, so tabs can be combined; for example, General |
    /// AdditionalSettings equals 0x05.
    /// </summary>
    [Flags]
    public enum DataControlPolicyTabs
    {
        General                 = 0x01,
        DestinationGroups       = 0x02,
        AdditionalSettings      = 0x04,
    }
    
    public interface IDataControlPolicyTab
    {
        void Initialize(DataSecurityRule mainRule, List<DataSecurityRule> destinationGroups);
        void Localize(ResourceManager manager);
        Boolean CanSave();
        void Save(DataSecurityRule mainRule, List<DataSecurityRule> destinationGroups);
        DataControlPolicyTabs TabType { get; }
        String TabName { get; }
        String HelpTopic { get; }
        int TabOrder { get; }
    }

    /// <summary>
    /// Backward compatible. The DestGroupTab changes the destination group, but needs to be able to
    /// access the rule.
    /// </summary>
    internal interface IChannelPropExt : Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation
    {
        void InitRule(DataSecurityRule _rule);
        void UpdateRule(DataSecurityRule _rule);
    }
}
