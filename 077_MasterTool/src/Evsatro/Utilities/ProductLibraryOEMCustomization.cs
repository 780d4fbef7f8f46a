namespace Evsatro.Utilities
{
    /// <summary>
    /// The library categories that the product shows; -1 separates groups and 0 stands for none.
    /// </summary>
    public static class ProductLibraryOEMCustomization
    {
        public static int[] CategoriesToShow { get; set; }
    }
}
