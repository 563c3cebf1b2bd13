/*
 * Tests run one at a time because they share process environment variables, PlayerPrefs and
 * singletons, which CleanTest's constructor resets. SceneTest drives the scene through text
 * commands and returns its screen as text.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from clean prefs and fresh singletons; a scene test also gets its own server stand-in and
/// the start's scene.
/// </summary>
public abstract class CleanTest
{
    protected CleanTest()
    {
        // The prefs file is per process in the temp folder; the camera and debug URL settings are
        // cleared and English is chosen, which the tests' expected texts assume.
        Environment.SetEnvironmentVariable("SCOUT_PREFS", Path.Combine(Path.GetTempPath(), "scout-tests-" + Environment.ProcessId + ".prefs"));
        Environment.SetEnvironmentVariable("SCOUT_CAMERA", null);
        Environment.SetEnvironmentVariable("SCOUT_URL_DEBUG_BASE", null);
        Environment.SetEnvironmentVariable("LANGUAGE", "en");
        PlayerPrefs.DeleteAll();
        UserInfo.getUserInfo().clearData();
        ChuteDescricao.getChuteDescricao().clearData();
        InAppManager.currentSubscription = ProductList.free;
        RallaZaAPI.sessionId = string.Empty;
        IAPStoreManager.Instance.onPurchaseComplete = null;
        IAPStoreManager.Instance.onPurchaseFailed = null;
        FrameLoop.Reset();
    }
}

public abstract class SceneTest : CleanTest, IDisposable
{
    protected readonly ScoutServer server = new ScoutServer();
    private Scene scene;

    protected Scene Scene
    {
        get
        {
            // The server starts and its address goes into SCOUT_URL_BASE before Build, so the
            // scene talks to this test's server; tests that never read Scene build nothing.
            if (scene == null)
            {
                server.Start();
                Environment.SetEnvironmentVariable("SCOUT_URL_BASE", server.Address);
                scene = Scene.Build();
            }
            return scene;
        }
    }

    /// <summary>Types the commands at the start, one by one; returns the last screen.</summary>
    protected string Run(params string[] commands)
    {
        // With no commands the current screen is returned.
        string screen = Scene.Screen();
        foreach (string command in commands)
            screen = Scene.Execute(command);
        return screen;
    }

    protected string LoggedIn(params string[] commands)
    {
        Run("type PanelLogin.IFLogin ana", "type PanelLogin.IFPassword 123", "click PanelLogin.onButtonLoginClicked");
        return Run(commands);
    }

    public void Dispose()
    {
        server.Dispose();
    }
}
