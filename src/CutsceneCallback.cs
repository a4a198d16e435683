/*
 * Subscribes to the sibling Cutscene's finished and paused events on Awake and forwards them to
 * the assignable finishCallback and pauseCallback delegates, optionally destroying its own
 * GameObject when the cutscene finishes in play mode.
 */
using UnityEngine;
using System;
using CinemaDirector;

[RequireComponent (typeof(Cutscene))]
public class CutsceneCallback : MonoBehaviour {
    public bool autoDestroy = false;
    private Cutscene mainCutscene;
    public System.Action finishCallback;
    public System.Action pauseCallback;

    void Awake () {
        mainCutscene = gameObject.GetComponent<Cutscene>();

        if (null == mainCutscene)
        {
            Debug.LogError("CutsceneFinish main cutscene null: " + gameObject.name);
            return;
        }

        mainCutscene.CutsceneFinished += CutsceneFinishCallback;
        mainCutscene.CutscenePaused += CutscenePauseCallback;
    }

    private void CutsceneFinishCallback(object sender, CutsceneEventArgs e)
    {
        if (autoDestroy && Application.isPlaying)
        {
            // Destroy takes effect at the end of the frame, so finishCallback below still runs.
            Destroy(gameObject);
        }
        if (finishCallback != null)
        {
            finishCallback();
        }
    }

    private void CutscenePauseCallback(object sender, CutsceneEventArgs e)
    {
        if (pauseCallback != null)
        {
            pauseCallback();
        }
    }
}
