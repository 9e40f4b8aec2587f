namespace DataModel
{
    /// <summary>
    /// Type of a beam; the name prefix in BeamModel.UpdateName follows it.
    /// </summary>
    public enum BeamType
    {
        Normalbalken,
        DurchlaufträgerÜberZwischenstützen,
        DurchlaufträgerUberZ
    }

    /// <summary>
    /// ManualInput: cross section from width and height; CrossSectionValueInput: A and Iy entered directly.
    /// </summary>
    public enum BeamInputMode
    {
        ManualInput,
        CrossSectionValueInput
    }
}
