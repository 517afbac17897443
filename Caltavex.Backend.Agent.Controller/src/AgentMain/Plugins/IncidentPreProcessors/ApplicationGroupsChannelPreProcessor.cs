/*
 * Prepares incidents on the application-group channel before inspection: it records where a single
 * file-backed item came from and, for URL items, drops data items whose text repeats.
 * ShouldProcess_ accepts only the AppGroup channel, and the base class receives the shallowest
 * scheduler priority. InternalProcess_ changes the caller's context and item list in place and
 * returns an item that only carries that context.
 */
namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins.IncidentPreProcessors
{
    internal class ApplicationGroupsChannelPreProcessor : BaseChannelPreProcessor
    {
        public ApplicationGroupsChannelPreProcessor()
            : base(Caltavex.Utils.SchedulerPriority.Shallowest)
        {
        }

        protected override bool ShouldProcess_(Caltavex.Common.Policy.Inspector.Channels channel, Caltavex.Common.Policy.Inspector.Context initialContext, System.Collections.Generic.IList<DataItemBag> initialItemsList)
        {
            return (channel == Caltavex.Common.Policy.Inspector.Channels.AppGroup);
        }

        protected override Caltavex.Common.DataInspector.ItemData InternalProcess_(Caltavex.Common.Policy.Inspector.Context initialContext, System.Collections.Generic.IList<DataItemBag> initialItemsList)
        {
            // A path is recorded only when the list holds exactly one item backed by a file path;
            // it becomes the item's DataLocation and the incident's IncidentSource. Lists with
            // zero items or several items add nothing here.
            if (initialItemsList.Count == 1 && initialItemsList[0].Bytes != null && initialItemsList[0].Bytes.FilePath != null)
            {
                initialItemsList[0].Context.AddInfo("DataLocation", initialItemsList[0].Bytes.FilePath, true);
                initialContext.AddInfo("IncidentSource", initialItemsList[0].Bytes.FilePath, false);
            }
            
            // Enum.Parse reads the first ItemType value by its name and throws if that name is not
            // an ItemTypes member. It runs only when the key is present.
            if(initialContext.Contains("ItemType") && 
                ((Caltavex.Common.InspectorEntities.ItemTypes)
                    System.Enum.Parse(typeof(Caltavex.Common.InspectorEntities.ItemTypes), 
                    initialContext["ItemType"][0])) 
                        == Caltavex.Common.InspectorEntities.ItemTypes.URL) 
            {
                    initialContext.AddInfo("ShowOneDataItemOnly", true.ToString(), true);
                    System.Collections.Generic.List<DataItemBag> noDups 
                        = _RemoveDuplicates(initialItemsList);

                    // The list is emptied and refilled rather than replaced, so the caller's own
                    // list object ends up holding the deduplicated items.
                    initialItemsList.Clear();
                    foreach (DataItemBag bag in noDups)
                    {
                        initialItemsList.Add(bag);
                    }
            }

            // The returned item has no bytes of its own and carries only the initial context, with
            // any info added above.
            return new Caltavex.Common.DataInspector.ItemData(initialContext.Id, initialContext.ParentId, (Caltavex.Utils.RawBytes)null, initialContext);
        }

        // Private implementation
        private System.Collections.Generic.List<DataItemBag> _RemoveDuplicates(System.Collections.Generic.IList<DataItemBag> initialItemsList)
        {           
            System.Collections.Generic.List<DataItemBag> results = new System.Collections.Generic.List<DataItemBag>();
            System.Collections.Generic.Dictionary<string, bool> keys = new System.Collections.Generic.Dictionary<string, bool>();
            foreach(DataItemBag data in initialItemsList)
            {
                // Each item is keyed by its Text or, when Text is null, by its bytes decoded as
                // UTF-16. The first item with each key is kept and later ones are dropped, and an
                // item whose key is empty is dropped as well. For texts a, a, b the result holds
                // the first and third items, in input order.
                string text = null;
                if (data.Text != null)
                {
                    text = data.Text;
                }
                // we need to check bytes and text since sources add bytes and loader adds text 
                else
                {
                    text = System.Text.Encoding.Unicode.GetString(data.Bytes.GetBytes());
                }

                if (text != null && text != string.Empty)
                {
                    if (!keys.ContainsKey(text))
                    {
                        keys.Add(text, true);
                        results.Add(data);
                    }
                }
            }

            return results;
        }
    }
}
