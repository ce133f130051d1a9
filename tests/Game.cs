// What the tests share: a fresh kitchen through the example's own start, the lines it printed,
// and a check that no message of the game threw.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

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

    /// <summary>Aims as a player would, at this very object: the N-th of those that share its name.</summary>
    protected void AimAt(GameObject target)
    {
        int n = Engine.SceneObjects().Where(g => g.activeInHierarchy && g.name.StartsWith(target.name)).ToList().IndexOf(target) + 1;
        Play($"aim {target.name} {n}");
    }

    protected static GameObject FallingIngredient() =>
        Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == "Ingredient" && g.transform.parent == null && g.transform.position.y > 1f);

    protected void WaitFor(Func<bool> condition, float seconds = 90)
    {
        for (float t = 0; t < seconds && !condition(); t += 0.1f) Play("wait 0.1");
        Assert.True(condition(), "waited in vain");
    }

    /// <summary>Sucks a falling ingredient (of that kind, if named) into the gun.</summary>
    protected GameObject GrabFalling(string kind = "")
    {
        GameObject g = null;
        WaitFor(() => (g = Engine.SceneObjects().FirstOrDefault(o => o.activeInHierarchy && o.tag == "Ingredient" && o.transform.parent == null
            && o.name.StartsWith(kind) && o.transform.position.y > 1f && o.transform.position.y < 2.2f)) != null);
        AimAt(g);
        Play("click", "wait 0.5");
        return g;
    }

    protected void GrabTopBun()
    {
        GameObject bun = null;
        WaitFor(() => (bun = Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == "TopBun" && g.transform.parent == TopBunDispenser.inst.transform)) != null);
        AimAt(bun);
        Play("click", "wait 0.5");
    }

    protected static Burger FreeBurger() =>
        Object.FindObjectsOfType<Burger>().First(b => !b.burgerFinished && b.transform.parent?.GetComponent<BurgerHolder>() != null);

    protected void Click(Object target, float wait = 0.5f)
    {
        AimAt(target as GameObject ?? ((Component)target).gameObject);
        Play("click", $"wait {wait}");
    }

    /// <summary>Stacks these on a free burger, a sauce from its bottle, and tops it.</summary>
    protected Burger MakeBurger(params string[] kinds)
    {
        var burger = FreeBurger();
        foreach (var kind in kinds)
        {
            if (!kind.EndsWith("Sauce")) { GrabFalling(kind); Click(burger); continue; }
            var bottle = Find(kind.Replace("Purple", "") + "Bottle").GetComponent<SauceBottle>();
            var holder = bottle.curHolder;
            Click(bottle);
            Click(burger);
            Click(holder);
        }
        GrabTopBun();
        Click(burger);
        return burger;
    }

    protected static Customer Waiting() => OrderScreenUI.ui.orderUIs.Where(o => o.beingUsed).Select(o => o.customer).FirstOrDefault();

    /// <summary>Picks the burger up and gives it to the customer once it stands at its spot.</summary>
    protected Customer Serve(Burger burger, Customer customer = null)
    {
        Click(burger);
        WaitFor(() => (customer ??= Waiting()) != null);
        WaitFor(() => Vector3.Distance(customer.transform.position, customer.standLocation.transform.position) <= 0.05f);
        Click(customer, 0.1f);
        return customer;
    }

    /// <summary>Menu, then the skip button: the kitchen in normal play.</summary>
    protected void Skip() => Play("click", "wait 0.1", "aim SkipButton", "click", "wait 0.1");
}
