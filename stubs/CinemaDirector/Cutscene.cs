// Cinema Director stand-in (not the plugin): the cutscene, which plays its timeline on the engine's
// frames: each event is triggered at its firetime (an actor event with its track group's actor), each
// action triggered, updated and ended across its firetime + Duration; at Duration the items are
// stopped and CutsceneFinished is raised.
using System;
using UnityEngine;

namespace CinemaDirector
{
    public class CutsceneEventArgs : EventArgs { }

    public delegate void CutsceneHandler(object sender, CutsceneEventArgs e);

    public class Cutscene : MonoBehaviour
    {
        public enum CutsceneState { Inactive, Playing, Paused }

        public float Duration = 30f;

        float runningTime = -1f;

        public CutsceneState State { get; private set; }

        public float RunningTime { get { return Math.Max(runningTime, 0f); } }

        public event CutsceneHandler CutsceneFinished;
        public event CutsceneHandler CutscenePaused;

        /// <summary>Plays from the start, or on from where it was paused.</summary>
        public void Play()
        {
            if (State == CutsceneState.Inactive) runningTime = -1f;
            State = CutsceneState.Playing;
        }

        public void Pause()
        {
            if (State != CutsceneState.Playing) return;
            State = CutsceneState.Paused;
            if (CutscenePaused != null) CutscenePaused(this, new CutsceneEventArgs());
        }

        public void Stop()
        {
            State = CutsceneState.Inactive;
            runningTime = -1f;
            foreach (TimelineItem item in GetComponentsInChildren<TimelineItem>()) item.Stop();
        }

        /// <summary>Sets the timeline to a time without playing it: each action is set to its own time.</summary>
        public void SetRunningTime(float time)
        {
            runningTime = time;
            foreach (CinemaGlobalAction action in GetComponentsInChildren<CinemaGlobalAction>()) action.SetTime(time - action.firetime, 0f);
        }

        void Update()
        {
            if (State != CutsceneState.Playing) return;
            float from = runningTime;
            runningTime = from < 0f ? 0f : Math.Min(from + Time.deltaTime, Duration);
            foreach (TimelineItem item in GetComponentsInChildren<TimelineItem>())
            {
                bool fires = item.firetime > from && item.firetime <= runningTime;
                if (item is CinemaGlobalEvent globalEvent && fires) globalEvent.Trigger();
                if (item is CinemaActorEvent actorEvent && fires)
                {
                    ActorTrackGroup group = item.GetComponentInParent<ActorTrackGroup>();
                    if (group != null && group.Actor != null) actorEvent.Trigger(group.Actor.gameObject);
                }
                if (item is CinemaGlobalAction action)
                {
                    float end = action.firetime + action.Duration;
                    if (fires) action.Trigger();
                    if (action.firetime <= runningTime && runningTime < end) action.UpdateTime(runningTime - action.firetime, Time.deltaTime);
                    if (end > from && end <= runningTime) action.End();
                }
            }
            if (runningTime >= Duration)
            {
                Stop();
                if (CutsceneFinished != null) CutsceneFinished(this, new CutsceneEventArgs());
            }
        }
    }
}
