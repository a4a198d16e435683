/*
 * Plays a cutscene chosen by index from the list, adding a CutsceneCallback if the cutscene has
 * none and routing the caller's callback to its finish event.
 */
using UnityEngine;
using CinemaDirector;
using System.Collections.Generic;
using System;

public class CutsceneController : MonoBehaviour {
    public List<Cutscene> cutscenes = new List<Cutscene>();

	public void PlayCutscene(int idx, System.Action callback) {
        // An out-of-range index logs an error and invokes the callback at once, so the caller's
        // continuation still runs.
        if (idx < 0 || idx >= cutscenes.Count) {
            Debug.LogError("GetCutscenes get idx Error: " + idx);
            if (callback != null)
            {
                callback();
            }
            return;
        }

        CutsceneCallback finishCallback = cutscenes[idx].GetComponent<CutsceneCallback>();
        if (null == finishCallback)
        {
            finishCallback = cutscenes[idx].gameObject.AddComponent<CutsceneCallback>();
        }
        // Replaces any earlier callback on that cutscene; passing null clears it.
        finishCallback.finishCallback = callback;

        cutscenes[idx].Play();
	}
}
