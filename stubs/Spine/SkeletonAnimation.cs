// Stand-in for the Spine runtime's SkeletonAnimation and AnimationState (2.x shapes): the state keeps
// the current animation and raises Complete once per second of game time while it loops. Nothing is drawn.
using UnityEngine;

namespace Spine
{
    public class AnimationState
    {
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        public event CompleteDelegate Complete;

        public string current;
        public bool loop;
        float m_Time;
        int m_Loops;

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            current = animationName;
            this.loop = loop;
            m_Time = 0;
            m_Loops = 0;
        }

        public void ClearTrack(int trackIndex)
        {
            current = null;
        }

        internal void Update(float delta)
        {
            if (current == null)
            {
                return;
            }
            m_Time += delta;
            if (m_Time >= 1f)
            {
                m_Time -= 1f;
                m_Loops++;
                if (Complete != null)
                {
                    Complete(this, 0, m_Loops);
                }
            }
        }
    }
}

public class SkeletonAnimation : MonoBehaviour
{
    public Spine.AnimationState state = new Spine.AnimationState();

    void Update()
    {
        state.Update(Time.deltaTime);
    }
}
