/*
 * On Awake, or from the context menu, finds a scene object by name or tag and sets its transform
 * as the sibling ActorTrackGroup's actor.
 */
using UnityEngine;
using CinemaDirector;

[RequireComponent(typeof(ActorTrackGroup))]
public class ActorFinder : GameObjectFinder
{
    void Awake()
    {
        SetActorRef();
    }

    [ContextMenu ("Find Actor")]
    public void SetActorRef()
    {
        ActorTrackGroup actorRef = GetComponent<ActorTrackGroup>();
        actorRef.Actor = FindGameObject().transform;
    }
}
