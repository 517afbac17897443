/*
 * Builds and resolves the string keys that tie rendered grid elements to engine objects. Table
 * keys join relation names with '+' from the top table down. Element keys join group ids, record
 * ids and nested-table positions with '^' from the outermost element down. Header keys append a
 * tag and a column index. The Get...FromKey methods walk the same paths back down from a given
 * GridTable, so a change to one key format must be matched in its parser.
 */
using System;
using System.Web.UI;
using Syncfusion.Grouping;
using Syncfusion.Web.UI.WebControls.Grid.Grouping;

namespace Syncfusion.Web.UI.WebControls.Grid.Grouping 
{
    internal class Utils
    {
        /// <summary>
        /// Prefix of a nested-table segment; the number after it is the table's position in its
        /// parent record's NestedTables.
        /// </summary>
        private static readonly string NestedTableTag = "_NT_";
        public static readonly string TopGroupTag = "_TOPGROUP_";

		#region Client Side Utilities
		public static string GetColumnHeaderKey(Element elem,GridColumnDescriptor gcd)
		{
			return GetHeaderKeyInternal(elem,gcd,"~CH~");
		}
		public static string GetGroupHeaderKey(GridTable table,GridColumnDescriptor gcd)
		{
			return GetHeaderKeyInternal(table,gcd,"~GH~");
		}

		public static string GetGroupButtonKey(GridTable table,GridColumnDescriptor gcd)
		{
			return GetHeaderKeyInternal(table,gcd,"~GB~");
		}

		public static string GetDragHeaderKey(GridTable table,GridColumnDescriptor gcd)
		{
			return GetHeaderKeyInternal(table,gcd,"~DH~");
		}


        /// <summary>
        /// Inside a table, the key is the parent group's element key plus the table key from its
        /// first '+' on; for a table itself, the key is the table key alone. Example: a table key
        /// of _TOPGROUP_+Orders gives add_key +Orders, so with a group key G and column index 3 the
        /// result is G+Orders~CH~3.
        /// </summary>
        private static string GetHeaderKeyInternal(Element elem,
            GridColumnDescriptor gcd, string headerTag)
		{
			GridTable elem_table;
			string key;
			if(elem.ParentTable!=null)
			{
				elem_table=elem.ParentTable as GridTable;
				key=GetTableKey(elem_table);
				string add_key="";
				int plusindex=key.IndexOf("+");
				if(plusindex!=-1)
				{
					add_key=key.Substring(plusindex);
				}
				

				key=GetTableElementKey(elem.ParentGroup)+add_key;
			}
			else
			{
				elem_table=elem as GridTable;
				key=GetTableKey(elem_table);
			}
			return key+headerTag+gcd.index;
		}

		public static string GetTableKey(GridTable table)
		{
			GridTable curtable=table;
			string key=string.Empty;
			// Walks up through RelationParentTable, prepending each level's relation name, or
			// TopGroupTag where there is no parent relation; a child table under relation Orders
			// gives _TOPGROUP_+Orders.
			do
			{

				string addkey=string.Empty;
				GridRelationDescriptor gcr=
					curtable.TableDescriptor.ParentRelation;
				if(gcr==null)
                {
					addkey=Utils.TopGroupTag; 
                }
				else
                {
					addkey=gcr.Name; 
                }
				if(key!=string.Empty)
                {
					key=addkey+"+"+key;
                }
				else
                {
					key=addkey; 
                }

				curtable=curtable.RelationParentTable;
			}
			while(curtable!=null);
			return key;
		}

		public static GridTable GetTableFromKey(string tableKey,GridTable gtable)
		{
			char[] splitter = {'+'};
			string[] parents=tableKey.Split(splitter);
			GridTable curtable=gtable;
			// Segment 0 stands for gtable itself, so the walk starts at index 1; _TOPGROUP_+Orders
			// returns gtable.RelatedTables["Orders"], and a missing relation returns null.
			for(int i=1;i<parents.Length;i++)
			{
				string str=parents[i];
				curtable=curtable.RelatedTables[str] as GridTable;
				if(curtable==null)
					break;
			}
			return curtable;
		}

		public static int ConvertColumnsIndexToVisibleColumnsIndex(int colIndex,
			GridTableDescriptor gtd)
		{
			// Only the upper bound is checked; the column's name is then looked up among the
			// visible columns.
			if(gtd.Columns.Count<=colIndex)
            {
				throw new ArgumentException("colIndex specified is invalid.","colIndex"); 
            }
			string colName=gtd.Columns[colIndex].Name;
			return gtd.VisibleColumns.Find(colName);
		}

        public static GridColumnDescriptor GetColumnFromKey(string key,
            GridTable gtable, out GridTable sortTable, out bool colHeader)
        {
            // Tags are tried in the order ~CH~, ~GH~, ~GB~, and only ~CH~ sets colHeader. All
            // three tags are four characters long, so skipping "~CH~".Length suits each of them;
            // X+Orders~GH~2 gives table key X+Orders and column 2.
            int pos = key.IndexOf("~CH~");
            colHeader = true;
            if (pos == -1)
            {
                pos = key.IndexOf("~GH~");
                if (pos == -1)
                {
                    pos = key.IndexOf("~GB~");
                }
                colHeader = false;
            }

            string tableKey = key.Substring(0, pos);
            int index = int.Parse(key.Substring(pos + "~CH~".Length));
            sortTable = GetTableFromKey(tableKey, gtable);
            if (sortTable != null)
                return sortTable.TableDescriptor.Columns[index];

            return null;
        }

		/// <summary>
		/// These string helpers return null unchanged and otherwise remove or replace every
		/// occurrence of one character.
		/// </summary>
		internal static string StripUnderline(string str)
		{
			string ret=str;
			if(ret!=null)
			{
				ret=ret.Replace("_","");
			}
			return ret;
		}
		internal static string StripColon(string str)
		{
			string ret=str;
			if(ret!=null)
			{
				ret=ret.Replace(":","");
			}
			return ret;
		}
		internal static string ReplaceSpaces(string str)
		{
			string ret=str;
			if(ret!=null)
			{
				ret=ret.Replace(" ","&nbsp;");
			}
			return ret;
		}
		#endregion
		/// <summary>
		/// Gets a key representing the element.
		/// Each TableElement instance has a unique key.
		/// </summary>
		public static string GetTableElementKey(object tableElement)
		{
			string elementKey=string.Empty;
			Object parentTableElement=null;
			// Recurses through the parents and joins the ids with '^', outermost first. A child
			// table under a nested table adds _NT_ plus its position, a top child table adds
			// TopGroupTag, and groups and records add their ids; any other type gives an empty
			// key.
			if(tableElement is ChildTable)
			{
				ChildTable ct=tableElement as ChildTable;
                if (ct.ParentNestedTable != null)
                {
                    elementKey = NestedTableTag + ct.ParentNestedTable.ParentRecord.NestedTables.IndexOf(ct.ParentNestedTable);
                    GridChildTable gct = ct as GridChildTable;
                    Record corrParentRec = gct.Engine.ParentControl.CorrectParentRecord;
                    // CorrectParentRecord replaces the nested table's parent record only when both
                    // belong to the same parent table.
                    if (corrParentRec!=null && corrParentRec.ParentTable == ct.ParentNestedTable.ParentRecord.ParentTable)
                    {
                        parentTableElement = corrParentRec;
                    }
                    else
                    {
						parentTableElement = ct.ParentNestedTable.ParentRecord;
                    }
                }
                else
                {
					elementKey = TopGroupTag;
                }
			}
			else if(tableElement is Group)
			{
				Group group=tableElement as Group;
				elementKey=GetGroupId(group);
				
				parentTableElement=group.ParentGroup;
			}
			else if(tableElement is Record)
			{
				Record rec=tableElement as Record;
				elementKey=GetRecordId(rec);
				parentTableElement=rec.ParentGroup;
			}

			string parentId=string.Empty;
			if(parentTableElement != null)
			{
				parentId=GetTableElementKey(parentTableElement);			
			}
			// An empty parent key adds no separator, so a record in a group gives
			// groupKey^recordId.
			if(parentId!=string.Empty)
				elementKey=parentId+"^"+elementKey;

			return elementKey;
		}

        public static object GetTableElement(string activeElement, GridTable table)
        {
            string renderId, elemType, key;
            int level;
            // Only the key part of the parsed element id is used for the lookup.
            ParseElementId(activeElement, out renderId, out elemType, out level, out key);
            return GetTableElementFromKey(key, table);
        }

		public static object GetTableElementFromKey(string key,GridTable gtable)
		{
			char[] splitter = {'^'};
			string[] childIds=key.Split(splitter);
			object currentElement=gtable;
			// Each segment moves one step down from gtable. A table accepts only TopGroupTag. A
			// group tries a subgroup, or a filtered record when it has no subgroups, then a column
			// name, then the add-new record. A record accepts _NT_n for its n-th nested child
			// table. Any unmatched segment returns null.
			foreach(string id in childIds)
			{
				bool found=false;
				if(currentElement is Table)
				{
					Table table=currentElement as Table;

					if(id.Equals(TopGroupTag))
					{
						found=true;
						currentElement=table.TopLevelGroup;
					}
				}
				else if(currentElement is Group)
				{
					Group group=currentElement as Group;
					if(group.Groups.Count >0)
					{
						foreach(Group g in group.Groups)
						{
							if(GetGroupId(g).Equals(id))
							{
								found=true;
								currentElement=g;
								break;
							}
						}
					}
					else
					{
						foreach(Record r in group.FilteredRecords)
						{
							if(GetRecordId(r).Equals(id))
							{
								found=true;
								currentElement=r;
								break;
							}
						}
					}


					if(!found)
					{
						GridTableDescriptor td=(GridTableDescriptor)group.ParentTable.TableDescriptor;
						// A column match ends the walk at once, so any later segments are ignored
						// and the column descriptor is returned.
						GridColumnDescriptor cd=td.Columns[id];
						if(cd!=null)
						{
							found=true;
							currentElement=cd;
							break;
						}
					}
					if(!found)
					{
						Section[] sections=group.Sections;
						foreach(Section sec in sections)
						{
							if(sec is AddNewRecordSection)
							{
								Record r=((AddNewRecordSection)sec).Records[0];
								if(GetRecordId(r).Equals(id))
								{
									found=true;
									currentElement=r;
								}
							}
						}
					}

				}
				else if(currentElement is Record)
				{
					Record rec=currentElement as Record;
					if(id.IndexOf(NestedTableTag)==0)
					{
						string idNum=id.Substring(NestedTableTag.Length);
						int num=int.Parse(idNum);
						if(rec.NestedTables.Count > num)
						{
							found=true;
							currentElement=rec.NestedTables[num].ChildTable;
						}
					}
				}


				if(!found)
				{
					currentElement=null;
					break;
				}
			}
			return currentElement;
		}

        /// <summary>
        /// Gets a string representing the record and identified by the record Id.
        /// </summary>
        /// <param name="r">The Record</param>
        public static string GetRecordId(Record r)
        {
            // Add-new records are identified by their position among the child table's display
            // elements, so position 5 gives #ADDNEW5#.
            if (r.Kind == DisplayElementKind.AddNewRecord)
            {
                int index = r.ParentChildTable.DisplayElements.IndexOf(r);
                return "#ADDNEW" + index.ToString() + "#";
            }
            string recordId = string.Empty;
            // First check for PK
            if (r.PrimaryKeys != null)
            {
                // Primary key values are joined with '#', and a null value adds an empty part, so
                // keys 10 and null give 10#.
                foreach (object o in r.PrimaryKeys)
                {
                    if (recordId != string.Empty)
                        recordId += "#";
                    recordId += o == null ? string.Empty : o.ToString();
                }
            }
            else
            {
                recordId = r.GetSourceIndex().ToString();
            }

            return recordId;
        }

        /// <summary>
        /// Gets a string representing the group and identified by the group Id.
        /// </summary>
        /// <param name="group">The group</param>
        private static string GetGroupId(Group group)
        {
            // Returns the index of the first caption row whose parent group has this group's Id;
            // only when no such row is displayed does it return the category keys with a K suffix,
            // so keys A and B give A#BK.
            DisplayElementsInTableCollection di = group.ParentChildTable.DisplayElements;
            string ret = InternalGetGroupId(group) + "K";
            for (int j = 0; j < di.Count; j++)
            {
                if (di[j] is GridCaptionRow && group.Id == di[j].ParentGroup.Id)
                {
                    return j.ToString();
                }
            }

            return ret;
        }

        /// <summary>
        /// Build the correct group Id for the server.
        /// </summary>
        internal static string InternalGetGroupId(Group group)
        {
            string categoryKey = string.Empty;
            // Category keys are joined with '#', so keys 7 and East give 7#East; a group with no
            // keys gives an empty string.
            foreach (object k in group.CategoryKeys)
            {
                if (categoryKey != string.Empty)
                    categoryKey += "#";
                categoryKey += k.ToString();
            }
            return categoryKey;
        }

        /// <summary>
        /// Parses an elementId which is used in the Grouping client-side object.
        /// </summary>
        /// <param name="elementId">the elementId to parse</param>
        /// <param name="renderId">out parameter the renderId of the content</param>
        /// <param name="elemType">out parameter, the elementType from GridElementTypes</param>
        /// <param name="level">out parameter, the level</param>
        /// <param name="key">out parameter, the key of the element</param>
        public static void ParseElementId(string elementId, out string renderId,
            out string elemType, out int level, out string key)
        {
            char[] splitter = {'~'};
            string[] elemParts=elementId.Split(splitter);
            // Exactly four '~'-separated parts are expected: render id, element type, level and
            // key. Any other count sets the out values to null, or to -1 for the level. Anything
            // from *R on is cut from the key, so g1~R~2~3^7*R5 gives the key 3^7.
            if(elemParts.Length==4)
            {
                renderId=elemParts[0];
                elemType=elemParts[1];
                level=int.Parse(elemParts[2]);
                key=elemParts[3];
                // remove any additional tags
                int met_a_rpos=key.IndexOf("*R");
                if(met_a_rpos!=-1)
                {
                    key=key.Substring(0,met_a_rpos);
                }
            }
            else
            {
                renderId=null;
                elemType=null;
                level=-1;
                key=null;
            }
        }
    }
}
