/*
 * What every test shares: singletons are static, so tests run one at a time, each on a new scene built from a cleared
 * profile and a reachable network.
 */
using System;
using System.IO;
using Facebook.Unity;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest
{
    protected readonly Scene scene;

    protected SceneTest()
    {
        PlayerPrefs.DeleteAll();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        FB.Account = null;
        Prepare();
        scene = new Scene();
        scene.Frame();
    }

    /// <summary>
    /// Sets what the device holds before the scene loads (the profile, the Facebook account).
    /// </summary>
    protected virtual void Prepare()
    {
    }

    /// <summary>
    /// Runs the action and returns what it wrote to the console (Debug.Log's sink).
    /// </summary>
    protected static string Console(Action action)
    {
        TextWriter original = System.Console.Out;
        StringWriter captured = new StringWriter();
        System.Console.SetOut(captured);
        try
        {
            action();
        }
        finally
        {
            System.Console.SetOut(original);
        }
        return captured.ToString();
    }
}
