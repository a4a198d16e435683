/*
 * Timeline event that, when triggered in play mode, builds a DOTween sequence on targetCamera: a
 * call to ResetCamera, a 0.3 second pause, a position shake, then ResetCamera again.
 */
namespace CinemaDirector
{
    using DG.Tweening;
    using UnityEngine;

    /// <summary>
    /// Shake target camera
    /// </summary>
    [CutsceneItem("Utility", "Shake Camera", CutsceneItemGenre.GlobalItem)]
    public class CameraShaker : CinemaGlobalEvent
    {
        public Transform targetCamera;
        public float shakeTime;
        public float shakeStrength;
        private Sequence sequence;

        public void ShakeCamera()
        {
            sequence = DOTween.Sequence();
            sequence.AppendCallback(() => ResetCamera());
            sequence.AppendInterval(0.3f);
            // After duration and strength come vibrato 10, randomness 90 and no snapping.
            sequence.Append(targetCamera.DOShakePosition(shakeTime, shakeStrength, 10, 90, false));
            sequence.AppendCallback(() => ResetCamera());
        }

        private void ResetCamera() {

        }

        /// <summary>
        /// Triggers this instance.
        /// </summary>
        public override void Trigger()
        {
            // Skipped in edit mode, so scrubbing the timeline in the editor never starts tweens.
            if (Application.isPlaying)
            {
                ShakeCamera();
            }
        }
    }
}
