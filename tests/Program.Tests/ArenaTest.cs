using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs each test from a fresh start of the Arena host, and fails it when the engine stand-in
// logged an exception.
public abstract class ArenaTest : IDisposable
{
    protected readonly ArenaHost host = new ArenaHost();

    protected ArenaTest()
    {
        UnityEngine.Random.InitState(7);
        host.Start();
    }

    /// <summary>
    /// Runs host commands; a line the host answers with an error fails the test.
    /// </summary>
    protected string Run(params string[] commands)
    {
        string output = "";
        foreach (string command in commands)
        {
            output = host.Execute(command);
            Assert.False(output.StartsWith("wrong value") || output.StartsWith("unknown") || output.StartsWith("no overlap"), command + ": " + output);
        }
        return output;
    }

    protected void EnterArena() => Run("click StartButton", "frames 3");

    protected static T Get<T>(string objectName) => GameObject.Find(objectName).GetComponent<T>();

    protected static object Field(object target, string name) => ArenaScenes.Get(target, name);

    protected static PlayerManager Player => Get<PlayerManager>("Player");

    protected static CharacterManager Boss => Get<CharacterManager>("Boss");

    protected static string[] Scenes => UnityEngine.SceneManagement.SceneManager.GetLoadedScenes().Select(s => s.name).ToArray();

    public void Dispose()
    {
        Assert.DoesNotContain(Engine.log, line => line.Contains("Exception:"));
    }
}
