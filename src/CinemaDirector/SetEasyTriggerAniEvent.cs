/*
 * Actor event that fires a named Animator trigger on the actor when the timeline reaches it. On
 * enable it also fills statesName with the parameter names of the Animator on the parent
 * CharacterTrackGroup's actor, as the list to pick triggerName from.
 */
namespace CinemaDirector
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Trigger the Animation's State Machine.
    /// </summary>
    [CutsceneItem("Animator", "Set Easy Trigger", CutsceneItemGenre.ActorItem, CutsceneItemGenre.MecanimItem)]
    public class SetEasyTriggerAniEvent : CinemaActorEvent
    {
        /// <summary>
        /// Name of the trigger to send.
        /// </summary>
        public string triggerName;
        public List<string> statesName = new List<string>();

        void OnEnable()
        {
            GetAllStateInAnimator();
        }

        [ContextMenu("GetAllStates")]
        void GetAllStateInAnimator()
        {
            // Needs a CharacterTrackGroup in a parent, with its Actor set and an Animator on that
            // actor; if any of these is missing, the lookups below dereference null.
            Transform character = GetComponentInParent<CharacterTrackGroup>().Actor;
            statesName.Clear();
            Animator animator = character.GetComponent<Animator>();
            AnimatorControllerParameter[] parameters = animator.parameters;
            for (int idx = 0; idx < parameters.Length; ++idx)
            {
                statesName.Add(parameters[idx].name);
            }
        }

        /// <summary>
        /// Triggers this instance.
        /// </summary>
        public override void Trigger(GameObject actor)
        {
            // An actor without an Animator is skipped without any message.
            Animator target = actor.GetComponent<Animator>();
            if (target == null)
            {
                return;
            }

            // Unlike TSsetTrigger, the name is not checked against the controller's parameters
            // first.
            target.SetTrigger(triggerName);
        }
    }
}
