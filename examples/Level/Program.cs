using System;
using UnityEngine;

// The start: does the host's part for one stage built in code, steps it and prints what happens.
public static class Program
{
    public static void Main()
    {
        EngineHost.Reset();
        EngineHost.RegisterScene("Level", BuildLevel);
        EngineHost.LoadScene("Level");
        for (int frame = 0; frame <= 60; frame++)
        {
            EngineHost.Step(1f / 60f);
            if (frame % 20 == 0) Console.WriteLine("frame " + frame + ": time " + Time.time.ToString("F2") + ", scene " + Application.loadedLevelName);
        }
    }

    static void BuildLevel()
    {
        new GameObject("EventManager").AddComponent<EventManager>();
        new GameObject("ObjectPool").AddComponent<ObjectPool>();
        new GameObject("ColliderObjectsManager").AddComponent<ColliderObjectsManager>();
        GameObject ground = new GameObject("Ground");
        ground.AddComponent<BoxCollider>().size = new Vector3(20f, 1f, 1f);
    }
}
