using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on a fresh engine with its own persistentDataPath folder.
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath;

    protected GameTest()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        Engine.Reset();
        ResetGameStatics();
        Application.persistentDataPath = DataPath;
    }

    public void Dispose()
    {
        // The program ends: what it keeps open (the game database) is closed before the folder goes.
        Application.Quit();
        Engine.Reset();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }

    // A new run of the program: the game's static events, running coroutines and references to objects start empty.
    static void ResetGameStatics()
    {
        foreach (var type in typeof(GameUIManager).Assembly.GetTypes())
        {
            if (type.ContainsGenericParameters) continue;
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!field.IsInitOnly && (typeof(Delegate).IsAssignableFrom(field.FieldType) || typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(System.Collections.IEnumerator)))
                    field.SetValue(null, null);
        }
    }

    // Sets a serialized field as a scene file would, on the class that declares it.
    public static T Set<T>(T target, string field, object value)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
            if (type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo info)
            { info.SetValue(target, value); return target; }
        throw new MissingFieldException(field);
    }
}
