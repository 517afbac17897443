using System.Data;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
    /// <summary>
    /// The media read from a media list file for the Add-Members wizard, one per long fingerprint.
    /// </summary>
    public class MediaDataSet : DataSet
    {
        /// <summary>Creates the set with its empty Media table.</summary>
        public MediaDataSet() : base("MediaDataSet")
        {
            Tables.Add(new MediaDataTable());
        }

        /// <summary>The media.</summary>
        public MediaDataTable Media
        {
            get { return (MediaDataTable)Tables["Media"]; }
        }

        /// <summary>The Media table, keyed by the long fingerprint.</summary>
        public class MediaDataTable : MembersDataTable<MediaRow>
        {
            /// <summary>Creates the table with its columns.</summary>
            public MediaDataTable()
                : base("Media", b => new MediaRow(b),
                    new[] { "VolumeName", "MediumType", "ShortFingerprint", "Size", "ScanTime", "Notes", "LongFingerprint", "GroupBy" },
                    new[] { "IsSelected", "CanBeSelected", "AlreadyInGroup" })
            {
                PrimaryKey = new[] { Columns["LongFingerprint"] };
            }

            /// <summary>A new row for this table.</summary>
            public MediaRow NewMediaRow()
            {
                return (MediaRow)NewRow();
            }

            /// <summary>Adds a row; a second row of a long fingerprint throws ConstraintException.</summary>
            public void AddMediaRow(MediaRow row)
            {
                Rows.Add(row);
            }

            /// <summary>The row of the long fingerprint, or null.</summary>
            public MediaRow FindByLongFingerprint(string longFingerprint)
            {
                return (MediaRow)Rows.Find(longFingerprint);
            }
        }

        /// <summary>A medium.</summary>
        public class MediaRow : MembersDataRow
        {
            internal MediaRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>The volume name.</summary>
            public string VolumeName { get { return GetText_("VolumeName"); } set { Set_("VolumeName", value); } }
            /// <summary>The medium type.</summary>
            public string MediumType { get { return GetText_("MediumType"); } set { Set_("MediumType", value); } }
            /// <summary>The short fingerprint.</summary>
            public string ShortFingerprint { get { return GetText_("ShortFingerprint"); } set { Set_("ShortFingerprint", value); } }
            /// <summary>The size in bytes, as written in the file.</summary>
            public string Size { get { return GetText_("Size"); } set { Set_("Size", value); } }
            /// <summary>The scan time, as written in the file.</summary>
            public string ScanTime { get { return GetText_("ScanTime"); } set { Set_("ScanTime", value); } }
            /// <summary>The notes.</summary>
            public string Notes { get { return GetText_("Notes"); } set { Set_("Notes", value); } }
            /// <summary>The long fingerprint.</summary>
            public string LongFingerprint { get { return GetText_("LongFingerprint"); } set { Set_("LongFingerprint", value); } }
            /// <summary>The group the row is shown in.</summary>
            public string GroupBy { get { return GetText_("GroupBy"); } set { Set_("GroupBy", value); } }
            /// <summary>Whether the row is ticked.</summary>
            public bool IsSelected { get { return GetFlag_("IsSelected"); } set { Set_("IsSelected", value); } }
            /// <summary>Whether the row can be ticked.</summary>
            public bool CanBeSelected { get { return GetFlag_("CanBeSelected"); } set { Set_("CanBeSelected", value); } }
            /// <summary>Whether the group already holds the medium.</summary>
            public bool AlreadyInGroup { get { return GetFlag_("AlreadyInGroup"); } set { Set_("AlreadyInGroup", value); } }
        }
    }
}
