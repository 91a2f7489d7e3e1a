// Stand-in for DOTween's shortcut methods (DG.Tweening): DOMove, DOScale, DOFade ... on engine and UI components.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static readonly System.Random random = new System.Random();

        static float L(float a, float b, float p, bool snapping = false)
        {
            float v = a + (b - a) * p;
            return snapping ? (float)Math.Round(v) : v;
        }

        static Vector3 L(Vector3 a, Vector3 b, float p, bool snapping = false)
        {
            return new Vector3(L(a.x, b.x, p, snapping), L(a.y, b.y, p, snapping), L(a.z, b.z, p, snapping));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = Vector3.zero;
            return DOTween.To(target, duration, () => from = target.position, p => target.position = L(from, endValue, p, snapping));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            Vector3 from = Vector3.zero;
            return DOTween.To(target, duration, () => from = target.position,
                p => target.position = new Vector3(L(from.x, endValue, p, snapping), target.position.y, target.position.z));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            Vector3 from = Vector3.zero;
            return DOTween.To(target, duration, () => from = target.position,
                p => target.position = new Vector3(target.position.x, L(from.y, endValue, p, snapping), target.position.z));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = Vector3.zero;
            return DOTween.To(target, duration, () => from = target.localPosition, p => target.localPosition = L(from, endValue, p, snapping));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            Vector3 from = Vector3.zero;
            return DOTween.To(target, duration, () => from = target.localPosition,
                p => target.localPosition = new Vector3(L(from.x, endValue, p, snapping), target.localPosition.y, target.localPosition.z));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            Vector3 from = Vector3.zero;
            return DOTween.To(target, duration, () => from = target.localPosition,
                p => target.localPosition = new Vector3(target.localPosition.x, L(from.y, endValue, p, snapping), target.localPosition.z));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return DOTween.To(target, duration, () => from = target.localScale, p => target.localScale = L(from, endValue, p));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Fast: each angle turns the shorter way round.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // RotateMode is ignored here: every mode turns each angle the shorter way round.
            // DOTween does this only for Fast; FastBeyond360 and the axis-adding modes can turn a
            // full circle or more.
            Vector3 from = Vector3.zero, to = Vector3.zero;
            return DOTween.To(target, duration, () =>
            {
                from = target.rotation.eulerAngles;
                to = new Vector3(from.x + Turn(from.x, endValue.x), from.y + Turn(from.y, endValue.y), from.z + Turn(from.z, endValue.z));
            }, p => target.rotation = Quaternion.Euler(L(from, to, p)));
        }

        static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d <= -180f) d += 360f;
            return d;
        }

        // A Catmull-Rom curve from the current position through the waypoints, one equal share of time per segment.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            // pathType, pathMode and resolution are ignored here, so a PathType.Linear path is
            // curved too, and the object is never turned along the path. In DOTween, Linear gives
            // straight segments.
            Vector3[] pts = null;
            return DOTween.To(target, duration, () =>
            {
                pts = new Vector3[path.Length + 1];
                pts[0] = target.position;
                Array.Copy(path, 0, pts, 1, path.Length);
            }, p =>
            {
                int n = pts.Length - 1;
                if (n == 0)
                    return;
                int i = Math.Min((int)(p * n), n - 1);
                float s = p * n - i;
                Vector3 p0 = pts[Math.Max(i - 1, 0)], p1 = pts[i], p2 = pts[i + 1], p3 = pts[Math.Min(i + 2, n)];
                target.position = new Vector3(CatmullRom(p0.x, p1.x, p2.x, p3.x, s), CatmullRom(p0.y, p1.y, p2.y, p3.y, s), CatmullRom(p0.z, p1.z, p2.z, p3.z, s));
            });
        }

        static float CatmullRom(float p0, float p1, float p2, float p3, float t)
        {
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t * t + (3f * p1 - p0 - 3f * p2 + p3) * t * t * t);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = 0;
            return DOTween.To(target, duration, () => from = target.alpha, p => target.alpha = L(from, endValue, p));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float from = 0;
            return DOTween.To(target, duration, () => from = target.color.a,
                p => target.color = new Color(target.color.r, target.color.g, target.color.b, L(from, endValue, p)));
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            float from = 0;
            return DOTween.To(target, duration, () => from = target.color.a,
                p => target.color = new Color(target.color.r, target.color.g, target.color.b, L(from, endValue, p)));
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            Color from = endValue;
            return DOTween.To(target, duration, () => from = target.color, p => target.color = new Color(
                L(from.r, endValue.r, p), L(from.g, endValue.g, p), L(from.b, endValue.b, p), L(from.a, endValue.a, p)));
        }

        // The new text is written in from the left; the rest shows the old text, or random digits with ScrambleMode.Numerals.
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            // Only ScrambleMode.Numerals scrambles here. All, Uppercase, Lowercase and Custom
            // (scrambleChars is ignored) show the old text, where DOTween fills in random
            // characters of the chosen set. richTextEnabled is ignored, so rich-text tags are
            // written out a character at a time.
            string from = "";
            return DOTween.To(target, duration, () => from = target.text ?? "", p =>
            {
                int n = (int)(endValue.Length * p);
                if (n >= endValue.Length)
                {
                    target.text = endValue;
                    return;
                }
                StringBuilder sb = new StringBuilder(endValue, 0, n, endValue.Length);
                if (scrambleMode == ScrambleMode.Numerals)
                    for (int i = n; i < endValue.Length; i++)
                        sb.Append((char)('0' + random.Next(10)));
                else if (from.Length > n)
                    sb.Append(from, n, from.Length - n);
                target.text = sb.ToString();
            });
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            float from = 0;
            return DOTween.To(target, duration, () => from = target.value, p => target.value = L(from, endValue, p, snapping));
        }

        // complete: the tweens jump to their end values and run OnComplete first.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
