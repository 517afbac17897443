// Stand-in for Xceed's Windows Forms UI library (Xceed.UI): the look a themed control asks for.

namespace Xceed.UI
{
    /// <summary>
    /// The visual style of a themed control. The stand-in draws every style the Windows Forms way.
    /// </summary>
    public enum UIStyle
    {
        System, Standard, StandardBlue, Blue, Custom, Flat, XP, WindowsXP, WindowsClassic, Whidbey,
        Lunar, Liberty, Metro, Optimistic, Professional, SubActive, SmartUI, Caltavex,
        Office2000, Office2003, OfficeXP, Office2007, Office2007Blue, Office2007_Blue, Office2007_Silver,
        Office2k7SilverTeal, FixedStandardGradients_Office2000, MicrosoftOffice2003,
        Microsoft, Microsoft2003, Microsoft7, MicrosoftCustom, MicrosoftDotNet_01, MicrosoftXP,
        MSN_Messenger_2003, ExplorerBar, ExplorerBarBlue, XPExplorerBar,
        VS2005, VisualStudio, VisualStudio2005, VisualStudio2010, VisualStudioBlue, VisualStudioNet
    }
}
