/*
 * Timeline action that fades a UI Image from black to clear over the action's Duration. Awake
 * finds the image and hides it, and Trigger shows it black. While the cursor is inside the action,
 * SetTime and UpdateTime set the color from the elapsed fraction. Outside that range SetTime hides
 * it, Stop hides it, and ReverseEnd leaves it shown and clear.
 */
namespace CinemaDirector
{
    using UnityEngine;
    using UnityEngine.UI;

    [CutsceneItem("Transitions", "UGUI Fade From Black", CutsceneItemGenre.GlobalItem)]
    public class UGUIFadeFromBlack : TSCinemaGlobalAction
    {
        private Color From = Color.black;
        private Color To = Color.clear;

        void Awake()
        {
            FindTarget();
            if (null != targetImage)
            {
                targetImage.enabled = false;
            }
        }

        public override void Trigger()
        {
            if (null != targetImage)
            {
                targetImage.enabled = true;
                targetImage.color = From;
            }
        }

        /// <summary>
        /// Reversing past the start calls End, which has no effect here.
        /// </summary>
        public override void ReverseTrigger()
        {
            this.End();
        }

        public override void UpdateTime(float time, float deltaTime)
        {
            // Progress is time divided by Duration, e.g. 0.5 s into a 2 s action gives 0.25, a
            // color a quarter of the way from black to clear; Color.Lerp clamps, so progress
            // beyond 1 stays clear.
            float progress = time / Duration;
            FadeToColor(From, To, progress);
        }

        public override void SetTime(float time, float deltaTime)
        {
            if (null != targetImage)
            {
                // Inside [0, Duration] the image is enabled and recolored; outside, it is disabled
                // only if it is still enabled.
                if (time >= 0 && time <= Duration)
                {
                    targetImage.enabled = true;
                    UpdateTime(time, deltaTime);
                }
                else if (targetImage.enabled)
                {
                    targetImage.enabled = false;
                }
            }
        }

        public override void End()
        {
        }

        public override void ReverseEnd()
        {
            if (null != targetImage)
            {
                targetImage.enabled = true;
                // Reversing back over the end leaves the image shown at the final, clear color.
                targetImage.color = To;
            }
        }

        public override void Stop()
        {
            if (null != targetImage)
            {
                targetImage.enabled = false;
            }
        }

        private void FadeToColor(Color from, Color to, float transition)
        {
            if (null != targetImage)
            {
                targetImage.enabled = true;
                targetImage.color = Color.Lerp(from, to, transition);
            }
        }
    }
}
