/*
 * Checks that ADController.Instance in the cutscene scene is the component on the scene's
 * ADController object. It also checks that ShowVideo's logged outcome follows the network
 * reachability.
 */
using System.Linq;
using SolvoVik.Utilities.Advertisements;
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
        // Only log lines starting with ShowVideo are compared, in order: carrier data gives the
        // no-video line, and NotReachable gives the no-connection failure.
        Assert.Equal(new[] { "ShowVideo no vedio", "ShowVideo failed: no internet connection" }, Host.Log.Where(l => l.StartsWith("ShowVideo")));
    }
}
