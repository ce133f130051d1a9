/*
 * Drives the customer side of the kitchen through the shared Game helpers. Each test starts normal
 * play with Skip and waits for a customer to reach an order slot. It then builds a burger either
 * with aims and clicks (MakeBurger, Serve) or directly through Burger.AddIngredient (BurgerOf,
 * Give). Finally it checks reactions, effects on the alien, counters, stage changes and the
 * ending. NewCustomer repeats the spawn steps the tests expect of GameManager, so a customer with
 * a chosen order can be made at once. Some tests raise all three stage thresholds to 100 so that
 * repeated serving never changes stage or ends the game.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test gets a fresh instance, and the Game constructor sends Engine output into printed and
/// calls Player.Start(1), so every test begins in a new scene.
/// </summary>
public class CustomerTests : Game
{
    /// <summary>
    /// Single throws unless exactly one entry of allIngredients has this type, so each kind used
    /// here must appear once in the manager's list.
    /// </summary>
    static Ingredient Prefab(IngredientType kind) => IngredientManager.inst.allIngredients.Single(i => i.ingredientName == kind);

    /// <summary>A customer that wants these, made as the game makes one.</summary>
    static Customer NewCustomer(params IngredientType[] wants)
    {
        var gm = GameManager.inst;
        // Always uses the first customer prefab, placed at the spawn point with no rotation.
        var customer = Object.Instantiate(gm.customerPrefabs[0], gm.customerSpawnLocation.transform.position, Quaternion.identity);
        // The customer is listed in currentCustomers, as a spawned one is in J12, before Setup
        // gives it a standing spot and the despawn point.
        gm.currentCustomers.Add(customer);
        customer.Setup(gm.GetStandingLocation(), gm.customerDespawnLocation);
        // This replaces any order set earlier; with no arguments the order is empty.
        customer.desiredBurger = wants.Select(Prefab).ToList();
        return customer;
    }

    /// <summary>A finished burger that holds these, stacked by the burger's own code.</summary>
    static Burger BurgerOf(params IngredientType[] kinds)
    {
        // FreeBurger takes the first unfinished burger that sits in a BurgerHolder.
        var burger = FreeBurger();
        // Each kind is a fresh copy of the manager's prefab, stacked without the gun.
        foreach (var kind in kinds) burger.AddIngredient(Object.Instantiate(Prefab(kind)));
        // The top bun goes on last; J8 in KitchenTests expects a bun to finish the burger so
        // nothing more can be added.
        burger.AddIngredient(Object.Instantiate(TopBunDispenser.inst.topBunObj).GetComponent<Ingredient>());
        return burger;
    }

    /// <summary>Gives the burger as the gun does: on success it goes to the customer's hold position.</summary>
    static bool Give(Customer customer, Burger burger)
    {
        // When GiveBurger returns false the burger is left where it was and the caller sees false.
        if (!customer.GiveBurger(burger)) return false;
        // Matches where J13 finds the burger after a real serve: under the customer's
        // BurgerHoldPos child.
        burger.transform.parent = customer.transform.Find("BurgerHoldPos");
        return true;
    }

    /// <summary>Serves one burger to each customer that comes until the end begins.</summary>
    void ServeUntilTheEnd()
    {
        // Serves at most 10 burgers, so the end must come within 10 for J14 and J16 to reach it.
        Skip();
        for (int burger = 0; burger < 10 && GameManager.inst.gameRunning; burger++)
        {
            // The wait also ends when gameRunning turns false, so it does not run out its 90
            // seconds once the end has begun.
            WaitFor(() => Waiting() != null || !GameManager.inst.gameRunning);
            // gameRunning is checked again because it can turn false during the wait. Each burger
            // holds only a top bun, which J13 shows is a Bad reaction but still counted.
            if (GameManager.inst.gameRunning) Serve(MakeBurger());
        }
    }

    [Fact]
    public void J12_ACustomerComesWithAnOrderAndSaysHello()
    {
        // Edits the customer voice list before play starts; the greeting checked at the end of
        // this test depends on it.
        AudioManager.inst.customerSoundEffects.RemoveAt(1);
        AudioManager.inst.customerSoundEffects[0].id = 1;
        Skip();
        var gm = GameManager.inst;
        // Waits up to the default 90 seconds for the first customer.
        WaitFor(() => gm.currentCustomers.Count == 1);
        var customer = gm.currentCustomers[0];
        // The customer must arrive at full size, within 0.05 of 1.
        Assert.InRange(customer.transform.localScale.x, 0.95f, 1.05f);
        Assert.Contains(customer.standLocation, gm.customerStandingLocation);
        // A spawned order holds three or four ingredients.
        Assert.InRange(customer.desiredBurger.Count, 3, 4);
        Assert.Contains(gm.alienColours, c => c == customer.visualColour);
        Assert.Equal(customer.visualColour, customer.transform.Find("Alien Model/Alien Placeholder").GetComponent<Renderer>().material.color);
        var order = OrderScreenUI.ui.orderUIs[0];
        Assert.Equal(customer.displayName, order.name.text);
        // The icon's red is the customer's red plus 0.1, compared to 4 places; a customer red of
        // 0.5 gives an icon red of 0.6.
        Assert.Equal(customer.visualColour.r + 0.1f, order.icon.color.r, 4);
        // The first icon on the order slot is the first wanted ingredient's icon.
        Assert.Equal(customer.desiredBurger[0].icon, order.ingredients[0].sprite);
        Assert.Equal("OrderAppearAnim", order.anim.playing);
        // After the greeting the customer must be within 0.05 of its spot, the same distance Serve
        // waits for.
        WaitFor(() => Printed("'voice0 hello' on Customer(Clone)"));
        Assert.InRange(Vector3.Distance(customer.standLocation.transform.position, customer.transform.position), 0, 0.05f);
    }

    [Fact]
    public void J12_TheLastCustomerPrefabComesToo()
    {
        var gm = GameManager.inst;
        // MakePrefab turns a copy of the first prefab into a second prefab; renaming it lets its
        // clones be found as "Other(Clone)".
        var other = Engine.MakePrefab(Object.Instantiate(gm.customerPrefabs[0]));
        other.name = "Other";
        gm.customerPrefabs.Add(other);
        // Writes the member maxCustomersAtATime by name so three customers can be present at once.
        Kitchen.Set(gm, "maxCustomersAtATime", 3);
        Skip();
        WaitFor(() => gm.currentCustomers.Count == 3);
        // With two prefabs and three customers, at least one customer must come from the
        // last-added prefab.
        Assert.Contains(gm.currentCustomers, c => c.name == "Other(Clone)");
    }

    [Fact]
    public void J13_AMatchingBurgerPleasesAndEachIngredientPlaysItsEffect()
    {
        Skip();
        // With no customer at a slot yet, an extra customer with an empty order is made; either
        // way the next line sets customer to whichever one Waiting reports.
        var customer = Waiting() ?? NewCustomer();
        WaitFor(() => (customer = Waiting()) != null);
        var wants = customer.desiredBurger.Select(d => d.ingredientName).ToArray();
        // Kinds go in as names, so sauces in the order are taken from their bottles and the rest
        // are grabbed falling.
        var burger = MakeBurger(wants.Select(w => w.ToString()).ToArray());
        // Passing the customer serves the one whose order was copied, not just the first waiting.
        Serve(burger, customer);
        Assert.Equal(1, GameManager.inst.goodBurgersMade);
        // The line comes from Analytics.CustomEvent, which prints the event name and its data as
        // key: value pairs in braces.
        Assert.True(Printed("analytics give_burger {burger_reaction: Good}"));
        Assert.NotNull(GameObject.Find("GoodParticle(Clone)"));
        // Serving frees the order slot.
        Assert.False(OrderScreenUI.ui.orderUIs[0].beingUsed);
        Assert.Equal(customer.transform.Find("BurgerHoldPos"), burger.transform.parent);
        // The customer must be destroyed within 10 seconds; the comparison with null uses Unity's
        // destroyed-object equality.
        WaitFor(() => customer == null, 10);
    }

    [Fact]
    public void J13_EffectsShowOnTheAlien()
    {
        Skip();
        // Thresholds of 100 keep the nine gifts below from changing stage or ending the game.
        GameManager.inst.burgersToSecondStage = GameManager.inst.burgersToThirdStage = GameManager.inst.burgersToEnd = 100;
        Play("wait 3");
        // Maps each kind to a check run half a second after its burger is given. StoneBackLizard
        // must turn the alien grey 0.8 and spawn a stone particle. BombAsTurtleShell must destroy
        // the customer and leave an explosion particle.
        var shown = new Dictionary<IngredientType, System.Func<Customer, Renderer, bool>>
        {
            [IngredientType.StoneBackLizard] = (c, r) => r.material.color == new Color(0.8f, 0.8f, 0.8f) && GameObject.Find("StoneParticle(Clone)") != null,
            [IngredientType.PhaseWatermelon] = (c, r) => r.transform.localScale.y < 1f && r.material.color.a < 1f,
            [IngredientType.GreenSeaSlug] = (c, r) => r.material.color.a < 0.9f,
            [IngredientType.PurpleSludgeSauce] = (c, r) => r.material.color == new Color(0.541f, 0.169f, 0.886f),
            [IngredientType.CircuitLime] = (c, r) => r.material.color != c.visualColour,
            [IngredientType.AzureTomato] = (c, r) => r.material.color == Color.blue,
            [IngredientType.BurningPotato] = (c, r) => r.transform.Find("FireParticle(Clone)") != null,
            [IngredientType.BombAsTurtleShell] = (c, r) => c == null && GameObject.Find("ExplosionParticle(Clone)") != null,
            [IngredientType.DigitalCheese] = (c, r) => r.transform.localScale != new Vector3(0.4f, 1.6f, 0.3f),
        };
        foreach (var effect in shown)
        {
            // Order and burger both hold two of this kind, so the burger matches the order
            // exactly.
            var customer = NewCustomer(effect.Key, effect.Key);
            var alien = customer.transform.Find("Alien Model/Alien Placeholder").GetComponent<Renderer>();
            Assert.True(Give(customer, BurgerOf(effect.Key, effect.Key)));
            Play("wait 0.5");
            // The kind's name is the failure message, which shows which effect was missing.
            Assert.True(effect.Value(customer, alien), effect.Key.ToString());
            // Waits three seconds before the next kind is tried.
            Play("wait 3");
        }
    }

    [Fact]
    public void J13_TheShareOfWantedIngredientsDecidesTheReaction()
    {
        Skip();
        var gm = GameManager.inst;
        gm.burgersToSecondStage = gm.burgersToThirdStage = gm.burgersToEnd = 100;
        // x is never in the three-item order abc, so it counts as unwanted.
        var (a, b, c, x) = (IngredientType.Cheese, IngredientType.Pickle, IngredientType.Steak, IngredientType.Tomato);
        // Tells the reaction by which counter grew during the gift and the five-second wait; if
        // neither the good nor the okay counter grew it is called Bad.
        string Reaction(IngredientType[] wants, params IngredientType[] has)
        {
            var before = (gm.goodBurgersMade, gm.okayBurgersMade);
            // Give's result is ignored, so a refused gift also reads as Bad.
            Give(NewCustomer(wants), BurgerOf(has));
            Play("wait 5");
            return gm.goodBurgersMade > before.goodBurgersMade ? "Good" : gm.okayBurgersMade > before.okayBurgersMade ? "Okay" : "Bad";
        }
        var abc = new[] { a, b, c };
        // The same three in another order is Good. Two of three is Okay, and all three plus one
        // extra is Okay. One wanted plus one unwanted is Bad, two of four is Bad, and an empty
        // burger is Bad.
        Assert.Equal("Good", Reaction(abc, c, a, b));
        Assert.Equal("Okay", Reaction(abc, a, b));
        Assert.Equal("Okay", Reaction(abc, a, b, c, x));
        Assert.Equal("Bad", Reaction(abc, a, x));
        Assert.Equal("Bad", Reaction(new[] { a, b, c, x }, a, b));
        Assert.Equal("Bad", Reaction(abc));
        // All six gifts count in burgersMade whatever the reaction.
        Assert.Equal(6, gm.burgersMade);
    }

    [Fact]
    public void J13_ABadBurgerIsThrownBackAndVanishes()
    {
        Skip();
        WaitFor(() => Waiting() != null);
        // Only a top bun, so the reaction is Bad.
        var burger = MakeBurger();
        var customer = Serve(burger);
        Assert.Equal(1, GameManager.inst.badBurgersMade);
        // Matches the end of the customer's bad sound line, whatever voice it uses.
        Assert.True(Printed("bad' on Customer(Clone)"));
        // A Bad reaction sends no give_burger analytics event.
        Assert.False(Printed("give_burger"));
        // After 1.1 seconds the burger has left the customer, is tagged ThrownObject and is
        // moving.
        Play("wait 1.1");
        Assert.Null(burger.transform.parent);
        Assert.Equal("ThrownObject", burger.tag);
        Assert.True(burger.GetComponent<Rigidbody>().velocity.magnitude > 0);
        Play("wait 3");
        // Both the thrown burger and the customer must be destroyed within three more seconds.
        Assert.True(burger == null && customer == null);
    }

    [Fact]
    public void J12_J14_StagesBringMoreCustomersOfOtherColoursOnce()
    {
        var gm = GameManager.inst;
        Skip();
        // Taken before any stage so the later values can be checked as multiples of them.
        float rate = IngredientTube.tube.spawnRate, fall = IngredientManager.inst.fallSpeed;
        for (int served = 0; served < gm.burgersToSecondStage; served++) { WaitFor(() => Waiting() != null); Serve(MakeBurger()); }
        Play("wait 1");
        Assert.True(gm.customerRunning1.activeInHierarchy);
        // The second stage scales spawnRate by 0.6 and fallSpeed by 2; a spawnRate of 1 becomes
        // 0.6.
        Assert.Equal(rate * 0.6f, IngredientTube.tube.spawnRate, 4);
        Assert.Equal(fall * 2, IngredientManager.inst.fallSpeed, 4);
        WaitFor(() => gm.currentCustomers.Count == 2);
        WaitFor(() => Waiting() != null); Serve(MakeBurger());
        Play("wait 1");
        // Three burgers in all means the second stage came after two and the third comes after one
        // more.
        Assert.Equal(3, gm.burgersMade);
        Assert.True(gm.customerRunning2.activeInHierarchy && TopBunDispenser.inst.overflow);
        Assert.False(TopBunDispenser.inst.GetComponent<MeshCollider>().enabled);
        // The third stage scales by 0.6 again (0.6 × 0.6 = 0.36) and doubles the fall speed again
        // (2 × 2 = 4).
        Assert.Equal(rate * 0.36f, IngredientTube.tube.spawnRate, 4);
        Assert.Equal(fall * 4, IngredientManager.inst.fallSpeed, 4);
        WaitFor(() => gm.currentCustomers.Count == 3);
        // The three customers must differ in colour and in standing spot.
        Assert.Equal(3, gm.currentCustomers.Select(c => c.visualColour).Distinct().Count());
        Assert.Equal(3, gm.currentCustomers.Select(c => c.standLocation).Distinct().Count());
    }

    [Fact]
    public void J14_J15_TheLastBurgerLaunchesTheRestaurantAndTheMenuComesBack()
    {
        ServeUntilTheEnd();
        var end = End.inst;
        // Once the end begins the tube stops, the orders screen hides and every order slot is
        // freed.
        Assert.False(IngredientTube.tube.spawnIngredients);
        Assert.False(UI.ui.ordersScreen.activeInHierarchy);
        Assert.All(OrderScreenUI.ui.orderUIs, o => Assert.False(o.beingUsed));
        Assert.True(Printed("analytics cutscene_start"));
        // Each wait has its own limit, so each step must happen within that many seconds of the
        // previous one.
        WaitFor(() => end.window.transform.position.x == 0, 3);
        WaitFor(() => end.table.transform.position.y == -2f, 4);
        WaitFor(() => !end.player.GetComponent<CharacterController>().enabled, 8);
        Assert.Equal(-4.5f, end.frontWall.transform.localPosition.y);
        // Music must be at between 0.48 and 0.5 volume by now.
        Assert.InRange(AudioManager.inst.backgroundMusicAudioSource.volume, 0.48f, 0.5f);
        WaitFor(() => end.tunnelingEffect.activeInHierarchy, 20);
        // Just over seven seconds after the tunnel shows, it is off, the restaurant is at spacePos
        // and the first camera's background is set.
        Play("wait 7.1");
        Assert.False(end.tunnelingEffect.activeInHierarchy);
        Assert.Equal(end.spacePos.transform.position, end.resturant.transform.position);
        Assert.Equal(new Color(0.05f, 0, 0.05f, 1), Camera.allCameras[0].backgroundColor);
        Play("wait 7.1");
        // Another 7.1 seconds later the planet is gone, its explosion particle plays and the end
        // game sound has been printed.
        Assert.Null(GameObject.Find("Planet"));
        Assert.True(GameObject.Find("PlanetExplosionParticle").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(Printed("sound 'end game'"));
        Play("wait 8");
        // Across the whole test the "VR BURGERS" screen line must have been printed exactly twice,
        // with the menu active again.
        Assert.Equal(2, printed.Count(l => l.Contains("screen shows: VR BURGERS")));
        Assert.True(UI.ui.menu.activeInHierarchy);
    }

    [Fact]
    public void J16_LaunchInProgressFlashesOnceTheLastBurgerIsServed()
    {
        ServeUntilTheEnd();
        // The count stops at burgersToEnd exactly.
        Assert.Equal(GameManager.inst.burgersToEnd, GameManager.inst.burgersMade);
        Play("wait 0.1");
        var count = UI.ui.burgerCountText;
        // The text carries a rich-text size tag and a line break between words.
        Assert.Equal("<size=30>LAUNCH\nIN\nPROGRESS</size>", count.text);
        var shows = new List<bool>();
        // Samples visibility eight times 0.42 seconds apart, about 3.4 seconds; seeing both states
        // shows a blink without fixing its period.
        for (int i = 0; i < 8; i++) { Play("wait 0.42"); shows.Add(count.gameObject.activeInHierarchy); }
        Assert.Contains(true, shows);
        Assert.Contains(false, shows);
    }
}
