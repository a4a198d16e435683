/*
 * Timeline event that, in play mode, clears a Text box and types a localized string into it with
 * DOTween after a 0.3 second pause. Start caches the Text reference and reads the string from a
 * sibling CinemaLocalizationController, so Trigger depends on Start having run.
 */
namespace CinemaDirector
{
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;

    [CutsceneItem("Utility", "Call Narrator", CutsceneItemGenre.GlobalItem)]
    public class CinemaNarrator : CinemaGlobalEvent
    {
        public Text OutputTextBox;

        public float textReverseTime;
        public float textInTime;

        private Sequence sequence;

        private Text outputTextBox;
        private string textContent;

        void Start()
        {
            outputTextBox = OutputTextBox;
            // The string is read once here; later changes to the controller's field are not seen
            // by ShowText.
            textContent = GetComponent<CinemaLocalizationController>().localizationStringData;
        }

        public void ShowText()
        {
            outputTextBox.text = string.Empty;
            sequence = DOTween.Sequence();
            sequence.AppendInterval(0.3f);
            // DOText reveals the characters over textInTime seconds.
            sequence.Append(outputTextBox.DOText(textContent, textInTime));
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
