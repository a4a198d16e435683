/*
 * Timeline event that, in play mode, waits 0.3 seconds and then types sourceContent's current text
 * into textObject over textInTime seconds with DOTween.
 */
namespace CinemaDirector
{
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;

    [CutsceneItem("Utility", "Call Reporter", CutsceneItemGenre.GlobalItem)]
    public class CinemaReporter : CinemaGlobalEvent
    {
        public Text textObject;
        public Text sourceContent;

        public float textReverseTime;
        public float textInTime;

        private Sequence sequence;

        public void ShowText()
        {
            // Unlike the narrator and counter events, the box isn't cleared before the tween
            // starts.
            sequence = DOTween.Sequence();
            sequence.AppendInterval(0.3f);
            sequence.Append(textObject.DOText(sourceContent.text, textInTime));
        }

        /// <summary>
        /// Triggers this instance.
        /// </summary>
        public override void Trigger()
        {
            if (Application.isPlaying)
            {
                ShowText();
            }
        }
    }
}
