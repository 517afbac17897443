/*
 * Supplies two implementations of the policy navigation interface. The graphical wrapper, built by
 * UINavigationFactory, keeps one NavigationPanel per navigation id and fills it with buttons
 * tagged by SecurityPolicyPanels values. It keeps selection exclusive across panels, clearing
 * every other panel when an item is selected, and forwards clicks from a panel as
 * OnNavigationSelectedChanged. The MMC wrapper builds no controls. It records item names and
 * panels under consecutive integer ids, maps ids to image indexes, and raises events for its host
 * to act on.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using Caltavex.UI.Common.Controls.SecurityPolicy;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.SecurityPolicy.Utils;


namespace Caltavex.Protector.Admin.App.UI.Controls
{
    public class PoilicyNavigationUiWrapper : IPolicyNavigation
    {
        #region consts

        private const int DEFAULT_NAVIGATION_NUMBER = 3;

        #endregion

        /// <summary>
        /// Keyed by navigation id, with the NavigationPanel created for that id as the value.
        /// Hashtable order is not defined, so the scans below visit panels in no fixed order.
        /// </summary>
        private Hashtable _navigationPanels = null;

        internal PoilicyNavigationUiWrapper()
        {
            _navigationPanels = new Hashtable( DEFAULT_NAVIGATION_NUMBER );
        }

        #region properties

        public event NavigationSelectedChangedHandler OnNavigationSelectedChanged;

        public bool IsGraphicNavigation
        {
            get { return true; }
        }

        #endregion

        /// <summary>
        /// Each id must be new, because Hashtable.Add throws on a duplicate key. The panel must be
        /// registered here before AddItem uses its id, since a lookup of an unknown id yields null.
        /// </summary>
        public object NavigationControlFactory(string id)
        {
            NavigationPanel newNavigation = _CreateNavigationPanel( id );
            _navigationPanels.Add( id, newNavigation );

            return newNavigation;
        }

        /// <summary>
        /// Finds the panel that owns a button tagged with itemPanel, selects that button and clears
        /// all other panels. If no button carries the tag, the id is empty, so every panel with
        /// another id is cleared and nothing is selected.
        /// </summary>
        public void SelectItem( SecurityPolicyPanels itemPanel )
        {
            _SelectItem( itemPanel, _GetNavigationIdFromItemTag( itemPanel ), true );
        }

        public void AddItem(string navigationId, string itemName, SecurityPolicyPanels panel, bool pressed)
        {
            _GetNavigationPanel( navigationId ).AddNavigationItem( itemName, panel, pressed );
        }

        /// <summary>
        /// Handles a click inside one panel. Passing false leaves that panel's own buttons as the
        /// click set them and clears only the other panels; listeners then get the item and the
        /// panel's name.
        /// </summary>
        private void _Panel_OnNavigationItemSelected(object sender, NavigationPanelEventArgs e)
        {
            _SelectItem( e.ItemTag, (sender as NavigationPanel).Name, false );
            _FireOnNavigationSelectedChanged( (SecurityPolicyPanels) e.ItemTag, (sender as NavigationPanel).Name );
        }

        /// <summary>
        /// Walks every registered panel. Panels whose key differs from navigationId are fully
        /// unselected, and the matching panel selects the button tagged itemTag only when select is
        /// true.
        /// </summary>
        public void _SelectItem( object itemTag, string navigationId, bool select )
        {
             IDictionaryEnumerator enumerator = _navigationPanels.GetEnumerator();

            while( enumerator.MoveNext() )
            { 
                if ( enumerator.Key.Equals( navigationId ) != true )
                {
                    _GetNavigationPanel( enumerator.Key as string ).UnselectAllButtons();
                }
                else
                {
                    if ( select == true )
                    {
                        _GetNavigationPanel( navigationId ).SelectButton( itemTag ); 
                    }
                }
            }
        }

        /// <summary>
        /// Returns the key of the first panel, in Hashtable order, that holds a button whose Tag
        /// equals tag, or an empty string if none does. The inner break stops the button scan, and
        /// the check below ends the panel scan.
        /// </summary>
        private string _GetNavigationIdFromItemTag( object tag )
        {
            string navigationId = "";
            IDictionaryEnumerator enumerator = _navigationPanels.GetEnumerator();

            while( enumerator.MoveNext() )
            { 
                NavigationPanel navigationPanel = (NavigationPanel)enumerator.Value;

                foreach( FiveImagesButton button in navigationPanel.Buttons )
                {
                    if ( button.Tag.Equals( tag ) == true )
                    {
                        navigationId = enumerator.Key.ToString();
                        break; 
                    }
                }

                if ( navigationId != "" )
                {
                    break;
                }
            }

            return navigationId;
        }

        /// <summary>
        /// The panel's Name is set to the id, and the click handler later reads it back as the
        /// navigation id.
        /// </summary>
        private NavigationPanel _CreateNavigationPanel(string id)
        {
            NavigationPanel panel = new NavigationPanel();

            panel.BackColor = SystemColors.Control;
			panel.CaptionBorderColor = Color.White;
			panel.CaptionBorderThickness = 1;
			panel.Name = id;
			panel.OnNavigationItemSelected += new NavigationItemSelectedHandler(_Panel_OnNavigationItemSelected);

            return panel;
        }

        private NavigationPanel _GetNavigationPanel(string id)
        {
            return _navigationPanels[id] as NavigationPanel;
        }

        private void _FireOnNavigationSelectedChanged(SecurityPolicyPanels panel, string navigationId)
        {
            if ( OnNavigationSelectedChanged != null )
            {
                OnNavigationSelectedChanged( this, new NavigationItemSelectedEventArgs( panel, navigationId ) );
            }
        }
    }
    /// <summary>
    /// Each call returns a new wrapper with its own empty panel table.
    /// </summary>
    public class UINavigationFactory:IPolicyNavigationFactory
	{
		#region IPolicyNavigationFactory Members

		public IPolicyNavigation CreateNavigation()
		{
            return new PoilicyNavigationUiWrapper();
		}

		#endregion
	}

    public class PolicyNavigationMMCWrapper : IPolicyNavigation
    {
        public delegate void NodeChangedEventHandler( object sender, NavigationItemSelectedEventArgs e );

        #region members
        public event NavigationSelectedChangedHandler OnNavigationSelectedChanged;
        public event NodeChangedEventHandler OnNodeChanged = null;
        /// <summary>
        /// _panels maps a consecutive integer id to an item name, and _panelIds maps the same id to
        /// its panel; AddItem keeps the two tables in step.
        /// </summary>
        private SortedList _panels = new SortedList();
        private Hashtable _panelIds = new Hashtable();
        private bool _isContentInspectionEnabled = false;
        /// <summary>
        /// Maps an id to an image index; it is filled once in the constructor.
        /// </summary>
        private Hashtable _imagesToPanels = new Hashtable();
        #endregion

        #region properties
        public bool IsContentInspectionEnabled
        { 
            get
            {
                return _isContentInspectionEnabled;
            }
        }

        public bool IsGraphicNavigation
        {
            get { return false; }
        }

        public SortedList Panels
        {
            get
            {
                return _panels;
            }
        }

        public SecurityPolicyPanels GetPanelById(int id)
        {
            return (SecurityPolicyPanels)_panelIds[id];
        }
        #endregion

        public PolicyNavigationMMCWrapper( bool isContentInspectionEnabled )
        {
            _isContentInspectionEnabled = isContentInspectionEnabled;
            
            _imagesToPanels.Add(0,10);
            _imagesToPanels.Add(1,9);
            _imagesToPanels.Add(2,2);
            _imagesToPanels.Add(3,11);
            _imagesToPanels.Add(4,5);
            _imagesToPanels.Add(5,12);
            _imagesToPanels.Add(6,7);
            _imagesToPanels.Add(7,0);
            _imagesToPanels.Add(8,4);
            _imagesToPanels.Add(9,3);
            // Only id 10 depends on the content-inspection flag, mapping to 1 when the flag is set
            // and to 6 otherwise.
            if ( _isContentInspectionEnabled )
            {
                _imagesToPanels.Add(10,1);
            }
            else
            {
                _imagesToPanels.Add(10,6);
            }
            _imagesToPanels.Add(11,8);
        }

        #region public methods
        /// <summary>
        /// No control is built, and the id itself is handed back.
        /// </summary>
        public object NavigationControlFactory(string id)
        {
            return id;
        }

        /// <summary>
        /// Raises OnNodeChanged with an empty navigation id; if nothing is subscribed, a message
        /// box is shown instead.
        /// </summary>
        public void SelectItem( SecurityPolicyPanels panel )
        {
            if ( OnNodeChanged != null )
            {
                OnNodeChanged(this, new NavigationItemSelectedEventArgs( panel, string.Empty));
            }
            else
            {
                MessageBox.Show("OnNodeChanged is null");
            }
        }
        /// <summary>
        /// Unlike SelectItem, this raises OnNavigationSelectedChanged rather than OnNodeChanged,
        /// and does nothing when no one is subscribed.
        /// </summary>
        public void NavigateTo( SecurityPolicyPanels panel )
        {
            // Navigate into Mmc Node
            _FireOnNavigationSelectedChanged( panel, string.Empty );
        }

        /// <summary>
        /// Convert.ToInt32 turns a missing entry (null) into 0, so any id outside 0 to 11 gives
        /// image index 0.
        /// </summary>
        public int GetImageIndexById( int id )
        {
            return Convert.ToInt32( _imagesToPanels[id] );
        }

        /// <summary>
        /// navigationId and pressed are ignored. The new id is the count before adding, so the
        /// first item gets 0 in both tables, the second gets 1, and so on.
        /// </summary>
        public void AddItem(string navigationId, string itemName, SecurityPolicyPanels panel, bool pressed)
        {
            _panels.Add( _panels.Count, itemName );
            _panelIds.Add( (_panels.Count-1), panel );
        }
        #endregion

        #region private methods
        private void _FireOnNavigationSelectedChanged(SecurityPolicyPanels panel, string navigationId)
        {
            if ( OnNavigationSelectedChanged != null )
            {
                OnNavigationSelectedChanged( this, new NavigationItemSelectedEventArgs( panel, navigationId ) );
            }
        }
        #endregion
    }
}
