/*
 * On trigger in play mode, counts textObject from 0% to 100%, one step per fixed update, turns it
 * green at 100% for half a second, then sets it back to white and types sourceContent's text into
 * it with DOTween.
 */
namespace CinemaDirector
{
    using DG.Tweening;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    [CutsceneItem("Utility", "Call Counter", CutsceneItemGenre.GlobalItem)]
    public class CinemaNumberCounter : CinemaGlobalEvent
    {
        public Text textObject;
        public Text sourceContent;

        public float textInTime;

        private Sequence sequence;

        public void ShowText()
        {
            textObject.text = string.Empty;
            sequence = DOTween.Sequence();
            sequence.AppendInterval(0.3f);
            // The source text is read when the tween is built, after the count has finished.
            sequence.Append(textObject.DOText(sourceContent.text, textInTime));
        }

        public override void Trigger()
        {
            if (Application.isPlaying)
            {
                // The coroutine runs on this MonoBehaviour, so deactivating its GameObject stops
                // the count.
                StartCoroutine(TypingText());
            }
        }

        IEnumerator TypingText()
        {
            // i runs from 0 to 100 inclusive, 101 values; the half-second green hold starts after
            // "100%" has been shown for one fixed step.
            for (int i = 0; i < 101; i++)
            {
                textObject.text = i.ToString() + "%";
                yield return new WaitForFixedUpdate();
                if (i == 100)
                {
                    textObject.color = Color.green;
                    yield return new WaitForSeconds(0.5f);
                }
            }
            textObject.color = Color.white;
            ShowText();
        }
    }
}
