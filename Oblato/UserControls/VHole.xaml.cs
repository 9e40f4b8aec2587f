/*
 * Hole visual whose code-behind only records a HoleVM data context. Any other value is ignored,
 * and the previous view model is kept.
 */
using DataModel;
using System.Windows;
using Util;

namespace Oblato.UserControls
{
    /// <summary>
    /// Interaction logic for VHole.xaml
    /// </summary>
    public partial class VHole : UserControlBase
    {
        private HoleVM mViewModel;

        public VHole()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null && e.NewValue is HoleVM)
            {
                mViewModel = e.NewValue as HoleVM;
            }
        }
    }
}
