namespace MelneLor.Interop
{
    /// <summary>
    /// Told the progress, in percent, of a long read such as PageView.ReadFileBy51.
    /// </summary>
    public interface IProgressCallback
    {
        void UpdateProssBar(int nProgress);
    }
}
