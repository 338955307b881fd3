// Stand-in for Unity's Video module (UnityEngine.Video.VideoPlayer); Unity is not rebuilt here. Nothing is played.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        float[] volumes = { 1f };

        public ushort audioTrackCount { get { return (ushort)volumes.Length; } }

        public void SetDirectAudioVolume(ushort trackIndex, float volume) { if (trackIndex < volumes.Length) volumes[trackIndex] = volume; }
    }
}
