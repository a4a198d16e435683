using System.Collections.Generic;
using PELTARO;
using UnityEngine;
using Xunit;

public class NotificationTests
{
    /// <summary>
    /// Holds one entry per callback, made of the info name, a space and the result. Because the
    /// list is static and shared, it only means something while tests run one at a time.
    /// </summary>
    static readonly List<string> results = new List<string>();

    /// <summary>The notification scene started, the manager inited again with a callback that records its results.</summary>
    static NotificationManager Start()
    {
        Example.Program.Start("notification");
        results.Clear();
        NotificationManager.instance.Init((info, result, args) => results.Add(info.Name + " " + result));
        return NotificationManager.instance;
    }

    [Fact]
    public void PushTokenFromThePhone_IsRegisteredAtThePushServer()
    {
        Start();
        Assert.True(Phone.PushSDK.DeliverToken("0a1b2c3d"));
        // Settle runs before the checks, so the assertions see the state left after pending host
        // work.
        Host.Settle();
        // A single token delivery produces two Ok results here, both recorded by the callback
        // installed in Start.
        Assert.Equal(new[] { "UMengNotificationSDKInfo Ok", "UMengNotificationSDKInfo Ok" }, results);
        Assert.Equal(new[] { "0a1b2c3d" }, Example.NotificationScene.Push.Tokens);
    }

    [Fact]
    public void RegisterAnswerOtherThanResultTrue_GivesFailed()
    {
        Start();
        Phone.PushSDK.DeliverToken("not a token");
        Host.Settle();
        // Only the last entry is checked, so earlier results from the same run do not affect the
        // outcome.
        Assert.Equal("UMengNotificationSDKInfo Failed", results[results.Count - 1]);
        Assert.Empty(Example.NotificationScene.Push.Tokens);
    }

    [Fact]
    public void Unregister_RemovesTheTokenFromThePushServer()
    {
        NotificationManager manager = Start();
        Phone.PushSDK.DeliverToken("0a1b2c3d");
        Phone.PushSDK.DeliverToken("4e5f6a7b");
        Host.Settle();
        // Two tokens are registered at this point, and Unregister removes only the later one,
        // "4e5f6a7b", leaving "0a1b2c3d" on the server.
        manager.Unregister();
        Host.Settle();
        Assert.Equal(new[] { "0a1b2c3d" }, Example.NotificationScene.Push.Tokens);
    }

    [Fact]
    public void UnpackPushMessage_GivesTheAlertOrEmpty()
    {
        NotificationManager manager = Start();
        Assert.Equal("Your fleet is back", manager.UnpackPushMessage("{\"aps\":{\"alert\":\"Your fleet is back\"},\"id\":7}"));
        // Plain text, and an alert that sits outside an aps object, both give the empty string.
        Assert.Equal("", manager.UnpackPushMessage("Your fleet is back"));
        Assert.Equal("", manager.UnpackPushMessage("{\"alert\":\"Your fleet is back\"}"));
    }

    [Fact]
    public void PushUrl_IsChosenByTheDnsLocation()
    {
        Host.Reset();
        NotificationManager manager = NotificationManager.instance;
        DnsChecker.instance.result = DnsLocationDetector.ResultEnum.China;
        string china = manager.pushurl;
        DnsChecker.instance.result = DnsLocationDetector.ResultEnum.Global;
        string global = manager.pushurl;
        Assert.Equal("https://notify-cn.example:8443", china);
        Assert.Equal("https://notify.example", global);
        // Assigning pushurl does not stick. With the DNS result still Global, the getter returns
        // the global URL again.
        manager.pushurl = china;
        Assert.Equal(global, manager.pushurl);
    }
}
