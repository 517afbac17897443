/*
 * Static front end that keeps at most one PleaseWaitForm referenced and routes progress and text
 * updates to it. Two flags gate the calls. _isEnabled must be set true first, or the show and
 * update calls do nothing, and _isShown records whether the form is on screen. ShowWaitForm shows
 * and sizes the form once, and later calls only refresh its content. CloseWaitForm closes the form
 * and drops it. Update methods call Application.DoEvents after each change so pending messages are
 * processed at once.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Caltavex.Protector.Admin.App.UI.Controls
{
	public static class StartupWaitForm
	{
        #region consts

        private const int FORM_WIDTH = 297;
        private const int MAIN_LABEL_WIDTH = 256;
        private const int SECONDARY_LABEL_WIDTH = 256;
        private const int PROGRESS_BAR_WIDTH = 266;

        #endregion

        private static PleaseWaitForm _waitForm = null;
        private static bool _isShown = false;
        private static bool _isEnabled = false;

        /// <summary>
        /// Created lazily on first access, even while disabled, so SetOwner and SetMaxProgress can
        /// create the form without showing it.
        /// </summary>
        public static PleaseWaitForm Instance
        {
            get
            {
                if ( _waitForm == null )
                {
                    _waitForm = new PleaseWaitForm();
                }

                return _waitForm;
            }
        }
        
        public static bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;

                // Disabling while the form is on screen closes it at once, so later update calls
                // become no-ops.
                if ( (_isEnabled == false) && (_isShown == true) )
                {
                    CloseWaitForm();
                }
            }
        }

        public static void AdvanceProgress( int count )
        {
            if ( (_isEnabled == true) && (_isShown == true) )
            {
                Instance.AdvanceProgress( count );

                Application.DoEvents();
            }
        }

        /// <summary>
        /// Checks only _isEnabled and not _isShown, so a maximum can be set before showing;
        /// ShowWaitForm then overwrites it with its own argument.
        /// </summary>
        public static void SetMaxProgress( int maxProgress )
        {
            if ( _isEnabled == true ) 
            {
                Instance.MaxProgress = maxProgress;
            }
        }
            
        public static void ShowWaitForm( int maxProgress, string textToShow, Font screenFont, Image background )
        {
            ShowWaitForm( maxProgress, textToShow, string.Empty, screenFont, background );
        }
        /// <summary>
        /// Text, maximum, font and background are reapplied on every call and progress restarts at
        /// 0, but the sizing below happens only on the first show.
        /// </summary>
        public static void ShowWaitForm( int maxProgress, string textToShow, string secondTextToShow, Font screenFont, Image background )
        {
            if ( _isEnabled == true )
            {
                PleaseWaitForm tmpWaitForm = Instance;

                tmpWaitForm.ResetProgressValue();
                tmpWaitForm.MainLabel = textToShow;
                tmpWaitForm.SecondLabel = secondTextToShow;
                tmpWaitForm.MaxProgress = maxProgress;
                tmpWaitForm.Font = screenFont;
                tmpWaitForm.BackgroundImage = background;

                if ( _isShown == false )
                {
                    _isShown = true;
                    tmpWaitForm.Show();

                    tmpWaitForm.Width = FORM_WIDTH;
                    tmpWaitForm.SetMainLabelWidth( MAIN_LABEL_WIDTH );
                    tmpWaitForm.SetSecondaryLabelWidth( SECONDARY_LABEL_WIDTH );
                    // A maximum of 0 hides the bar. This runs after SetSecondaryLabelWidth, so the
                    // bar ends 266 wide rather than the 312 that call sets.
                    tmpWaitForm.SetProgressVisibility( (maxProgress == 0) ? false : true, PROGRESS_BAR_WIDTH );
        
                    Application.DoEvents();
                }


            }
        }

        public static void SetOwner( Form owner )
        {
            Instance.Owner = owner;
        }

		public static void CloseWaitForm()
		{
			if (_isShown)
			{
                Instance.Close();
                // Dropping the reference makes the next Instance access create a new form instead
                // of reusing the closed one.
                _waitForm = null;

                _isShown = false;
			}
		}
        /// <summary>
        /// Sets the screen main label to the new text.
        /// </summary>
        /// <param name="newText"> New text to be set </param>
		public static void SetMainLabel( string newText )
		{
            if ( (_isEnabled == true) && ( _isShown == true ) )
            {
                Instance.MainLabel = newText;
                Instance.Refresh();
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Each call also advances the bar by one, so after ShowWaitForm with a maximum of 5, five
        /// SetSecondLabel calls fill the bar.
        /// </summary>
        public static void SetSecondLabel( string newText )
        {
            if ( (_isEnabled == true) && ( _isShown == true ) )
            {
                Instance.SecondLabel = newText;
                Instance.AdvanceProgress( 1 );               
                Instance.Refresh();

                Application.DoEvents();
            }
        }
	}
}
