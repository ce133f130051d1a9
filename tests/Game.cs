// What the tests share: a fresh kitchen through the example's own start, the lines it printed,
// and a check that no message of the game threw.
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game
{
    protected readonly List<string> printed = new List<string>();

    protected Game()
    {
        Engine.Output = printed.Add;
        Player.Start(1);
    }

    protected void Play(params string[] lines)
    {
        Player.Run(lines);
        Assert.Empty(Engine.Errors);
    }

    protected bool Printed(string text) => printed.Any(l => l.Contains(text));

    protected static GameObject Find(string name, int n = 1) =>
        Engine.SceneObjects().Where(g => g.activeInHierarchy && g.name.StartsWith(name)).Skip(n - 1).FirstOrDefault();

    /// <summary>Menu, then the skip button: the kitchen in normal play.</summary>
    protected void Skip() => Play("click", "wait 0.1", "aim SkipButton", "click", "wait 0.1");
}
