/*
 * Stand-in for DOTween (DG.Tweening): the transform shortcuts the game calls return a Tweener that
 * starts playing at once from the current value to the end, over its duration, in scaled time. The
 * tweens advance every frame from a kept "[DOTween]" object, as DOTween's own does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        private readonly Transform m_Target;
        private readonly Func<Transform, Vector3> m_Get;
        private readonly Action<Transform, Vector3> m_Set;
        private readonly Vector3 m_Start;
        private readonly Vector3 m_End;
        private readonly bool[] m_Axes;
        private readonly float m_Duration;
        private float m_Position;
        private bool m_Forward = true;
        private bool m_Playing = true;
        private bool m_AutoKill = true;
        private TweenCallback m_OnComplete;
        private TweenCallback m_OnRewind;
        private TweenCallback m_OnPlay;

        internal Tweener(Transform target, Func<Transform, Vector3> get, Action<Transform, Vector3> set, float end, float duration, params int[] axes)
        {
            m_Target = target;
            m_Get = get;
            m_Set = set;
            m_Start = get(target);
            m_End = m_Start;
            m_Axes = new bool[3];
            foreach (int axis in axes)
            {
                m_Axes[axis] = true;
                m_End[axis] = end;
            }
            m_Duration = duration;
            TweenRunner.Add(this);
        }

        public Tweener Pause()
        {
            m_Playing = false;
            return this;
        }

        public Tweener PlayForward()
        {
            return Play(true);
        }

        public Tweener PlayBackwards()
        {
            return Play(false);
        }

        private Tweener Play(bool forward)
        {
            m_Forward = forward;
            if (!m_Playing && (forward ? m_Position < 1 : m_Position > 0))
            {
                m_Playing = true;
                if (m_OnPlay != null)
                {
                    m_OnPlay();
                }
            }
            return this;
        }

        public Tweener SetAutoKill(bool autoKillOnCompletion)
        {
            m_AutoKill = autoKillOnCompletion;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            m_OnComplete = action;
            return this;
        }

        public Tweener OnRewind(TweenCallback action)
        {
            m_OnRewind = action;
            return this;
        }

        public Tweener OnPlay(TweenCallback action)
        {
            m_OnPlay = action;
            return this;
        }

        /// <summary>
        /// Moves the tween on by the frame's time; false once it is to be dropped.
        /// </summary>
        internal bool Tick(float deltaTime)
        {
            if (!m_Target)
            {
                return false;
            }
            if (!m_Playing)
            {
                return true;
            }
            m_Position = Mathf.Clamp01(m_Position + (m_Duration <= 0 ? 1 : deltaTime / m_Duration) * (m_Forward ? 1 : -1));
            Vector3 value = m_Get(m_Target);
            for (int i = 0; i < 3; i++)
            {
                if (m_Axes[i])
                {
                    // The value moves linearly with the tween's position, so halfway through the
                    // duration it is halfway to the end. DOTween's default ease is OutQuad, which
                    // gets close to the end sooner, and this stub offers no SetEase to change the
                    // curve.
                    value[i] = Mathf.Lerp(m_Start[i], m_End[i], m_Position);
                }
            }
            m_Set(m_Target, value);
            if (m_Forward && m_Position >= 1)
            {
                m_Playing = false;
                if (m_OnComplete != null)
                {
                    m_OnComplete();
                }
                return !m_AutoKill;
            }
            if (!m_Forward && m_Position <= 0)
            {
                m_Playing = false;
                if (m_OnRewind != null)
                {
                    m_OnRewind();
                }
            }
            return true;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, t => t.localScale, (t, v) => t.localScale = v, endValue, duration, 0, 1, 2);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, t => t.localPosition, (t, v) => t.localPosition = v, endValue, duration, 0);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, t => t.localPosition, (t, v) => t.localPosition = v, endValue, duration, 1);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, t => t.position, (t, v) => t.position = v, endValue, duration, 0);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, t => t.position, (t, v) => t.position = v, endValue, duration, 1);
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner s_Runner;
        private readonly List<Tweener> m_Tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            if (!s_Runner)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<TweenRunner>();
            }
            s_Runner.m_Tweens.Add(tween);
        }

        private void Update()
        {
            foreach (Tweener tween in m_Tweens.ToArray())
            {
                if (!tween.Tick(Time.deltaTime))
                {
                    m_Tweens.Remove(tween);
                }
            }
        }
    }
}
