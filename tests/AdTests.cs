/*
 * Tests how AdPriority picks video and interstitial providers from weighted tiers, how AdLoader
 * times out, retries and completes loads, and how provider callbacks are logged. Each test calls
 * Start, which loads the scene "ads" and rebuilds the four video provider objects. Available maps
 * chosen names to those objects, and Picks draws 400 times so that weight shares show up as
 * counts. Time moves only through Host.Step and Host.Wait, so the loader's 60 s timeout and 10 s
 * retry are reached without real waiting.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using PELTARO;
using UnityEngine;
using Xunit;

public class AdTests
{
    static AdProviderVideo yoMob, unityAds, vungle, mobvista;

    /// <summary>The ads scene, and one provider object for each video network.</summary>
    static AdPriority Start()
    {
        // YoMob comes from the scene, and the other three are fresh ListedProvider objects, so
        // picks are compared by reference to objects new in each test.
        Program.Start("ads");
        yoMob = AdsScene.YoMob;
        unityAds = new ListedProvider();
        vungle = new ListedProvider();
        mobvista = new ListedProvider();
        return AdsScene.Priority;
    }

    static Dictionary<M_VideoProvider, AdProviderVideo> Available(params M_VideoProvider[] names)
    {
        var all = new Dictionary<M_VideoProvider, AdProviderVideo>
        {
            { M_VideoProvider.YoMob, yoMob }, { M_VideoProvider.UnityAds, unityAds },
            { M_VideoProvider.Vungle, vungle }, { M_VideoProvider.Mobvista, mobvista },
        };
        // Only the named providers are offered to a pick.
        return names.ToDictionary(n => n, n => all[n]);
    }

    /// <summary>How many of 400 picks gave each provider.</summary>
    static Dictionary<AdProviderVideo, int> Picks(AdPriority priority, Dictionary<M_VideoProvider, AdProviderVideo> available)
    {
        // Keys are the providers picked at least once, so the key set shows which were possible
        // and the counts show their shares.
        return Enumerable.Range(0, 400).Select(i => priority.GetPrimeAvaiableVideoProvider(available))
            .GroupBy(p => p).ToDictionary(g => g.Key, g => g.Count());
    }

    [Fact]
    public void Priority_TiersFromProfileAndJson_PickByTheFirstTierWithAnAvailableProvider()
    {
        AdPriority priority = Start();
        // The profile order is used with YoMob, UnityAds and Mobvista offered: only YoMob and
        // UnityAds are picked, and YoMob gets about 300 of 400. Mobvista is not among the active
        // providers and is never chosen while a tier has one available.
        var picks = Picks(priority, Available(M_VideoProvider.YoMob, M_VideoProvider.UnityAds, M_VideoProvider.Mobvista));
        Assert.Equal(new[] { yoMob, unityAds }.ToHashSet(), picks.Keys.ToHashSet());
        Assert.InRange(picks[yoMob], 250, 350);

        // Sets two video tiers and one wall tier. PrintInfo logs one line per kind, listing
        // providers tier by tier, and a kind with no tiers gives an empty line.
        Assert.True(priority.ResetOrder("{\"Video\":[{\"UnityAds\":1,\"Vungle\":1},{\"Mobvista\":2,\"YoMob\":1}],\"Wall\":[{\"Tapjoy\":1}]}"));
        priority.PrintInfo();
        Assert.Equal(new[] { "UnityAds | Vungle | Mobvista | YoMob | ", "", "Tapjoy | " }, Host.Log.Skip(Host.Log.Count - 3));
        // The first tier offers UnityAds and Vungle, and only Vungle is available, so all 400
        // picks go to it and the second tier is never reached.
        picks = Picks(priority, Available(M_VideoProvider.YoMob, M_VideoProvider.Vungle, M_VideoProvider.Mobvista));
        Assert.Equal(new[] { vungle }, picks.Keys);
        // Neither first-tier name is available, so the second tier decides by weight, Mobvista 2
        // to YoMob 1: about 267 of 400 for Mobvista.
        picks = Picks(priority, Available(M_VideoProvider.YoMob, M_VideoProvider.Mobvista));
        Assert.InRange(picks[mobvista], 215, 320);
        Assert.Equal(400, picks[mobvista] + picks[yoMob]);
    }

    [Fact]
    public void Priority_ZeroWeightsAreNotPickedInATier_OnlyByTheFallback()
    {
        AdPriority priority = Start();
        Assert.Equal(new[] { M_VideoProvider.YoMob, M_VideoProvider.UnityAds }, priority.ActiveVideoProvider);
        Assert.Equal(new[] { unityAds }, Picks(priority, Available(M_VideoProvider.UnityAds, M_VideoProvider.Vungle)).Keys);
        // Neither offered provider is in a tier, yet both are picked: the fallback chooses among
        // whatever is available.
        var picks = Picks(priority, Available(M_VideoProvider.Vungle, M_VideoProvider.Mobvista));
        Assert.Equal(2, picks.Count);

        // A zero weight still lists Vungle among the active video providers, yet the interstitial
        // tier holding only WZAd at zero lists none.
        priority.ResetOrder("{\"Video\":[{\"Vungle\":0,\"Mobvista\":1}],\"Interstitial\":[{\"WZAd\":0}]}");
        Assert.Equal(new[] { M_VideoProvider.Vungle, M_VideoProvider.Mobvista }, priority.ActiveVideoProvider);
        Assert.Empty(priority.ActiveInsterstitialProvider);
        // Vungle at weight 0 is never picked while Mobvista, in the same tier, is available.
        Assert.Equal(new[] { mobvista }, Picks(priority, Available(M_VideoProvider.Vungle, M_VideoProvider.Mobvista)).Keys);
        var interstitial = new Dictionary<M_InterstitialProvider, AdProviderInterstitial> { { M_InterstitialProvider.WZAd, AdsScene.WZAd } };
        // WZAd is not active, but as the only available interstitial the fallback still returns
        // it.
        Assert.Same(AdsScene.WZAd, priority.GetPrimeAvailableInterstitialProvider(interstitial));
    }

    [Fact]
    public void Priority_UnknownNamesAreSkipped()
    {
        AdPriority priority = Start();
        // Chartboost is not a provider name, and yomob differs in case from YoMob, so both are
        // dropped while the JSON still counts as read.
        Assert.True(priority.ResetOrder("{\"Video\":[{\"Chartboost\":5,\"yomob\":5,\"UnityAds\":1}]}"));
        Assert.Equal(new[] { M_VideoProvider.UnityAds }, priority.ActiveVideoProvider);
        // With no Wall key, the wall list is left empty.
        Assert.Empty(priority.ActiveWallProvider);
        // YoMob is available but now in no tier, so UnityAds from the tier takes every pick.
        Assert.Equal(new[] { unityAds }, Picks(priority, Available(M_VideoProvider.YoMob, M_VideoProvider.UnityAds)).Keys);
    }

    [Fact]
    public void Loader_LoadsTimesOutAfter60sRetriesAfter10sAndCompletes()
    {
        Start();
        // The loader stays Undefined until the first frame runs, which starts its load.
        AdsScene.NewLoader("video");
        var loader = AdsScene.VideoLoader;
        Assert.Equal(M_AdLoadState.Undefined, loader.State);
        Host.Step(1);
        Assert.Equal(M_AdLoadState.InProgress, loader.State);
        // The load began at the Step. It is still loading 59.9 s later and has failed at 60.1 s,
        // so the timeout is 60 s.
        Host.Wait(59.9f);
        Assert.Equal(M_AdLoadState.InProgress, loader.State);
        Host.Wait(0.2f);
        Assert.Equal(M_AdLoadState.Failed, loader.State);
        // Failed from about 60 s, it is still failed at 69.9 s and loading again at 70.1 s: a
        // retry 10 s after the failure.
        Host.Wait(9.8f);
        Assert.Equal(M_AdLoadState.Failed, loader.State);
        Host.Wait(0.2f);
        Assert.Equal(M_AdLoadState.InProgress, loader.State);
        // Delivers the provider's loaded callback as a message with a string argument, the way the
        // ad network's callback arrives.
        GameObject.Find("YoMobProvider").SendMessage("onVideoAdLoadedCallback", "ret");
        Assert.True(loader.IsReady());
        Assert.Contains("[AdMgr]loader YoMob load complete True", Host.Log);
        // After a show the loader returns to Undefined, and the next frame starts a new load.
        loader.FinishShow();
        Assert.Equal(M_AdLoadState.Undefined, loader.State);
        Host.Step(1);
        Assert.Equal(M_AdLoadState.InProgress, loader.State);

        // GetProvider returns a provider of the class matching each name, and "init yomob" is in
        // the log by now.
        Assert.IsType<YoMobProvider>(AdLoader<M_VideoProvider, AdProviderVideo>.GetProvider(M_VideoProvider.YoMob));
        Assert.Contains("init yomob", Host.Log);
        Assert.IsType<WZAdProvider>(AdLoader<M_InterstitialProvider, AdProviderInterstitial>.GetProvider(M_InterstitialProvider.WZAd));
        Assert.IsType<TapjoyProvider>(AdLoader<M_WallProvider, AdProviderWall>.GetProvider(M_WallProvider.Tapjoy));
    }

    [Fact]
    public void Loader_SixFailuresResetTheCountBeforeTheNextRetry()
    {
        Start();
        // Two loaders share one provider; one is given five failures and the other six, then both
        // are moved past the 10 s retry wait.
        var five = new AdLoader<M_VideoProvider, AdProviderVideo>(M_VideoProvider.UnityAds, unityAds);
        var six = new AdLoader<M_VideoProvider, AdProviderVideo>(M_VideoProvider.UnityAds, unityAds);
        five.Init();
        six.Init();
        for (int i = 0; i < 6; i++)
        {
            if (i < 5) five.OnLoadComplete(false, M_VideoProvider.UnityAds, null);
            six.OnLoadComplete(false, M_VideoProvider.UnityAds, null);
        }
        Host.Wait(10.1f);
        five.Update();
        six.Update();
        Assert.Equal(M_AdLoadState.InProgress, five.State);
        // After six failures, the first Update leaves the loader Failed while its failure count is
        // reset, and only the second Update retries.
        Assert.Equal(M_AdLoadState.Failed, six.State);
        six.Update();
        Assert.Equal(M_AdLoadState.InProgress, six.State);
    }

    [Fact]
    public void Loader_IgnoresAResultForAnotherProvider()
    {
        Start();
        AdsScene.NewLoader("video");
        Host.Step(1);
        // This loader is for YoMob, so a success reported for UnityAds changes neither its state
        // nor the log.
        AdsScene.VideoLoader.OnLoadComplete(true, M_VideoProvider.UnityAds, null);
        Assert.Equal(M_AdLoadState.InProgress, AdsScene.VideoLoader.State);
        Assert.DoesNotContain(Host.Log, l => l.Contains("load complete"));
    }

    [Fact]
    public void GetProvider_GivesNullForANameWithNoProviderClassOfThatKind()
    {
        Start();
        // 99 is no defined enum value and Vungle has no provider class of this kind, so both give
        // null.
        Assert.Null(AdLoader<M_VideoProvider, AdProviderVideo>.GetProvider((M_VideoProvider)99));
        Assert.Null(AdLoader<M_VideoProvider, AdProviderVideo>.GetProvider(M_VideoProvider.Vungle));
    }

    [Fact]
    public void ProviderCallbacks_RaiseTheirEvents_LoggedOnScreenAndConsole()
    {
        Start();
        // Events arrive in two ways: by message to a scene object, and by a direct call on the
        // Tapjoy provider.
        GameObject.Find("WZAdProvider").SendMessage("onInterstitialAdFailed", "no fill");
        GameObject.Find("YoMobProvider").SendMessage("onAdRewardFailed", "closed");
        AdsScene.Tapjoy.HandleGetCurrencyBalanceResponseFailure("timeout");
        AdsScene.Tapjoy.HandleGetCurrencyBalanceResponse("Gold", 40);
        AdsScene.Tapjoy.HandleSpendCurrencyResponseFailure("denied");
        // The on-screen log puts a newline before each line. A balance failure still raises
        // OnWallFinished, with an empty currency name and 0. The YoMob reward failure shows only
        // in the console log.
        Assert.Equal("\nWZAd OnInterstitialLoadComplete False" +
            "\nTapjoy HandleGetCurrencyBalanceResponseFailure: timeout\nTapjoy OnWallFinished False  0" +
            "\nTapjoy HandleGetCurrencyBalanceResponse: currencyName: Gold, balance: 40\nTapjoy OnWallFinished True Gold 40" +
            "\nTapjoy HandleSpendCurrencyResponseFailure: denied\nTapjoy OnWallRewardDelivered False", M_Logger.UsingLog.text);
        Assert.Contains("[AdMgr]WZAd OnInterstitialLoadComplete False", Host.Log);
        Assert.Contains("YoMob:OnVideoFinished False", Host.Log);
    }
}
