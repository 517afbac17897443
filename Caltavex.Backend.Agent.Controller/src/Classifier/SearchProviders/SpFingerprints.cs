namespace Caltavex.Backend.Agent.Controller.Classifier.SearchProviders
{
    public class SpFingerprints
    {
		/// <summary>
		/// Declared here but not read by the methods of this class.
		/// </summary>
		private const double RatioToSwitchToPolicySearch_ = 5.0;

        private Caltavex.Common.Policy.Inspector.FingerPrintsConfig fpConfig_;
        private Caltavex.Common.Policy.Inspector.FingerPrinter scanner_;

		private System.Collections.Generic.Dictionary<string, TokenPatternData> paths_;
		private System.Collections.Generic.Dictionary<string, bool> hashesToCheck_;
		private System.Collections.Generic.Dictionary<string, Caltavex.Utils.TextExtraction.IPattern> fingerPrints_;
        // Constructor
        public SpFingerprints()
        {
            this.fpConfig_ = null;
            this.scanner_ = null;

			this.paths_ = new System.Collections.Generic.Dictionary<string, TokenPatternData>();
			this.hashesToCheck_ = new System.Collections.Generic.Dictionary<string, bool>();
			this.fingerPrints_ = new System.Collections.Generic.Dictionary<string, Caltavex.Utils.TextExtraction.IPattern>();
        }
        

        /// <summary>
        /// PLEASE NOTICE - for time being this function being used only with log file search
        /// returns a list that contains match items
        /// match items included in this list do not include locations
        /// if there are 5 fingerprints that are suspected to be a match all of them are encapsulated in a match item
        /// because the all have the same data item id, item id and context id
        /// </summary>
        public System.Collections.Generic.IList<Caltavex.Common.Events.Inspector.MatchedItem> Search(Caltavex.Common.InspectorEntities.RawInfo[] arrRi, SearchInstruction si, System.Collections.Generic.IEnumerable<Caltavex.Utils.TextExtraction.IPattern> hashes)
        {
            System.Collections.Generic.List<Caltavex.Common.Events.Inspector.MatchedItem> matchedItems = new System.Collections.Generic.List<Caltavex.Common.Events.Inspector.MatchedItem>();

            // The config and scanner are built from the first call's search instruction and reused
            // by all later calls.
            if (this.fpConfig_ == null)
            {
                System.Collections.Generic.IList<string> lpath;
                this.fpConfig_ = Caltavex.Common.Policy.DlpPolicyUtils.ReadSearchProviderArgsFromFingerPrintsRule(si.SearchArgsText, out lpath);

                this.scanner_ = new Caltavex.Common.Policy.Inspector.FingerPrinter(this.fpConfig_);
                this.scanner_.NewFingerprint += this.NewFingerprintFound_;
            }

            foreach (Caltavex.Utils.TextExtraction.IPattern hash in hashes)
            {			
                // Hashes accumulate across calls; a later pattern with the same hash text replaces
                // the earlier one.
                this.fingerPrints_[hash.Pattern] = hash;
            }

            foreach (Caltavex.Common.InspectorEntities.RawInfo ri in arrRi)
            {
                string text = ri.Text;
                if (!string.IsNullOrEmpty(text))
                {
                    // InspectText raises NewFingerprint for each signature found, which fills
                    // hashesToCheck_ before the loop below.
                    this.scanner_.InspectText(text);
	                
					foreach (string hash in this.hashesToCheck_.Keys)
					{
						Caltavex.Utils.TextExtraction.IPattern ipattern;
						if (fingerPrints_.TryGetValue(hash, out ipattern)) 
						{
							TokenPatternData tpd = (TokenPatternData)ipattern;
                            // PublicInfo holds a comma-separated list of paths. A path shared by
                            // several hashes keeps the last one seen.
                            string[] paths = tpd.PublicInfo.Split(',');

                            foreach (string path in paths) 
                            {
								this.paths_[path] = tpd;
							}
						}
					}
                               
                    // Hashes and paths are cleared for each RawInfo, so matches never carry over
                    // between items.
                    hashesToCheck_.Clear();

                    // we don't have any locations here... so we use it for a different purpose
                    // we want to update the bytes added for incident size so we save this information here in the match index array
                    // the good news is that the incident default layout view is "binary" which
                    // seems exactly like an array of bytes...
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    TokenPatternData td = null;
                    int matchCounter = 0;
                    // The item id is taken from the last path's pattern. The count is the number
                    // of distinct paths: for example paths a and b give the text "a,b" and count
                    // 2.
                    foreach (System.Collections.Generic.KeyValuePair<string, TokenPatternData> kv in this.paths_)
                    {
                        sb.Append(kv.Key);                       
                        sb.Append(",");

                        td = kv.Value;
                        ++matchCounter;
                    }

                    if (td != null && sb.Length > 0)
                    {
                        // we want to take the item id of the data item
                        Caltavex.Common.Events.Inspector.MatchedItem mi 
                            = new Caltavex.Common.Events.Inspector.MatchedItem(td.ItemId, matchCounter, td, ri.Context.Id, 
                                                        sb.ToString(0, sb.Length - 1), 0, new int[1]);
                        matchedItems.Add(mi);
                    }
                    this.paths_.Clear();
                }
            }
            return matchedItems;
        }

        #region private
        /// <summary>
        /// Converts the signature to uppercase hex so it can be compared with the stored hash
        /// patterns, for example bytes 0x0A 0xFF give "0AFF".
        /// </summary>
        private void NewFingerprintFound_(object sender, byte[] signatureBytes)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(signatureBytes.Length);
            foreach (byte b in signatureBytes)
                sb.Append(b.ToString("X2"));

	    
	    this.hashesToCheck_[sb.ToString()] = true;
        }

        #endregion
    }
}
