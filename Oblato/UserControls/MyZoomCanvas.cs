/*
 * Canvas that zooms its content through a LayoutTransform and keeps that zoom in sync both ways
 * with ViewManager: IsSystemCanvas selects CurrentSystemZoomLevel or CurrentResultZoomLevel.
 * Setting Scale pushes the value to ViewManager, and ViewManager's change event sets Scale back;
 * the unchanged-value check ends that cycle. It also reports the mouse position in model
 * coordinates to ViewManager.CursorPosition and draws a tiled background grid from GlobalSettings.
 * The transform, handlers and background are created only in the Initialized handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Util;

namespace Oblato.UserControls
{
    class MyZoomCanvas : Canvas
    {
        /// <summary>
        /// Chooses which ViewManager zoom level this canvas follows and writes back.
        /// </summary>
        public bool IsSystemCanvas { get { return (bool)GetValue(IsSystemCanvasProperty); } set { SetValue(IsSystemCanvasProperty, value); } }
        public static readonly DependencyProperty IsSystemCanvasProperty = DependencyProperty.Register("IsSystemCanvas", typeof(bool), typeof(MyZoomCanvas), new PropertyMetadata(false));

        private double mScale = 1.0;
        /// <summary>
        /// Clamps the value to ViewManager's MinZoomLevel..MaxZoomLevel, so a value above
        /// MaxZoomLevel becomes MaxZoomLevel. If the clamped value equals the current scale, it
        /// returns before touching the transform or ViewManager; this stops the ViewManager change
        /// event from bouncing back in a loop.
        /// </summary>
        public double Scale
        {
            get { return mScale; }
            set
            {
                // Check bounds
                if (value < ViewManager.Instance.MinZoomLevel)
                {
                    value = ViewManager.Instance.MinZoomLevel;
                }
                else if (value > ViewManager.Instance.MaxZoomLevel)
                {
                    value = ViewManager.Instance.MaxZoomLevel;
                }

                // Escape checks
                if(value == mScale)
                {
                    return;
                }

                mScale = value;
                
                mCanvasScaleTransform.ScaleX = mScale;
                mCanvasScaleTransform.ScaleY = mScale;
                // LayoutTransform rather than RenderTransform, so layout and scroll extents take
                // the zoom into account.
                this.LayoutTransform = mCanvasScaleTransform;

                if (IsSystemCanvas)
                {
                    if (mScale != ViewManager.Instance.CurrentSystemZoomLevel)
                    {
                        ViewManager.Instance.CurrentSystemZoomLevel = mScale;
                    }
                }
                else
                {
                    if (mScale != ViewManager.Instance.CurrentResultZoomLevel)
                    {
                        ViewManager.Instance.CurrentResultZoomLevel = mScale;
                    }
                }

            }

        }


        /// <summary>
        /// Has to be changed with care, because anywhere the ScaleTransorm is used in anyway. Use with care and test afterwards if all is working properly!
        /// </summary>
        ScaleTransform mCanvasScaleTransform;


        /// <summary>
        /// All setup waits for Initialized, so mCanvasScaleTransform exists only from then on.
        /// </summary>
        public MyZoomCanvas()
        {


            this.Initialized += MyZoomCanvas_Initialized;
            
        }

        private void MyZoomCanvas_Initialized(object sender, EventArgs e)
        {
            this.RenderTransformOrigin = new Point(0.5, 0.5);



            mCanvasScaleTransform = new ScaleTransform(1.0, 1.0);
            this.LayoutTransform = mCanvasScaleTransform;

            
            // Weak, so a removed canvas can be collected.
            System.ComponentModel.PropertyChangedEventManager.AddHandler(GlobalSettings.Instance, GlobalSettings_PropertyChanged, string.Empty);
            System.ComponentModel.PropertyChangedEventManager.AddHandler(ViewManager.Instance, ViewManager_PropertyChanged, string.Empty);
            MouseMove += MyZoomCanvas_MouseMove;
            SetupBackground();
        }

        /// <summary>
        /// GetPosition in the canvas's own coordinates is not affected by its LayoutTransform, so
        /// only the view translation and ScaleFactor are removed. Example: X 250, VisualTranslateX
        /// 50, ScaleFactor 100 gives (250 - 50) / 100 = 2.0, rounded to one decimal.
        /// </summary>
        private void MyZoomCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(this);

            double x = p.X;
            double y = p.Y;

            x -= ViewManager.Instance.VisualTranslateX;
            y -= ViewManager.Instance.VisualTranslateY;

            x /= ViewManager.Instance.ScaleFactor;
            y /= ViewManager.Instance.ScaleFactor;

            x = Math.Round(x, 1);
            y = Math.Round(y, 1);

            ViewManager.Instance.CursorPosition = new Point(x, y);
        }

        /// <summary>
        /// Each canvas reacts only to the zoom level matching its IsSystemCanvas value.
        /// </summary>
        private void ViewManager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "CurrentSystemZoomLevel" && IsSystemCanvas)
            {
                
                this.Scale = ViewManager.Instance.CurrentSystemZoomLevel;
            }else if(e.PropertyName == "CurrentResultZoomLevel" && !IsSystemCanvas)
            {
                this.Scale = ViewManager.Instance.CurrentResultZoomLevel;
            }
        }

        private void GlobalSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "BackgroundGridSize" || e.PropertyName == "IsBackgroundGridVisible")
            {
                SetupBackground();
            }
        }

        /// <summary>
        /// Rebuilds the brush on every grid setting change. The grid size is multiplied by
        /// ScaleFactor to get canvas units, e.g. 0.5 × 100 gives tiles of 50. Each tile draws a
        /// light-gray horizontal and vertical line from its top-left corner, and tiling these lines
        /// forms the grid.
        /// </summary>
        private void SetupBackground()
        {
            // Background grid
            double gridSize = GlobalSettings.Instance.BackgroundGridSize * ViewManager.Instance.ScaleFactor;
            VisualBrush brush = new VisualBrush();
            brush.Viewport = new Rect(-0.3, -0.3, gridSize, gridSize);
            brush.ViewportUnits = BrushMappingMode.Absolute;
            brush.TileMode = TileMode.Tile;
            brush.Stretch = Stretch.Fill;
            
            Grid visual = new Grid() { Width = 9999, Height = 9999 };
            visual.Children.Add(new Rectangle() { Width = 1, Height = 0.03, Fill = new SolidColorBrush(Colors.LightGray), HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top });
            visual.Children.Add(new Rectangle() { Height = 1, Width = 0.03, Fill = new SolidColorBrush(Colors.LightGray), HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top });


            brush.Visual = visual;

            this.Background = brush;

            
            // Hiding sets opacity to 0 instead of removing the brush, so the canvas keeps a
            // Background.
            if (GlobalSettings.Instance.IsBackgroundGridVisible == false)
            {
                this.Background.Opacity = 0;
            }
            else
            {
                this.Background.Opacity = 1;
            }

        }

  

    }
}
