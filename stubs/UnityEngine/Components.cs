// Plain stand-in for the Unity engine, which can't run here: the renderers and audio components that the
// project calls. There is no renderer, and the speaker is the console.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class TrailRenderer : Component
    {
        public float time;
    }

    public class LineRenderer : Component
    {
        readonly Vector3[] _positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
        public Vector3 GetPosition(int index) => _positions[index];
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"sound: {clip.name}");
    }
}
