// Stand-in for AForge.Video (not served here): the IVideoSource interface with only the members
// 004_ObteTo calls on a video source (IsRunning, Stop). 004 names no other AForge.Video type
// (no NewFrame handler), but its `using AForge.Video;` lines need the namespace.
namespace AForge.Video
{
    public interface IVideoSource
    {
        bool IsRunning { get; }
        void Stop();
    }
}
