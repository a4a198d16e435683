/*
 * Tests cutscene playback in the scene "cutscene": playing by index with a finish callback,
 * finders that wire their targets by name or tag, the times at which timeline items fire, pausing,
 * auto-destroy and the animator trigger helpers. Each test starts the scene anew through
 * Example.Program.Start and moves time with Host.Wait, whose seconds add up from the start of
 * play. Find fetches a component by object name, and Controller fetches the CutsceneController.
 */
using System.Collections.Generic;
using System.Linq;
using CinemaDirector;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CutsceneTests
{
    static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

    static CutsceneController Controller { get { return Find<CutsceneController>("CutsceneController"); } }

    [Fact]
    public void PlayCutscene_PlaysToItsEndThenCallsBack()
    {
        Example.Program.Start("cutscene");
        int called = 0;
        // Intro, index 0, lasts about 10 s: there is no callback at 9.9 s, one at 10.1 s, and the
        // cutscene then returns to Inactive.
        Controller.PlayCutscene(0, () => called++);
        Host.Wait(9.9f);
        Assert.Equal(0, called);
        Assert.Equal(Cutscene.CutsceneState.Playing, Find<Cutscene>("Intro").State);
        Host.Wait(0.2f);
        Assert.Equal(1, called);
        Assert.Equal(Cutscene.CutsceneState.Inactive, Find<Cutscene>("Intro").State);
    }

    [Fact]
    public void Finders_WireTheirTargetsByNameAndTag()
    {
        Example.Program.Start("cutscene");
        Assert.Same(GameObject.Find("Robot").transform, Find<ActorTrackGroup>("Robot Track Group").Actor);
        // The character track's actor is found by the tag Player, the other targets by object
        // name.
        Assert.Same(GameObject.FindGameObjectWithTag("Player").transform, Find<CharacterTrackGroup>("Hero Track Group").Actor);
        Assert.Same(Find<Camera>("ShotCamera"), Find<CinemaShot>("Shot").shotCamera);
        Assert.Same(Find<Cutscene>("Epilogue"), Find<PlayCutscene>("Play Epilogue").cutscene);
    }

    [Fact]
    public void Timeline_FiresEachCinemaItemAtItsTime()
    {
        Example.Program.Start("cutscene");
        Image panel = Find<Image>("ChangePanel");
        Transform camera = GameObject.Find("Main Camera").transform;
        Vector3 cameraStart = camera.position;
        List<string> received = Find<Example.MessageReceiver>("Receiver").received;
        Assert.False(panel.enabled);
        Controller.PlayCutscene(0, null);
        // The times below add up. The fade panel shows at once near full alpha and is about half
        // faded at 1 s.
        Host.Wait(0.04f);
        Assert.True(panel.enabled);
        Assert.True(panel.color.a > 0.95f);
        Assert.True(Find<Camera>("ShotCamera").enabled);
        Host.Wait(0.96f);
        Assert.InRange(panel.color.a, 0.45f, 0.55f);
        // At 2.4 s no trigger is set yet. By 3.1 s Cheer has set CHEER on the hero and lists the
        // animator's parameter names.
        Host.Wait(1.4f);
        Assert.Empty(Find<Animator>("Hero").triggersSet);
        Assert.Equal("", Find<Text>("Narration").text);
        Host.Wait(0.7f);
        Assert.Equal(new[] { "CHEER" }, Find<Animator>("Hero").triggersSet);
        Assert.Equal(new[] { "IDLE", "WALK", "RUN", "CHEER" }, Find<SetEasyTriggerAniEvent>("Cheer").statesName);
        // Narration is typed out over time: a few letters at 3.1 s, the whole line by 4.6 s.
        Assert.InRange(Find<Text>("Narration").text.Length, 1, 10);
        Host.Wait(1.5f);
        Assert.Equal("A new star system lies ahead.", Find<Text>("Narration").text);
        // The camera has moved at 4.6 s and is back at its start by 5.6 s; Vector3 equality allows
        // a tiny difference.
        Assert.NotEqual(cameraStart, camera.position);
        Host.Wait(1f);
        Assert.Equal(cameraStart, camera.position);
        Assert.EndsWith("%", Find<Text>("Counter").text);
        Host.Wait(2f);
        // At 7.6 s the receiver has "intro" and the report text is set, and by 9.1 s the counter
        // has gone from a percentage to its final text.
        Assert.Equal(new[] { "intro" }, received);
        Assert.Equal("Report: habitable zone", Find<Text>("Report").text);
        Host.Wait(1.5f);
        Assert.Equal("Exoplanet found", Find<Text>("Counter").text);
        Host.Wait(0.6f);
        // The epilogue message arrives by 9.7 s, and at 10.2 s the end hides the panel and the
        // shot camera.
        Assert.Equal(new[] { "intro", "epilogue" }, received);
        Host.Wait(0.5f);
        Assert.False(panel.enabled);
        Assert.False(Find<Camera>("ShotCamera").enabled);
    }

    [Fact]
    public void PlayCutscene_BadIndexLogsAndStillCallsBack()
    {
        Example.Program.Start("cutscene");
        int called = 0;
        // Both out-of-range indexes log an error and call back at once, with no time passing.
        Controller.PlayCutscene(7, () => called++);
        Controller.PlayCutscene(-1, () => called++);
        Assert.Equal(2, called);
        Assert.Contains("Error: GetCutscenes get idx Error: 7", Host.Log);
        Assert.Contains("Error: GetCutscenes get idx Error: -1", Host.Log);
    }

    [Fact]
    public void CutsceneCallback_PauseCallsPauseCallbackAndPlayGoesOn()
    {
        Example.Program.Start("cutscene");
        int finished = 0, paused = 0;
        Controller.PlayCutscene(0, () => finished++);
        // This is set after play has started, on Intro's CutsceneCallback.
        Find<CutsceneCallback>("Intro").pauseCallback = () => paused++;
        Host.Wait(5f);
        Find<Cutscene>("Intro").Pause();
        // Paused at 5 s, the further 8 s would pass the 10 s end, yet nothing finishes, and the
        // pause callback has run once.
        Host.Wait(8f);
        Assert.Equal((0, 1), (finished, paused));
        Find<Cutscene>("Intro").Play();
        // After resuming, 5.1 s more makes 10.1 s of play, so the finish callback runs.
        Host.Wait(5.1f);
        Assert.Equal((1, 1), (finished, paused));
    }

    [Fact]
    public void CutsceneCallback_AutoDestroyDestroysItsObjectAfterTheFinish()
    {
        Example.Program.Start("cutscene");
        GameObject epilogue = GameObject.Find("Epilogue");
        Assert.True(epilogue.GetComponent<CutsceneCallback>().autoDestroy);
        bool aliveAtCallback = false;
        // Epilogue, index 1, lasts about 1 s. The callback still sees its object, which is
        // destroyed only afterwards.
        Controller.PlayCutscene(1, () => aliveAtCallback = epilogue != null);
        Host.Wait(1.1f);
        Assert.True(aliveAtCallback);
        // A destroyed object compares equal to null, as a Unity object does, and Find no longer
        // returns it.
        Assert.True(epilogue == null);
        Assert.Null(GameObject.Find("Epilogue"));
    }

    [Fact]
    public void FadePanel_IsHiddenOutsideTheActionsRange()
    {
        Example.Program.Start("cutscene");
        Image panel = Find<Image>("ChangePanel");
        Cutscene intro = Find<Cutscene>("Intro");
        // Sets the time directly. Alpha falls about 0.5 a second (1 s gave about 0.5), so 1.5 s
        // gives about 0.25; at 2.5 s and at -0.5 s, outside the action, the panel is off.
        intro.SetRunningTime(1.5f);
        Assert.True(panel.enabled);
        Assert.InRange(panel.color.a, 0.2f, 0.3f);
        intro.SetRunningTime(2.5f);
        Assert.False(panel.enabled);
        intro.SetRunningTime(0.5f);
        Assert.True(panel.enabled);
        intro.SetRunningTime(-0.5f);
        Assert.False(panel.enabled);
    }

    [Fact]
    public void TSsetTrigger_SetsByNameAndByHumanAct_AnimatorTesterListsParameters()
    {
        Example.Program.Start("cutscene");
        Animator hero = Find<Animator>("Hero");
        // Triggers can be set by string or by HumanAct value, and both are recorded in order.
        hero.TSsetTrigger("RUN");
        hero.TSsetTrigger(TSArtEnums.HumanAct.WALK);
        Assert.Equal(new[] { "RUN", "WALK" }, hero.triggersSet);
        AnimatorTester tester = hero.GetComponent<AnimatorTester>();
        Assert.Equal(new[] { "IDLE", "WALK", "RUN", "CHEER" }, tester.statesName);
        // New parameters reach AnimatorTester only after the object is switched off and on again.
        hero.SetParameters("DEAD", "APPEAR");
        hero.gameObject.SetActive(false);
        hero.gameObject.SetActive(true);
        Assert.Equal(new[] { "DEAD", "APPEAR" }, tester.statesName);
    }

    [Fact]
    public void TSsetTrigger_IgnoresANameTheAnimatorLacks()
    {
        Example.Program.Start("cutscene");
        Animator hero = Find<Animator>("Hero");
        // JUMP and DEAD are not parameters of the hero's animator, so nothing is set and each is
        // logged with the object's name.
        hero.TSsetTrigger("JUMP");
        hero.TSsetTrigger(TSArtEnums.HumanAct.DEAD);
        Assert.Empty(hero.triggersSet);
        Assert.Contains("Hero cant find triggerJUMP", Host.Log);
        Assert.Contains("Hero cant find triggerDEAD", Host.Log);
    }
}
