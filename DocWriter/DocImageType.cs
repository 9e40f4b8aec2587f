namespace DocWriter
{
    /// <summary>
    /// The kind of a report image. The printers use the second names for the same kinds.
    /// </summary>
    public enum DocImageType
    {
        InputImage,
        OverviewOfLoads,
        ResultImage,
        SupportResults,
        Geometry = InputImage,
        LoadFLFLFK = OverviewOfLoads,
        Print = ResultImage,
        Beam = SupportResults
    }
}
