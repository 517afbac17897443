namespace System.Windows.Forms
{
    public class ImageCombo : ComboBox {}
    public class ImageComboItem {}
}
