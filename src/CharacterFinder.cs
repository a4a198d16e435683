/*
 * On Awake, or from the context menu, finds a scene object by name or tag and assigns its
 * transform as the Actor of the sibling CharacterTrackGroup.
 */
using UnityEngine;
using CinemaDirector;

[RequireComponent(typeof(CharacterTrackGroup))]
public class CharacterFinder : GameObjectFinder
{
    void Awake()
    {
        SetCharacterRef();
    }

    [ContextMenu ("Find Character")]
    public void SetCharacterRef()
    {
        CharacterTrackGroup characterRef = GetComponent<CharacterTrackGroup>();
        characterRef.Actor = FindGameObject().transform;
    }
}
