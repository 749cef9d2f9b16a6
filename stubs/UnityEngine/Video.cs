// Stand-in for Unity's video player (UnityEngine.Video): it holds its clip and plays nothing.
using UnityEngine;

namespace UnityEngine.Video
{
    public class VideoClip : Object { }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }
}
