using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// runs the engine's frames for the tests; each test loads its scene afresh
static class Frames
{
    public static void Load(Action build)
    {
        Engine.Reset();
        Engine.Load("Test", build);
    }

    public static void Run(float seconds, float step = 1f / 30)
    {
        for (float t = 0; t < seconds - 1e-4f; t += step) Engine.Frame(step);
    }

    // a private serialized field, as the editor sets it
    public static void Set(object target, string field, object value)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new ArgumentException(field);
    }
}
