using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the program's start as a user would, each test with its own folder of saved values.
public abstract class Play : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "racer-" + Guid.NewGuid());
    readonly StringWriter output = new StringWriter();

    protected Play()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
        Console.SetOut(output);
    }

    public void Dispose()
    {
        if (Directory.Exists(folder))
        {
            Directory.Delete(folder, true);
        }
    }

    // A new start of the program: static state is fresh, saved values stay and "key=value" adds some.
    protected string Launch(params string[] saved)
    {
        foreach (FieldInfo field in typeof(Game).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
        {
            if (!field.IsLiteral && !field.IsInitOnly && !field.Name.Contains('<'))
            {
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
        }
        foreach (string[] pair in saved.Select(s => s.Split('=')))
        {
            PlayerPrefs.SetInt(pair[0], int.Parse(pair[1]));
        }
        UnityEngine.Random.InitState(7);
        Game.Start();
        return Game.Show();
    }

    protected string Do(params string[] commands)
    {
        return commands.Select(Game.Command).ToList().Last();
    }

    protected static string Panels(string screen)
    {
        return screen.Split('|')[1];
    }

    protected int Printed(string line)
    {
        return output.ToString().Split(Environment.NewLine).Count(l => l == line);
    }

    protected static Transform Car { get { return Game.Manager.Player.transform; } }

    protected static Transform[] Active(Transform parent)
    {
        return parent.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
    }

    protected Transform Ahead(Transform obj, float distance)
    {
        obj.position = Car.position + Car.forward * distance;
        return obj;
    }

    // A coin put in the car's way.
    protected void Catch()
    {
        Ahead(Active(Game.Manager.Coins)[0], 3f);
        Do("wait 0.3");
    }

    // A police car put in the car's way, still, until it hits.
    protected void Crash()
    {
        Ahead(Active(Game.Manager.Enemies)[0], 6f).GetComponent<Rigidbody>().velocity = new Vector3();
        for (int i = 0; i < 60 && Game.Manager.Player.activeSelf; i++)
        {
            Do("wait 0.05");
        }
        Assert.False(Game.Manager.Player.activeSelf);
    }
}
