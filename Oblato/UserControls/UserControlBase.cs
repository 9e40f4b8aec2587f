/*
 * Base for the plan visuals: each instance starts offset by the view manager's translation, which
 * is read once at construction.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Util;

namespace Oblato.UserControls
{
    public class UserControlBase : ContentControl
    {
        public UserControlBase()
        {
            RenderTransform = new TranslateTransform(ViewManager.Instance.VisualTranslateX, ViewManager.Instance.VisualTranslateY);
        }
    }
}
