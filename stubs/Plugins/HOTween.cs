// Stand-in for the HOTween tweening plug-in (Holoville.HOTween), which can't be had here.
// Only what the game calls: HOTween.To (a named Vector3, Vector2, float or Color property or
// field, tweened linearly over scaled time) and HOTween.IsTweening.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    public class Tweener
    {
        internal object target;
        internal string property;
        internal float duration;
        internal float elapsed;
        internal object startValue;
        internal object endValue;
        internal Type valueType;
        internal PropertyInfo propertyInfo;
        internal FieldInfo fieldInfo;

        public bool isComplete { get; internal set; }

        internal void SetValue(object value)
        {
            if (propertyInfo != null)
                propertyInfo.SetValue(target, value);
            else
                fieldInfo.SetValue(target, value);
        }

        internal bool TargetDestroyed
        {
            get
            {
                UnityEngine.Object uo = target as UnityEngine.Object;
                return target is UnityEngine.Object && uo == null;
            }
        }

        // Moves the tween on by dt seconds; true when it has ended.
        internal bool Step(float dt)
        {
            elapsed += dt;
            if (duration <= 0f || elapsed >= duration)
            {
                SetValue(endValue);
                isComplete = true;
                return true;
            }
            float t = elapsed / duration;
            SetValue(Interpolate(startValue, endValue, t));
            return false;
        }

        static object Interpolate(object a, object b, float t)
        {
            if (a is Vector3)
            {
                Vector3 va = (Vector3)a, vb = (Vector3)b;
                return new Vector3(va.x + (vb.x - va.x) * t, va.y + (vb.y - va.y) * t, va.z + (vb.z - va.z) * t);
            }
            if (a is Vector2)
            {
                Vector2 va = (Vector2)a, vb = (Vector2)b;
                return new Vector2(va.x + (vb.x - va.x) * t, va.y + (vb.y - va.y) * t);
            }
            if (a is float)
            {
                float fa = (float)a, fb = (float)b;
                return fa + (fb - fa) * t;
            }
            if (a is Color)
            {
                Color ca = (Color)a, cb = (Color)b;
                return new Color(ca.r + (cb.r - ca.r) * t, ca.g + (cb.g - ca.g) * t, ca.b + (cb.b - ca.b) * t, ca.a + (cb.a - ca.a) * t);
            }
            // Other types jump to the end value when the tween ends.
            return a;
        }
    }

    public static class HOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();
        static HOTweenDriver driver;

        public static Tweener To(object target, float duration, string property, object endValue)
        {
            if (target == null)
                throw new ArgumentNullException("target");

            Type type = target.GetType();
            PropertyInfo pi = type.GetProperty(property, BindingFlags.Public | BindingFlags.Instance);
            FieldInfo fi = null;
            Type valueType;
            if (pi != null && pi.CanRead && pi.CanWrite)
            {
                valueType = pi.PropertyType;
            }
            else
            {
                pi = null;
                fi = type.GetField(property, BindingFlags.Public | BindingFlags.Instance);
                if (fi == null)
                    throw new ArgumentException("HOTween: " + type.Name + " has no public property or field " + property);
                valueType = fi.FieldType;
            }

            Tweener tween = new Tweener();
            tween.target = target;
            tween.property = property;
            tween.duration = duration;
            tween.propertyInfo = pi;
            tween.fieldInfo = fi;
            tween.valueType = valueType;
            tween.startValue = pi != null ? pi.GetValue(target) : fi.GetValue(target);
            tween.endValue = ConvertValue(endValue, valueType);

            // A new tween of the same target and property replaces the old one.
            tweens.RemoveAll(t => ReferenceEquals(t.target, target) && t.property == property);
            tweens.Add(tween);

            EnsureDriver();
            return tween;
        }

        public static bool IsTweening(object target)
        {
            foreach (Tweener t in tweens)
            {
                if (ReferenceEquals(t.target, target) && !t.isComplete && !t.TargetDestroyed)
                    return true;
            }
            return false;
        }

        static object ConvertValue(object value, Type valueType)
        {
            if (value == null || valueType.IsInstanceOfType(value))
                return value;
            if (valueType == typeof(float))
                return Convert.ToSingle(value);
            return value;
        }

        static void EnsureDriver()
        {
            if (driver == null)
            {
                GameObject go = new GameObject("HOTween");
                driver = go.AddComponent<HOTweenDriver>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
        }

        // Called each frame by the driver.
        internal static void Step(float dt)
        {
            Tweener[] running = tweens.ToArray();
            foreach (Tweener t in running)
            {
                if (t.TargetDestroyed)
                {
                    tweens.Remove(t);
                    continue;
                }
                if (t.Step(dt))
                    tweens.Remove(t);
            }
        }
    }

    /// <summary>
    /// Hidden object that steps the tweens every frame.
    /// </summary>
    public class HOTweenDriver : MonoBehaviour
    {
        void Update()
        {
            HOTween.Step(Time.deltaTime);
        }
    }
}
