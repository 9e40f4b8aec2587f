using System;
using System.Collections.Generic;
using System.Linq;
using DataModel;
using Util;
using CentralDataManager;
using ImageLibrary;
using System.Windows;
using System.Xml.Linq;
using System.Globalization;

namespace DocWriter
{
    /// <summary>
    /// Describes one report image: its kind, the load case or combination it shows, the region and
    /// filter, plus the rendered bytes, and saves and loads these settings as XML.
    /// </summary>
    public class DocImage : IOblatoSaveElement
    {
        /// <summary>
        /// Example: "Grafik des Eingabesystems" <br />
        /// Or: "Übersicht der Lasten; Lastfall: ..." <br />
        /// Or: "Lastfall: ...; Variable: ..."
        /// </summary>
        public string ImageDescriptionString
        {
            get
            {
                // Input images never depend on a load case, so they get a fixed caption even when
                // no case is selected.
                if (mImageType == DocImageType.InputImage)
                    return "Grafik des Eingabesystems";

                // An overview of loads with no selected case drops through to the final else
                // branch, which returns "Bild" because the case is null.
                if (mImageType == DocImageType.OverviewOfLoads && mSelectedLastfallLFK != null)
                {
                    string description = "Übersicht der Lasten; ";

                    // Anything that is not a Lastfall is cast to LastfallKombination, so another
                    // object type there would throw a null reference on Name.
                    if (mSelectedLastfallLFK is Lastfall)
                        description += "Lastfall: " + (mSelectedLastfallLFK as Lastfall).Name;
                    else
                        description += "Lastkombination: " + (mSelectedLastfallLFK as LastfallKombination).Name;

                    return description;
                }
                else if (mImageType == DocImageType.ResultImage)
                {
                    string description = "";

                    if (mSelectedLastfallLFK == null)
                        return "Bild";

                    if (mSelectedLastfallLFK is Lastfall)
                        description = "Lastfall: " + (mSelectedLastfallLFK as Lastfall).Name;
                    else
                        description = "Lastkombination: " + (mSelectedLastfallLFK as LastfallKombination).Name;

                    description += "; Variable: " + mDisplayUnit.ToString();

                    if (IsFilterEnabled)
                    {
                        // The format shows at least one and at most two decimals, so 0 prints as
                        // "0.0" and 12.345 as "12.35".
                        description += "; Werte gefiltert von " + String.Format("{0:0.0#}", MinFilterValue) + " bis " + String.Format("{0:0.0#}", MaxFilterValue);
                    }

                    return description;
                }
                else
                {
                    // Every remaining image type, support images included, takes this branch and
                    // always reports the unit as kN/m.
                    string description = "";

                    if (mSelectedLastfallLFK == null)
                        return "Bild";

                    if (mSelectedLastfallLFK is Lastfall)
                        description = "Lastfall: " + (mSelectedLastfallLFK as Lastfall).Name;
                    else
                        description = "Lastkombination: " + (mSelectedLastfallLFK as LastfallKombination).Name;

                    string unitString = "[kN/m]";

                    return "Gesamtsytem mit Auflagern. " + description + "; Auflagerwert: " + this.Axis.ToString() + "; Einheit: " + unitString;
                }
            }
        }

        /// <summary>
        /// Wether the full image should be rendered (from node 'minX' to 'maxX' etc.) or the user defined image.
        /// </summary>
        public bool RenderFullImage { get; set; }

        /// <summary>
        /// RenderImage and UpdateImageRegion never read this flag.
        /// </summary>
        public bool IsAutomaticImage { get; set; }

        // Over all input values
        private DocImageType mImageType;
        /// <summary>
        /// Lastfall or Lastfallkombination.
        /// </summary>
        private object mSelectedLastfallLFK;
        private LFKResultDisplayUnit mDisplayUnit;

        // Filter values
        public bool IsFilterEnabled = false;
        public double MinFilterValue = 0;
        /// <summary>
        /// With filtering off these bounds are still passed to the builders and still saved.
        /// </summary>
        public double MaxFilterValue = 999;

        /// <summary>
        /// The actual image byte array.
        /// </summary>
        private byte[] mImageByteArray;
        /// <summary>
        /// The actual legend image byte array (if the kind of image needs one)
        /// </summary>
        private byte[] mLegendByteArray;

        /// <summary>
        /// The overall image type.
        /// </summary>
        public DocImageType ImageType { get { return mImageType; } set { mImageType = value; } }

        /// <summary>
        /// Lastfall or Lastfallkombination, the image will be created with.
        /// </summary>
        public object SelectedLastfallLFK { get { return mSelectedLastfallLFK; } set { mSelectedLastfallLFK = value; } }

        /// <summary>
        /// The result variable that is displayed.
        /// </summary>
        public LFKResultDisplayUnit DisplayUnit { get { return mDisplayUnit; } set { mDisplayUnit = value; } }

        /// <summary>
        /// The kind of visualization, e.g. colors or lines
        /// </summary>
        public ResultVisualizationType ResultVisualizationType { get; set; }

        /// <summary>
        /// Which direction (e.g. x axis)
        /// </summary>
        public AxisType Axis { get; set; }

        /// <summary>
        /// Which value the numbers will show (e.g. forces)
        /// </summary>
        public SupportImageValueDisplayType SupportImageType { get; set; }

        /// <summary>
        /// The coordinate region.
        /// </summary>
        public Rect UserDefinedImageRegion { get; set; }

        /// <summary>
        /// The resulting image as byte array.
        /// </summary>
        public byte[] ImageByteArray 
        {
            get { return mImageByteArray; }
            set { mImageByteArray = value; } 
        }

        /// <summary>
        /// Legend image as byte array.
        /// </summary>
        public byte[] LegendByteArray
        {
            get { return mLegendByteArray; }
            set { mLegendByteArray = value; }
        }

        /// <summary>
        /// Renders the image and sets the appropriate property
        /// </summary>
        public void RenderImage()
        {
            // The region has to be updated before any builder call, because every branch below
            // draws from it.
            UpdateImageRegion();
            ImageBuilder imgBuilder = new ImageLibrary.ImageBuilder();

            if (this.ImageType == DocImageType.InputImage)
            {
                this.ImageByteArray = imgBuilder.CreateInputImage(this.UserDefinedImageRegion,
                                                    ViewManager.Instance.BearingVisualization, null);
            }
            else if (this.ImageType == DocImageType.OverviewOfLoads)
            {
                this.ImageByteArray = imgBuilder.CreateInputImage(this.UserDefinedImageRegion,
                                                    ViewManager.Instance.BearingVisualization, this.SelectedLastfallLFK);
            }
            else if (this.ImageType == DocImageType.ResultImage) // Results
            {
                this.ImageByteArray = imgBuilder.CreateResultImage(this.mSelectedLastfallLFK, this.UserDefinedImageRegion, 
                                        this.ResultVisualizationType, this.DisplayUnit, IsFilterEnabled, MinFilterValue, MaxFilterValue);

                // Only colour visualizations get a legend; for other types LegendByteArray keeps
                // whatever value it had before.
                if (this.ResultVisualizationType == ResultVisualizationType.Colors
                    || this.ResultVisualizationType == ResultVisualizationType.ColorsAndNumbers)
                {
                    // Include legend as well
                    LegendBuilder builder = new LegendBuilder();
                    this.LegendByteArray = builder.CreateLegend(this.mSelectedLastfallLFK, this.DisplayUnit, 
                                                                        IsFilterEnabled, MinFilterValue, MaxFilterValue);
                }
            }
            else if (this.ImageType == DocImageType.SupportResults)
            {
                this.ImageByteArray = imgBuilder.CreateSupportImage(this.mSelectedLastfallLFK, this.UserDefinedImageRegion, this.Axis,
                    this.SupportImageType);
            }
        }

        /// <summary>
        /// Sets the 'UserDefinedImageRegion' to a region so that the whole geometry is visible, if 'RenderFullImage' is set.
        /// </summary>
        private void UpdateImageRegion()
        {
            // When this is false, or there is no node to frame, the saved or user-set region stays
            // as it is.
            if (this.RenderFullImage && DataManager.Instance.Input.UserNodes.Count > 0)
            {
                // The bounds start at the opposite extremes, so the first node sets them all.
                double minX = double.MaxValue;
                double minY = double.MaxValue;

                double maxX = double.MinValue;
                double maxY = double.MinValue;

                // Search for min X / Y
                foreach (NodeModel node in DataManager.Instance.Input.UserNodes)
                {
                    minX = Math.Min(minX, node.X);
                    minY = Math.Min(minY, node.Y);

                    maxX = Math.Max(maxX, node.X);
                    maxY = Math.Max(maxY, node.Y);
                }

                // A single node, or nodes in a line, gives a zero width or height.
                UserDefinedImageRegion = new Rect(minX, minY, maxX - minX, maxY - minY);
            }
        }

        /// <summary>
        /// Serializes this image.
        /// </summary>
        /// <returns>XML.</returns>
        public XElement SerializeToXML()
        {
            // The id is a one-character kind prefix followed by the numeric ID: "0" for input
            // images and images without a load case, "1" plus the ID for a Lastfall (ID 7 gives
            // "17"), and "2" plus the ID for a combination (gives "27").
            string selectedLfkId = "";

            if (ImageType == DocImageType.InputImage || this.SelectedLastfallLFK == null)
                selectedLfkId = "0";
            else
                if (this.SelectedLastfallLFK is Lastfall)
                    selectedLfkId = string.Format("1{0}", (this.SelectedLastfallLFK as Lastfall).ID);
                else
                    selectedLfkId = string.Format("2{0}", (this.SelectedLastfallLFK as LastfallKombination).ID);

            // Numbers are written with the invariant culture, and DeserializeFromXML parses them
            // the same way.
            return new XElement("Image",
                            new XElement("RenderFullImage", this.RenderFullImage.ToString()),
                            new XElement("Region",
                                            new XElement("X", this.UserDefinedImageRegion.X.ToString(CultureInfo.InvariantCulture)),
                                            new XElement("Y", this.UserDefinedImageRegion.Y.ToString(CultureInfo.InvariantCulture)),
                                            new XElement("Width", this.UserDefinedImageRegion.Width.ToString(CultureInfo.InvariantCulture)),
                                            new XElement("Height", this.UserDefinedImageRegion.Height.ToString(CultureInfo.InvariantCulture))),
                            new XElement("ImageType", this.ImageType.ToString()),
                            new XElement("DisplayUnit", this.DisplayUnit.ToString()),
                            new XElement("ResultVisualizationType", this.ResultVisualizationType.ToString()),
                            new XElement("IsFilterEnabled", this.IsFilterEnabled.ToString()),
                            new XElement("MinFilterValue", this.MinFilterValue.ToString(CultureInfo.InvariantCulture)),
                            new XElement("MaxFilterValue", this.MaxFilterValue.ToString(CultureInfo.InvariantCulture)),
                            new XElement("Axis", this.Axis.ToString()),
                            new XElement("SupportImageType", this.SupportImageType.ToString()),
                            new XElement("SelectedLastfallLfk", selectedLfkId));
        }

        /// <summary>
        /// Deserializes this image from xml.
        /// </summary>
        /// <param name="root">XML.</param>
        public void DeserializeFromXML(XElement root)
        {
            // Elements are read by name, so their order in the file does not matter. A required
            // element that is missing throws a NullReferenceException.
            this.RenderFullImage = bool.Parse(root.Element("RenderFullImage").Value);

            this.ImageType = (DocImageType)Enum.Parse(typeof(DocImageType), root.Element("ImageType").Value);
            this.DisplayUnit = (LFKResultDisplayUnit)Enum.Parse(typeof(LFKResultDisplayUnit), root.Element("DisplayUnit").Value);

            // Older files stored this value under "VisualizationType". If neither element exists,
            // the current value is kept.
            if (root.Element("ResultVisualizationType") != null)
                this.ResultVisualizationType = (ResultVisualizationType)Enum.Parse(typeof(ResultVisualizationType), root.Element("ResultVisualizationType").Value);
            // Older files
            else if (root.Element("VisualizationType") != null)
                this.ResultVisualizationType = (ResultVisualizationType)Enum.Parse(typeof(ResultVisualizationType), root.Element("VisualizationType").Value);

            this.IsFilterEnabled = bool.Parse(root.Element("IsFilterEnabled").Value);
            this.MinFilterValue = double.Parse(root.Element("MinFilterValue").Value, CultureInfo.InvariantCulture);
            this.MaxFilterValue = double.Parse(root.Element("MaxFilterValue").Value, CultureInfo.InvariantCulture);
            // Older files have no axis or support value type; the current value is kept.
            if (root.Element("Axis") != null)
                this.Axis = (AxisType)Enum.Parse(typeof(AxisType), root.Element("Axis").Value);
            if (root.Element("SupportImageType") != null)
                this.SupportImageType = (SupportImageValueDisplayType)Enum.Parse(typeof(SupportImageValueDisplayType), root.Element("SupportImageType").Value);

            string selectedLfkId = root.Element("SelectedLastfallLfk").Value;

            // Only the first character picks the kind; the rest is parsed as the numeric ID.
            if (!selectedLfkId.StartsWith("0")) // No input image
            {
                if (selectedLfkId.StartsWith("1")) // Lastfall
                {
                    // An unknown ID passes through whatever the lookup returns for it.
                    this.SelectedLastfallLFK = Lastfall.GetLastfallWithID(int.Parse(selectedLfkId.Remove(0, 1)));
                }
                else // Lastfallkombination
                {
                    this.SelectedLastfallLFK = LastfallKombination.GetLfkWithId(int.Parse(selectedLfkId.Remove(0, 1)));
                }
            }

            // The region is restored last and is recomputed again at render time whenever
            // RenderFullImage is set.
            double x = double.Parse(root.Element("Region").Element("X").Value, CultureInfo.InvariantCulture);
            double y = double.Parse(root.Element("Region").Element("Y").Value, CultureInfo.InvariantCulture);
            double width = double.Parse(root.Element("Region").Element("Width").Value, CultureInfo.InvariantCulture);
            double height = double.Parse(root.Element("Region").Element("Height").Value, CultureInfo.InvariantCulture);
            this.UserDefinedImageRegion = new Rect(x, y, width, height);
        }
    }
}
