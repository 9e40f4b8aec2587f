/*
 * Builds an eight-step color legend for a finite-element result. UpdateUI reads the display unit
 * and filter settings from ViewManager and the extreme element results from CurrentFEResult. It
 * narrows them to one range and splits that range into seven equal bins. Each of Border1 to
 * Border8 is then colored with the heatmap brush at its position in the range and labelled with
 * its value. CurrentFEResult must be assigned before UpdateUI runs.
 */
using CentralDataManager;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Util;

namespace Oblato.UserControls.ResultVisuals
{
    public partial class ResultLegend : UserControl
    {
        /// <summary>
        /// UpdateUI reads this without a null check, so it must be set before every call.
        /// </summary>
        public FEResult CurrentFEResult;

        public ResultLegend()
        {
            InitializeComponent();
        }

        public void UpdateUI()
        {
            var displayUnit = ViewManager.Instance.LFKDisplayUnit;
            // get min and max
            double maxX = CurrentFEResult.MaxFEElementResult.GetValue(displayUnit, 'x');
            double maxY = CurrentFEResult.MaxFEElementResult.GetValue(displayUnit, 'y');
            double minX = CurrentFEResult.MinFEElementResult.GetValue(displayUnit, 'x');
            double minY = CurrentFEResult.MinFEElementResult.GetValue(displayUnit, 'y');
            // Both components are combined only for display units that the switch below does not
            // list.
            double max = Math.Max(maxX, maxY);
            double min = Math.Min(minX, minY);

            switch (displayUnit)
            {
                // These units show only the x component, so the y extremes are dropped. The fy,
                // Mxyz and N2 units below keep only y.
                case LFKResultDisplayUnit.fx:
                case LFKResultDisplayUnit.Mxy:
                case LFKResultDisplayUnit.N1:
                    max = maxX;
                    min = minX;
                    break;
                case LFKResultDisplayUnit.fy:
                case LFKResultDisplayUnit.Mxyz:
                case LFKResultDisplayUnit.N2:
                    max = maxY;
                    min = minY;
                    break;
            }

            // The filter can only narrow the range. For example, a max of 120 with a filter
            // maximum of 100 gives 100, and a min of -30 with a filter minimum of -10 gives -10.
            if(ViewManager.Instance.IsFilterEnabled)
            {
                max = Math.Min(max, ViewManager.Instance.MaximumFilterValue);
                min = Math.Max(min, ViewManager.Instance.MinimumFilterValue);
            }

            // Eight labels span seven bins, so the last label falls on max. With min 0 and max 70,
            // binSize is 10, the labels read 0, 10, …, 70, and the brush positions run 0, 1/7, …,
            // 1.
            double dif = max -  min;
            double binSize = dif / 7;

            double value = min;

            // An infinite binSize only comes from an overflowed dif. Setting value to NaN then
            // makes every label and brush position NaN. When max equals min, dif is 0 and every
            // position is 0/0, which is NaN.
            if (double.IsInfinity(Math.Abs(binSize)))
            {
                value = double.NaN;
            }

            Border1.Background = ImageHelper.GetHeatmapColorBrush((value - min) / dif);
            Border1.BorderBrush = ImageHelper.GetHeatmapColorBrush((value - min) / dif);

            // With the filter on, the first and last labels carry "<" and ">" marks, because their
            // values are the clamped filter bounds.
            if (ViewManager.Instance.IsFilterEnabled)
            {
                Text1.Text = "< " + Math.Round(value, 2).ToString(Globals.CurrentCulture);
            }
            else
            {
                Text1.Text = Math.Round(value, 2).ToString(Globals.CurrentCulture);
            }

            // Values accumulate by repeated addition, so the eighth can differ from max in the
            // last bits before rounding to two decimals.
            value += binSize;

            Border2.Background = ImageHelper.GetHeatmapColorBrush((value - min) / dif);
            Border2.BorderBrush = ImageHelper.GetHeatmapColorBrush((value - min) / dif);
            Text2.Text = Math.Round(value, 2).ToString(Globals.CurrentCulture);

            value += binSize;

            Border3.Background = ImageHelper.GetHeatmapColorBrush((value - min) / dif);
            Border3.BorderBrush = ImageHelper.GetHeatmapColorBrush((value - min) / dif);
            Text3.Text = Math.Round(value, 2).ToString(Globals.CurrentCulture);

            value += binSize;

            Border4.Background = ImageHelper.GetHeatmapColorBrush((value - min) / dif);
            Border4.BorderBrush = ImageHelper.GetHeatmapColorBrush((value - min) / dif);
            Text4.Text = Math.Round(value, 2).ToString(Globals.CurrentCulture);

            value += binSize;
            
            Border5.Background = ImageHelper.GetHeatmapColorBrush((value - min) / dif);
            Border5.BorderBrush = ImageHelper.GetHeatmapColorBrush((value - min) / dif);
            Text5.Text = Math.Round(value, 2).ToString(Globals.CurrentCulture);

            value += binSize;
            
            Border6.Background = ImageHelper.GetHeatmapColorBrush((value - min) / dif);
            Border6.BorderBrush = ImageHelper.GetHeatmapColorBrush((value - min) / dif);
            Text6.Text = Math.Round(value, 2).ToString(Globals.CurrentCulture);

            value += binSize;
            
            Border7.Background = ImageHelper.GetHeatmapColorBrush((value - min) / dif);
            Border7.BorderBrush = ImageHelper.GetHeatmapColorBrush((value - min) / dif);
            Text7.Text = Math.Round(value, 2).ToString(Globals.CurrentCulture);

            value += binSize;
            
            Border8.Background = ImageHelper.GetHeatmapColorBrush((value - min) / dif);
            Border8.BorderBrush = ImageHelper.GetHeatmapColorBrush((value - min) / dif);
            if (ViewManager.Instance.IsFilterEnabled)
            {
                Text8.Text = "> " + Math.Round(value, 2).ToString(Globals.CurrentCulture);
            }
            else
            {
                Text8.Text = Math.Round(value, 2).ToString(Globals.CurrentCulture);
            }
        }
    }
}
