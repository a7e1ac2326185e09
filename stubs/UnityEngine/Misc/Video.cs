// Stand-in for the Unity engine (UnityEngine.Video): a VideoPlayer that is prepared at once, plays for one frame and then reports the clip's end.
namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }

    public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2, APIOnly = 3 }

    public sealed class VideoClip : Object
    {
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        private int playFrame = -1;

#pragma warning disable CS0067 // a clip that plays nothing meets no error
        public event ErrorEventHandler errorReceived;
#pragma warning restore CS0067

        public string url { get; set; }
        public VideoSource source { get; set; }
        public VideoClip clip { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPrepared { get; private set; }
        public double time { get; private set; }

        // True only in the frame in which Play was called: the clip has ended by the next one.
        public bool isPlaying
        {
            get { return playFrame == Time.frameCount; }
        }

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
        }

        public void EnableAudioTrack(ushort trackIndex, bool enabled)
        {
        }

        public void Prepare()
        {
            isPrepared = true;
        }

        public void Play()
        {
            isPrepared = true;
            playFrame = Time.frameCount;
        }

        public void Stop()
        {
            playFrame = -1;
            isPrepared = false;
        }
    }
}
