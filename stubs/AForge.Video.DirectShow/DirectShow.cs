// Stand-in for AForge.Video.DirectShow (not served here): FilterInfoCollection is always empty (no
// camera), and VideoCaptureDevice never runs nor delivers a frame. Only what 004_ObteTo names.
using System.Collections;
using AForge.Video;

namespace AForge.Video.DirectShow
{
    public class FilterInfoCollection : CollectionBase
    {
    }

    public class VideoCaptureDevice : IVideoSource
    {
        public bool IsRunning => false;

        public void Stop()
        {
        }
    }
}
