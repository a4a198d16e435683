// Cinema Director stand-in (not the plugin): the base types of timeline items, track groups and the
// item attribute. Items are children of track groups, which are children of the Cutscene's object;
// each item fires at its firetime on the cutscene's timeline (see Cutscene.cs).
using System;
using UnityEngine;

namespace CinemaDirector
{
    public enum CutsceneItemGenre { GlobalItem, ActorItem, MecanimItem }

    [AttributeUsage(AttributeTargets.Class)]
    public class CutsceneItemAttribute : Attribute
    {
        public CutsceneItemAttribute(string category, string label, params CutsceneItemGenre[] genres) { }
    }

    public abstract class TimelineItem : MonoBehaviour
    {
        /// <summary>Seconds from the cutscene's start at which the item fires.</summary>
        public float firetime;

        /// <summary>Called when the cutscene stops.</summary>
        public virtual void Stop() { }
    }

    public abstract class TimelineAction : TimelineItem
    {
        public float duration;

        public float Duration { get { return duration; } set { duration = value; } }
    }

    public abstract class CinemaGlobalEvent : TimelineItem
    {
        public abstract void Trigger();
    }

    public abstract class CinemaActorEvent : TimelineItem
    {
        public abstract void Trigger(GameObject actor);
    }

    /// <summary>Triggered at its firetime, updated each frame until firetime + Duration, then ended.</summary>
    public abstract class CinemaGlobalAction : TimelineAction
    {
        public abstract void Trigger();
        public virtual void UpdateTime(float time, float deltaTime) { }
        /// <summary>Called when the cutscene is set to a time without playing (time from the firetime).</summary>
        public virtual void SetTime(float time, float deltaTime) { }
        public abstract void End();
        public virtual void ReverseTrigger() { }
        public virtual void ReverseEnd() { }
    }

    public class TrackGroup : MonoBehaviour { }

    public class ActorTrackGroup : TrackGroup
    {
        public Transform Actor { get; set; }
    }

    public class CharacterTrackGroup : ActorTrackGroup { }

    public class PlayCutscene : CinemaGlobalEvent
    {
        public Cutscene cutscene;

        public override void Trigger()
        {
            if (cutscene != null) cutscene.Play();
        }
    }

    /// <summary>Turns its camera on for the shot's span.</summary>
    public class CinemaShot : CinemaGlobalAction
    {
        public Camera shotCamera;

        public override void Trigger() { if (shotCamera != null) shotCamera.enabled = true; }
        public override void End() { if (shotCamera != null) shotCamera.enabled = false; }
    }
}
