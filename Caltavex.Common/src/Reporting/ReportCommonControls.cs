using System;

namespace Caltavex.Common.Reporting
{
    /// <summary>The side-bar controls a report shows: the common ones, then those of particular reports.</summary>
    [Flags]
    public enum ReportCommonControls
    {
        None = 0,
        Containers = 1 << 0,
        ContainersSubTrees = 1 << 1,
        ContainerSelection = 1 << 2,
        ObjectAssociations = 1 << 3,
        TimeFrame = 1 << 4,
        TimeRange = 1 << 5,
        SubSetCheckBox = 1 << 6,
        OUsDevicesUsersDateAlerts = 1 << 7,
        FilesLogDetails = 1 << 8,
        ClassifyingUsersActivity = 1 << 9,
        SecurityIncidentsTypesFile = 1 << 10,
        SecurityIncidentsCausers = 1 << 11,
        SecurityIncidentsTypes = 1 << 12,
        Type3 = 1 << 13
    }
}
