using System.Linq;
using Newtonsoft.Json;
using SolvoVik.Utilities.Advertisements;
using SolvoVik.Utilities.Analytics;
using UnityEngine;
using Xunit;

public class UtilityTests
{
    [Fact]
    public void ADController_ShowVideoByReachability()
    {
        Example.Program.Start("cutscene");
        Assert.Same(GameObject.Find("ADController").GetComponent<ADController>(), ADController.Instance);
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        Assert.True(ADController.Instance.isInternetAvailable());
        ADController.Instance.ShowVideo();
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.False(ADController.Instance.isInternetAvailable());
        ADController.Instance.ShowVideo();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.Equal(new[] { "ShowVideo no vedio", "ShowVideo failed: no internet connection" }, Host.Log.Where(l => l.StartsWith("ShowVideo")));
    }

    [Fact]
    public void GameAnalyticsController_EnableThroughItsSingleton()
    {
        Example.Program.Start("cutscene");
        GameAnalyticsController inScene = GameObject.Find("GameAnalytics").GetComponent<GameAnalyticsController>();
        Assert.Same(inScene, GameAnalyticsController.Instance);
        GameAnalyticsController.Instance.EnableGameAnalytics(false);
        Assert.False(inScene.enable);
    }

    [Fact]
    public void AccountRecord_JsonRoundTrip()
    {
        Example.Program.Start("cutscene");
        _accountDBTable_ account = new _accountDBTable_ { AccountId = "42", Name = "amy" };
        account.ProviderData["device"] = new AuthProviderData { Id = "d-1", Token = "t-1" };
        _accountDBTable_ back = JsonConvert.DeserializeObject<_accountDBTable_>(JsonConvert.SerializeObject(account));
        Assert.Equal(("42", "amy", "", "t-1"), (back.AccountId, back.Name, back.Email, back.ProviderData["device"].Token));
        Assert.Equal(account.CreateTime, back.CreateTime);
        Assert.Empty(back.AuthData);
    }
}
