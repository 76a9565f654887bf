// Stand-in for DOTween (tweening asset): a restarted tween runs for its duration, fades a SpriteRenderer, then calls onComplete.
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening.Core
{
    public enum DOTweenAnimationType { None, Move, LocalMove, Rotate, LocalRotate, Scale, Color, Fade, Text, PunchPosition, PunchRotation, PunchScale, ShakePosition, ShakeRotation, ShakeScale }
}

namespace DG.Tweening
{
    public static class DOTween
    {
        public static void Init() { }
    }

    public class DOTweenAnimation : MonoBehaviour
    {
        public float duration = 1f;
        public float endValueFloat;
        public Core.DOTweenAnimationType animationType;
        public UnityEvent onComplete = new UnityEvent();
        float elapsed, startAlpha;
        bool playing;

        public void DORestart(bool fromHere = false)
        {
            elapsed = 0f;
            playing = true;
            var sr = GetComponent<SpriteRenderer>();
            if (sr != null) startAlpha = sr.color.a;
        }

        public void DORewind()
        {
            elapsed = 0f;
            playing = false;
        }

        public void DOPause()
        {
            playing = false;
        }

        void Update()
        {
            if (!playing) return;
            elapsed += Time.deltaTime;
            float t = duration > 0f ? System.Math.Min(1f, elapsed / duration) : 1f;
            var sr = GetComponent<SpriteRenderer>();
            // In this stub only a Fade on a SpriteRenderer changes anything; other types just wait
            // out duration and fire onComplete, while DOTween really moves, rotates, scales and so
            // on.
            if (animationType == Core.DOTweenAnimationType.Fade && sr != null)
                sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, startAlpha + (endValueFloat - startAlpha) * t);
            if (t >= 1f)
            {
                playing = false;
                onComplete.Invoke();
            }
        }
    }
}
