// Stand-in for DOTween (DG.Tweening): the UI Text shortcuts DOText and DOColor.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>Typewriter: endValue is revealed character by character over the duration; a longer
        /// starting text is overwritten progressively. Rich-text tags and scrambling are not modelled.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            string start = "", end = endValue ?? "";
            return DOTween.Add(new Tweener(duration, target, () => start = target.text ?? "", p =>
            {
                int longest = Math.Max(start.Length, end.Length);
                int n = p >= 1f ? longest : (int)Math.Round(longest * p);
                var sb = new StringBuilder(end, 0, Math.Min(n, end.Length), longest);
                if (n < start.Length) sb.Append(start, n, start.Length - n);
                target.text = sb.ToString();
            }));
        }

        /// <summary>Tweens the text's colour (read when the tween starts) to endValue.</summary>
        public static Tweener DOColor(this Text target, Color endValue, float duration)
        {
            Color start = default;
            return DOTween.Add(new Tweener(duration, target, () => start = target.color, p =>
                target.color = new Color(start.r + (endValue.r - start.r) * p, start.g + (endValue.g - start.g) * p,
                    start.b + (endValue.b - start.b) * p, start.a + (endValue.a - start.a) * p)));
        }
    }
}
