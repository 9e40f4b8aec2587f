/*
 * Keeps one process-wide, observable list of report images and builds, re-renders and removes its
 * entries. AddImage copies the caller's settings and the current filter state of
 * ViewManager.Instance into a new DocImage, appends it and renders it at once, while
 * UpdateAllImages renders every stored image again. The print classes later read DocumentImages
 * and pick images by ImageType.
 */
using System.Windows;
using CentralDataManager;
using DataModel;
using Util;

namespace DocWriter
{
    /// <summary>
    /// Liste, die alle DocImage-Objekte beinhaltet, die in das Dokument aufgenommen werden sollen. 
    /// </summary>
    public class ImageHandler
    {
        /// <summary>
        /// Static and shared, so an image added anywhere stays listed until Reset, ClearImages or
        /// ClearAutomaticImages takes it out again.
        /// </summary>
        public static readonly System.Collections.ObjectModel.ObservableCollection<DocImage> DocumentImages =
            new System.Collections.ObjectModel.ObservableCollection<DocImage>();

        /// <summary>
        /// Entfernt alle Elemente aus der Liste DocumentImages
        /// </summary>
        public static void Reset()
        {
            // Removing items one at a time raises a separate Remove notification per image,
            // whereas ClearImages raises a single Reset notification.
            while (DocumentImages.Count > 0)
            {
                DocumentImages.RemoveAt(0);
            }
        }

        public static void AddImage(bool renderFullImage, Rect userDefinedImageRegion,
                                   DocImageType imageType,
                                   object selectedLastfallLFK,
                                   LFKResultDisplayUnit displayUnit,
                                   ResultVisualizationType resultVisualizationType,
                                   LoadVisualizationType loadVisualizationType = LoadVisualizationType.Vektorpfeile,
                                   bool isAutomaticImage = false,
                                   AxisType axisType = AxisType.X,
                                   SupportImageValueDisplayType supportImageType = SupportImageValueDisplayType.Normal)
        {
            DocImage image = new DocImage();
            image.RenderFullImage = renderFullImage;
            image.UserDefinedImageRegion = userDefinedImageRegion;
            image.ImageType = imageType;
            image.SelectedLastfallLFK = selectedLastfallLFK;
            image.DisplayUnit = displayUnit;
            image.ResultVisualizationType = resultVisualizationType;
            image.IsAutomaticImage = isAutomaticImage;
            image.Axis = axisType;
            image.SupportImageType = supportImageType;

            // Filter bounds are copied when the image is created, so later filter changes in the
            // view do not reach images already in the list; with the filter off, min and max keep
            // DocImage's defaults.
            image.IsFilterEnabled = ViewManager.Instance.IsFilterEnabled;
            if (image.IsFilterEnabled)
            {
                image.MinFilterValue = ViewManager.Instance.MinimumFilterValue;
                image.MaxFilterValue = ViewManager.Instance.MaximumFilterValue;
            }

            // The image is listed before it is rendered, so observers of DocumentImages see it
            // even while RenderImage is still running.
            DocumentImages.Add(image);
            image.RenderImage();
        }

        public static void ClearAutomaticImages()
        {
            // The predicate selects only images flagged IsAutomaticImage; images added with the
            // default isAutomaticImage false stay in the list.
            DocumentImages.RemoveAll((DocImage img) => img.IsAutomaticImage);
        }

        public static void ClearImages()
        {
            DocumentImages.Clear();
        }

        public static void UpdateAllImages()
        {
            foreach (DocImage img in DocumentImages)
            {
                img.RenderImage();
            }
        }

    }
}
