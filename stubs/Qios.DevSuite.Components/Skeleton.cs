namespace Qios.DevSuite.Components
{
    public class QMenuItem {}
    public class QContextMenu {}
    public class QMainMenu {}
    public class QMenuEventArgs : System.EventArgs {}
    public delegate void QMenuEventHandler(object sender, QMenuEventArgs e);
    public class QMenuCancelEventArgs : System.EventArgs {}
    public delegate void QMenuCancelEventHandler(object sender, QMenuCancelEventArgs e);
    public class QTabControl : System.Windows.Forms.Control {}
    public class QTabPage : System.Windows.Forms.Control {}
    public class QTabButton {}
    public class QTabPageChangeEventArgs : System.EventArgs {}
    public delegate void QTabPageChangeEventHandler(object sender, QTabPageChangeEventArgs e);
    public class QShape {}
    public class QMargin {}
    public class QPadding {}
    public class QFontStyle {}
    public class QExplorerBar : System.Windows.Forms.Control {}
    public class QExplorerItem {}
    public class QCommandControlContainer {}
    public class QPanel : System.Windows.Forms.Panel {}
    public class QMarkupLabel : System.Windows.Forms.Control {}
    public class QBalloon {}
    public enum QColorStyle { Solid, Linear, Transparent }
    public enum QBaseShapeType { RectTransparent, RoundedUpperCorners, Reverse }
    public enum QFontScope { ContainerControl }
    public enum QTabButtonDockStyle { Auto }
    public enum QHotkeyVisibilityType { Hidden }
    public enum QContentOrientation { Rotate90CW }
    public enum QImageAlign { }
    public enum QTabStripScrollBehaviors { }
}
namespace Qios.DevSuite.Components.Assistance { internal class P {} }
