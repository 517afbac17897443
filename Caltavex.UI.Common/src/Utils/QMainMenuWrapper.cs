using System;
using System.ComponentModel;
using Qios.DevSuite.Components;

namespace Caltavex.UI.Common.Utils
{
    /// <summary>
    /// The Qios menu bar of the console's main window, set up by designer code.
    /// </summary>
    public class QMainMenuWrapper : QMainMenu, ISupportInitialize
    {
        /// <summary>The identity the menu's saved state is kept under.</summary>
        public Guid PersistGuid { get; set; }

        /// <summary>Starts a batch of designer settings.</summary>
        public void BeginInit()
        {
            SuspendLayout();
        }

        /// <summary>Ends a batch of designer settings.</summary>
        public void EndInit()
        {
            ResumeLayout();
        }
    }
}
