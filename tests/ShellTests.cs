/*
 * Covers the shell around the mine: the tutorial stored under the Tutorial pref, the one-time More
 * Game reward, the connection check through WWW, notifications, cash and time formatting, and the
 * day and night sprites. Effects with no scene object are read from PlayerPrefs or from printed
 * device output.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Stubs;
using UnityEngine;
using Xunit;

// Tutorial, one-time reward, connection check, notification, formatting, day and night.
public class ShellTests
{
    [Fact]
    public void TutorialStepsFollowTheirTargetsAndEndWithTheEvent()
    {
        Play.Start(0);
        Play.Tap("Floor 1/Appoint");
        Assert.False(Play.Shown("Tutorial/Arrow 1"));
        // Each finished step stores its new number under Tutorial.
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
        Engine.Wait(15);
        Play.Tap("Elevator/Button");
        Engine.Wait(10);
        Assert.Equal(2, PlayerPrefs.GetInt("Tutorial"));
        Assert.True(Play.Shown("Tutorial/Arrow 3"));
        Play.Tap("Warehouse/Appoint");
        Engine.Wait(15);
        Assert.Equal(3, PlayerPrefs.GetInt("Tutorial"));
        Assert.True(Play.Shown("Tutorial/Arrow 4"));
        Controller.instance.SetCash(100);
        // This step advances on cash alone: reaching 100 moves it to 4 with no tap.
        Assert.Equal(4, PlayerPrefs.GetInt("Tutorial"));
        Assert.True(Play.Shown("Tutorial/Arrow 5"));
        Play.Tap("Floor 1/Level");
        Play.Tap("Upgrade/Upgrade");
        Assert.Equal(5, PlayerPrefs.GetInt("Tutorial"));
        Assert.True(Play.Shown("Tutorial/Arrow 6"));
        Assert.False(Play.Shown("Special/Overview"));
        int events = Tracking.instance.events.Count;
        Play.Tap("Upgrade/Close");
        Assert.Equal(6, PlayerPrefs.GetInt("Tutorial"));
        Assert.True(Play.Shown("Special/Overview"));
        Assert.True(Play.Shown("Elevator/Manager Arrow") && Play.Shown("Warehouse/Manager Arrow"));
        // Closing the upgrade popup ends the tutorial at 6 and adds exactly one tracking event.
        Assert.Equal(events + 1, Tracking.instance.events.Count);
    }

    [Fact]
    public void TutorialRestartsWhereItWasLeft()
    {
        Play.Start(4);
        // A stored 4 reads 6 after loading and arrow 5 stays hidden, while a stored 3 resumes on
        // arrow 4.
        Assert.Equal(6, PlayerPrefs.GetInt("Tutorial"));
        Assert.False(Play.Shown("Tutorial/Arrow 5"));
        PlayerPrefs.SetInt("Tutorial", 3);
        Play.Restart();
        Assert.True(Play.Shown("Tutorial/Arrow 4") && Play.Shown("Floor 1/Level"));
        Controller.instance.SetCash(100);
        Assert.Equal(4, PlayerPrefs.GetInt("Tutorial"));
    }

    [Fact]
    public void RewardGivesSuperCashOnceAndOpensTheStore()
    {
        Play.Start();
        Play.Tap("Special/More Game");
        Assert.True(Play.Shown("More Game/Reward"));
        Assert.Contains("open url: market://", Play.Printed(() => Play.Tap("More Game/Reward")));
        Assert.Equal("50", Play.Text("Controller/Super Cash"));
        Assert.False(Play.Shown("Special/More Game"));
        Assert.False(Play.Shown("More Game/Reward"));
        // After Restart the More Game entry is still hidden, so the reward is given only once
        // across reloads.
        Play.Restart();
        Assert.False(Play.Shown("Special/More Game"));
    }

    private static bool Check(string host)
    {
        Environment.SetEnvironmentVariable("WWW_HOST", host);
        bool connected = false;
        Play.Get<Network>("Network").CheckInternetConnection(() => connected = true);
        // Polls up to 500 times at 10 ms, stepping the engine so the pending request can be seen,
        // until the action runs or a notification appears.
        for (int i = 0; i < 500 && !connected && Play.Text("Notify/Label") == null; i++)
        {
            Thread.Sleep(10);
            Engine.Step();
        }
        return connected;
    }

    [Fact]
    public void ConnectionCheckRunsTheActionOnlineAndNotifiesOffline()
    {
        Play.Start();
        // Port 0 lets the operating system pick a free loopback port; it is released so
        // HttpListener can bind it.
        TcpListener port = new TcpListener(IPAddress.Loopback, 0);
        port.Start();
        string host = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
        port.Stop();
        using (HttpListener server = new HttpListener())
        {
            server.Prefixes.Add(host);
            server.Start();
            // Answers one request with an empty success response, which WWW reports as a null
            // error.
            server.BeginGetContext(result => server.EndGetContext(result).Response.Close(), null);
            Assert.True(Check(host));
            Assert.Null(Play.Text("Notify/Label"));
        }
        // Once the listener is disposed, the same host refuses the connection, so the check fails
        // and shows the notification.
        string printed = Play.Printed(() => Assert.False(Check(host)));
        Assert.Equal("No internet connection.", Play.Text("Notify/Label"));
        Assert.Contains("sound: Notification", printed);
    }

    [Fact]
    public void NotificationShowsItsTextAndPlaysFromTheStart()
    {
        Play.Start();
        Notify.instance.ShowNotification("First");
        Engine.Wait(1);
        Notify.instance.ShowNotification("Second");
        Assert.Equal("Second", Play.Text("Notify/Label"));
        Assert.Equal("Notification", Play.Get<Animation>("Notify").clip);
        // The second notification replaces the text and restarts the clip at the current time.
        Assert.Equal(Time.time, Play.Get<Animation>("Notify").startedAt);
    }

    [Fact]
    public void FormatsCashTimeAndTimeAway()
    {
        Play.Start();
        // Below 1000 the value is rounded to a whole number. Larger values get a one-letter suffix
        // with at most one decimal, and a trailing .0 is dropped.
        Assert.Equal("999", Utilities.ConvertCash(999.4));
        Assert.Equal("1.5K", Utilities.ConvertCash(1500));
        Assert.Equal("25.3M", Utilities.ConvertCash(25300000));
        Assert.Equal("123B", Utilities.ConvertCash(123000000000));
        Assert.Equal("2T", Utilities.ConvertCash(2000000000000));
        // With hours, seconds are not shown and zero minutes are dropped: 3700 s gives 1h1m and
        // 7205 s gives 2h. Below an hour, minutes and seconds both show.
        Assert.Equal("1h1m", Utilities.ConvertTime(3700));
        Assert.Equal("2h", Utilities.ConvertTime(7205));
        Assert.Equal("2m5s", Utilities.ConvertTime(125));
        Assert.Equal("59s", Utilities.ConvertTime(59));
        Assert.Equal(0, Utilities.GetOfflineTime(string.Empty));
        Assert.InRange(Utilities.GetOfflineTime(DateTime.Now.AddSeconds(-90).ToString()), 89, 91);
    }

    [Fact]
    public void DayAndNightByTheHourAgainOnResume()
    {
        Play.Start();
        int hour = DateTime.Now.Hour;
        // Day runs from hour 6 up to but not including 18 on the local clock.
        string time = hour >= 6 && hour < 18 ? "Day" : "Night";
        Assert.Equal(time + " Sky", Play.Sprite("Weather/Sky"));
        Play.Get<SpriteRenderer>("Weather/Ground").sprite = null;
        // Pausing leaves the cleared sprite as it is; resuming sets it again from the hour.
        Engine.Pause(true);
        Assert.Null(Play.Get<SpriteRenderer>("Weather/Ground").sprite);
        Engine.Pause(false);
        Assert.Equal(time + " Ground", Play.Sprite("Weather/Ground"));
    }
}
