namespace LorlaZa.ChompyChompChomp.Framework
{
    /// <summary>
    /// Holds a struct in a class so every holder shares one mutable copy.
    /// </summary>
    internal class DataItem<T> where T : struct
    {
        // ReSharper disable InconsistentNaming
        internal T Data;
        // ReSharper restore InconsistentNaming
    }
}
