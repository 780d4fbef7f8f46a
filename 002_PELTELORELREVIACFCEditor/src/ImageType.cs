namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// The images of the page selection list, by their index in its image list.
    /// </summary>
    internal enum ImageType
    {
        Page = 0
    }
}
