using DataModel;
using System.Windows;
using Util;

namespace Oblato.UserControls
{
    /// <summary>
    /// Interaction logic for VSurface.xaml
    /// </summary>
    public partial class VSurface : UserControlBase
    {
        /// <summary>
        /// Surfaces have only their XAML layout. No selection or context menu is wired here.
        /// </summary>
        public VSurface()
        {
            InitializeComponent();
        }
    }
}
