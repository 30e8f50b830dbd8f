using ObsaTix.Model;

namespace ObsaTix.ViewModel
{
    /// <summary>
    /// DataContext of the five-segment window.
    /// </summary>
    public class FiveSegmentModel
    {
        public CFiveSegmentInfo Info { get; private set; }

        public void UpdateViewModel(CFiveSegmentInfo info)
        {
            Info = info;
        }
    }
}
