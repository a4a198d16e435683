/*
 * On Awake, or from the context menu, finds a scene object by name or tag and assigns its Cutscene
 * component to the sibling PlayCutscene's cutscene field.
 */
using UnityEngine;
using CinemaDirector;

[RequireComponent(typeof(PlayCutscene))]
public class CutsceneFinder : GameObjectFinder
{
    void Awake()
    {
        SetCutsceneRef();
    }

    [ContextMenu("Find Cutscene")]
    public void SetCutsceneRef()
    {
        PlayCutscene cutsceneRef = GetComponent<PlayCutscene>();
        cutsceneRef.cutscene = FindGameObject().GetComponent<Cutscene>();
    }
}
