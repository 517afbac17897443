using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Caltavex.Protector.Admin.UI.Worlds.Controls;
using Xunit;

namespace Caltavex.Tests.UI
{
    /// <summary>
    /// The console's world switcher shows a shaped button per world (the image's corner colour is cut
    /// out); clicking one names its world to the console.
    /// </summary>
    public class WorldsButtonsPanelTests
    {
        [Fact]
        public void ClickedButtonNamesItsWorldAndIsShaped()
        {
            using (WorldsButtonsPanel panel = new WorldsButtonsPanel())
            {
                List<string> clicked = new List<string>();
                panel.Init(SystemFonts.DefaultFont, Color.Black, Color.White, Color.Blue, Color.Navy, Color.Gray);
                panel.ButtonClicked += clicked.Add;
                Bitmap icon = new Bitmap(16, 16);
                panel.AddButton("Home", "Home", icon, icon, icon);
                panel.AddButton("Policy", "Policy", icon, icon, icon);
                panel.ReDrawButtons();
                Assert.Equal("Home", panel.SelectedButtonName);

                WorldButton policy = (WorldButton)panel.Controls[2];
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(policy, new object[] { EventArgs.Empty });

                Assert.Equal("Policy", clicked[clicked.Count - 1]);
                Assert.False(policy.Region.IsVisible(policy.Width - 2, 0));
                Assert.True(policy.Region.IsVisible(policy.Width / 2, policy.Height / 2));

                // After the click, the console can switch back to the first world.
                panel.SelectButton("Home");
                Assert.Equal("Home", clicked[clicked.Count - 1]);
            }
        }
    }
}
