/*
 * Code-behind for a user control that only loads its XAML-declared layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace DeleteFromEntitySet
{
    public partial class MainPage : UserControl
    {
        public MainPage()
        {
            // Must run before any named XAML element is accessed.
            InitializeComponent();
        }
    }
}
