// Stand-in for the HOTween tweening plug-in (Holoville.HOTween), which can't be had here: HOTween.To tweens a named
// Vector3 property of its target linearly over scaled time, stepped each frame by a hidden kept object.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    public class Tweener
    {
        internal object target;
        internal PropertyInfo property;
        internal Vector3 from, to;
        internal float duration, elapsed;

        /// <summary>Moves the tween on by dt seconds; true when it has ended, at its exact end value.</summary>
        internal bool Step(float dt)
        {
            elapsed += dt;
            bool done = elapsed >= duration;
            property.SetValue(target, done ? to : Vector3.LerpUnclamped(from, to, elapsed / duration));
            return done;
        }
    }

    public static class HOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();
        static HOTweenDriver driver;

        /// <summary>A new tween of the same target and property replaces the old one.</summary>
        public static Tweener To(object target, float duration, string property, object endValue)
        {
            PropertyInfo info = target.GetType().GetProperty(property);
            var tween = new Tweener { target = target, property = info, from = (Vector3)info.GetValue(target), to = (Vector3)endValue, duration = duration };
            tweens.RemoveAll(t => t.target == target && t.property == info);
            tweens.Add(tween);
            if (driver == null)
            {
                driver = new GameObject("HOTween").AddComponent<HOTweenDriver>();
                Object.DontDestroyOnLoad(driver);
            }
            return tween;
        }

        public static bool IsTweening(object target) => tweens.Exists(t => t.target == target);

        /// <summary>A tween whose target was destroyed is dropped.</summary>
        internal static void Step(float dt)
        {
            foreach (Tweener t in tweens.ToArray())
                if (t.target as Object == null || t.Step(dt)) tweens.Remove(t);
        }
    }

    public class HOTweenDriver : MonoBehaviour
    {
        void Update()
        {
            HOTween.Step(Time.deltaTime);
        }
    }
}
