// Stand-in for the Unity engine: Animator and legacy Animation. There are no clips to run, so
// the Animator takes what the scripts ask and does nothing, and the Animation records the state
// last played for tests to read.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;

        public void SetTrigger(string name) { }
        public void ResetTrigger(string name) { }
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
    }

    public class AnimationClip : Object
    {
    }

    public class Animation : Behaviour
    {
        // Recording: the state last played (there are no clips here, so any name "plays").
        public string LastPlayed { get; private set; }

        public bool Play() => Play("");
        public bool Play(string animation)
        {
            LastPlayed = animation;
            return true;
        }

        public void Stop() { }
        public void Rewind() { }
        public void Sample() { }
    }
}
