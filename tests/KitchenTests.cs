/*
 * Checks the kitchen mechanics one by one in normal play after Skip. It covers the ingredient tube
 * and its spawn chances, falling and spinning loose ingredients, and aiming and pulling with the
 * gun. It also covers stacking on a burger, the top-bun dispenser, sauce bottles, burger holders
 * and disposal into Thompson. Interaction goes through the Game helpers, which turn aims and
 * clicks into script lines for Player. Chance reads the tube's spawn table by reflection, and
 * Loose lists active Ingredient-tagged objects that have no parent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.XR;
using Xunit;

public class KitchenTests : Game
{
    static int Chance(IngredientType kind)
    {
        // Reads the tube's non-public instance field ingredients; Single then requires exactly one
        // entry for the kind.
        var list = (List<IngredientSpawnObject>)typeof(IngredientTube).GetField("ingredients", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(IngredientTube.tube);
        return list.Single(s => s.obj.ingredientName == kind).spawnChance;
    }

    /// <summary>
    /// No parent means neither held by the gun nor stacked on a burger; inactive ingredients, the
    /// ones J5 counts, are left out.
    /// </summary>
    static IEnumerable<GameObject> Loose() =>
        Engine.SceneObjects().Where(g => g.activeInHierarchy && g.tag == "Ingredient" && g.transform.parent == null);

    [Fact]
    public void J4_TheTubeSpawnsNoSauceAndWantedIngredientsGainChance()
    {
        Skip();
        Assert.True(IngredientTube.tube.particle.isPlaying);
        var spawned = new HashSet<string>();
        // Sixty seconds sampled every half second, collecting the name of each loose ingredient
        // seen.
        for (int i = 0; i < 120; i++) { Play("wait 0.5"); spawned.UnionWith(Loose().Select(g => g.name)); }
        Assert.True(spawned.Count > 8);
        // The tube never releases sauces; those come only from bottles.
        Assert.DoesNotContain(spawned, n => n.Contains("Sauce"));
        var customer = Waiting();
        var wanted = customer.desiredBurger[0].ingredientName;
        // While this customer waits, a wanted ingredient has spawn chance 12 and one outside its
        // order has 2.
        Assert.Equal(12, Chance(wanted));
        var unwanted = IngredientManager.inst.allIngredients.First(i => !customer.desiredBurger.Contains(i)).ingredientName;
        Assert.Equal(2, Chance(unwanted));
        Serve(MakeBurger(), customer);
        // Serving drops the served customer's first wanted ingredient back to 2.
        Assert.Equal(2, Chance(wanted));
        WaitFor(() => Waiting() != null);
        // The next customer's first wanted ingredient is expected at 6.
        Assert.Equal(6, Chance(Waiting().desiredBurger[0].ingredientName));
    }

    [Fact]
    public void J5_LooseIngredientsSpinAndFallUntilTheDestroyerTakesThem()
    {
        Skip();
        // After Skip, each entry of allIngredients has one inactive Ingredient-tagged object in
        // the scene.
        Assert.Equal(IngredientManager.inst.allIngredients.Count, Engine.SceneObjects().Count(g => !g.activeInHierarchy && g.tag == "Ingredient"));
        Play("wait 1.5");
        var piece = Loose().First();
        Vector3 at = piece.transform.position; Quaternion turn = piece.transform.rotation;
        Play("wait 1");
        // In one second a piece drops by fallSpeed, within two places, so fallSpeed is units per
        // second; 0.5 takes a piece from y 2.0 to 1.5.
        Assert.Equal(at.y - IngredientManager.inst.fallSpeed, piece.transform.position.y, 2);
        Assert.NotEqual(turn, piece.transform.rotation);
        // The piece must be destroyed within 10 seconds of falling.
        WaitFor(() => piece == null, 10);
    }

    [Fact]
    public void J6_AimingOutlinesAndAPullSucksTheIngredientToTheGun()
    {
        Skip();
        GameObject piece = null;
        // Only pieces below 2.2 are taken, the same upper bound GrabFalling uses.
        WaitFor(() => (piece = Loose().FirstOrDefault(g => g.transform.position.y < 2.2f)) != null);
        AimAt(piece);
        // One short step lets the aim register before the outline is read.
        Play("wait 0.02");
        var outline = piece.GetComponent<Outline>();
        Assert.True(outline.enabled);
        Assert.Equal(Color.green, outline.OutlineColor);
        Assert.Equal(5f, outline.OutlineWidth);
        Play("click", "wait 0.1");
        Assert.True(Printed("sound 'pickup'"));
        var hold = Player.Gun.transform.Find("HandHoldPoint");
        // After 0.1 seconds the piece is still on its way to the hold point.
        Assert.NotEqual(hold.position, piece.transform.position);
        Play("wait 0.3");
        // After 0.4 seconds in all, it is parented to the hold point and sits on it.
        Assert.Equal(hold, piece.transform.parent);
        Assert.Equal(hold.position, piece.transform.position);
    }

    [Fact]
    public void J6_WithARiftBothHandsHaveGuns()
    {
        // With XRDevice.model empty the scene has no left hand.
        Assert.Null(GameObject.Find("LeftHandAnchor"));
        // The model is set before the level is rebuilt, so the new scene is built with it.
        XRDevice.model = "Oculus Rift S";
        Engine.LoadLevel(0);
        Skip();
        Play("wait 1.5");
        var left = GameObject.Find("LeftHandAnchor").GetComponent<IngredientGrabber>();
        Assert.True(left.usingRift);
        var bun = Find("TopBun(Clone)");
        // Points the left hand at the world-space centre of the bun's collider.
        left.transform.rotation = Quaternion.LookRotation(bun.GetComponent<Collider>().transform.TransformPoint(bun.GetComponent<Collider>().center) - left.transform.position);
        // Presses the OVR index trigger directly rather than clicking, then allows half a second
        // for the pull.
        OVRInput.Press(OVRInput.Button.PrimaryIndexTrigger);
        Play("wait 0.5");
        Assert.Equal(left.transform.Find("HandHoldPoint"), bun.transform.parent);
    }

    [Fact]
    public void J7_PlacedIngredientsStackAtTheRunningHeight()
    {
        Skip();
        var burger = FreeBurger();
        var first = GrabFalling().GetComponent<Ingredient>();
        Click(burger);
        Assert.True(Printed("sound 'pop2'"));
        var second = GrabFalling().GetComponent<Ingredient>();
        Click(burger);
        Assert.Equal(new[] { first, second }, burger.ingredients);
        Assert.Equal(new[] { first.ingredientName, second.ingredientName }, burger.ingredientTypes);
        // A piece's centre sits at 0.039 plus the heights below plus half its own; heights 0.02
        // and 0.04 give 0.049 and 0.079.
        Assert.Equal(0.039f + first.height / 2, first.transform.localPosition.y, 4);
        Assert.Equal(0.039f + first.height + second.height / 2, second.transform.localPosition.y, 4);
        // Stacked pieces can no longer be grabbed or collided with.
        Assert.False(first.GetComponent<OVRGrabbable>().enabled);
        Assert.False(first.GetComponent<Collider>().enabled);
        Assert.Equal(burger.transform, first.transform.parent);
    }

    [Fact]
    public void J7_AnOnBurgerModelReplacesTheIngredientsModel()
    {
        Skip();
        var burger = FreeBurger();
        var lettuce = GrabFalling("Lettuce");
        Click(burger);
        // The loose model is hidden and a FlatModel copy is added under the ingredient.
        Assert.False(lettuce.transform.Find("Model").gameObject.activeInHierarchy);
        Assert.NotNull(lettuce.transform.Find("FlatModel(Clone)"));
    }

    /// <summary>
    /// Counts only buns resting on the dispenser, not ones grabbed or on burgers.
    /// </summary>
    static int Buns() => Engine.SceneObjects().Count(g => g.activeInHierarchy && g.name == "TopBun(Clone)" && g.transform.parent == TopBunDispenser.inst.transform);

    [Fact]
    public void J8_TheDispenserKeepsOneBunPerHolderAndABunFinishesTheBurger()
    {
        Skip();
        Play("wait 5");
        // After five seconds the dispenser holds two buns.
        Assert.Equal(2, Buns());
        var burger = MakeBurger();
        Assert.True(burger.burgerFinished);
        Assert.False(burger.canAddIngredients);
        // The bun joins ingredients but not ingredientTypes.
        Assert.Empty(burger.ingredientTypes);
        // The top bun sits upside down: its up axis points along −y.
        Assert.Equal(-1f, burger.ingredients[0].transform.up.y, 3);
        Assert.True(Printed("sound 'burger complete'"));
        Play("wait 2");
        // The dispenser is back to two buns two seconds later.
        Assert.Equal(2, Buns());

        // A finished burger takes neither a grabbed ingredient nor a sauce.
        var piece = GrabFalling();
        Click(burger);
        Assert.Single(burger.ingredients);
        Assert.NotEqual(burger.transform, piece.transform.parent);
        burger.AddSauce(SauceType.Magic);
        Assert.Single(burger.ingredients);
    }

    [Fact]
    public void J8_InOverflowBunsSpewAndVanish()
    {
        Skip();
        TopBunDispenser.inst.overflow = true;
        Play("wait 3");
        var buns = Engine.SceneObjects().Where(g => g.name == "TopBun(Clone)").ToList();
        // Three seconds of overflow release between 11 and 14 buns.
        Assert.InRange(buns.Count, 11, 14);
        Play("wait 5.1");
        // After 5.1 more seconds every bun but the first two listed is destroyed.
        Assert.All(buns.Skip(2), b => Assert.True(b == null));
    }

    [Fact]
    public void J9_ABottleIsTakenSquirtedAddedAndPutBack()
    {
        Skip();
        var bottle = Find("TomatoSauceBottle").GetComponent<SauceBottle>();
        var holder = bottle.curHolder;
        Click(bottle);
        // Taking the bottle empties its holder and puts the bottle under the gun.
        Assert.False(holder.containsSauceBottle);
        Assert.Equal(Player.Gun.transform, bottle.transform.parent);
        // A click while holding the bottle squirts it.
        Play("click", "wait 0.1");
        Assert.True(bottle.particle.isPlaying);
        Assert.True(Printed("sound 'squirt'"));
        var burger = FreeBurger();
        Click(burger);
        // Clicking the burger with the bottle adds that sauce's type.
        Assert.Equal(new[] { IngredientType.TomatoSauce }, burger.ingredientTypes);
        // Clicking another bottle while one is held leaves the held bottle in the gun.
        Click(Find("SludgeSauceBottle"));
        Assert.Equal(Player.Gun.transform, bottle.transform.parent);
        Click(holder);
        Assert.True(holder.containsSauceBottle);
        // The holder takes the bottle back and places it at bottlePos.
        Assert.Equal(holder.bottlePos.transform.position, bottle.transform.position);
        Click(Find("MagicSauceBottle"));
        Click(burger);
        // A second sauce is listed after the first.
        Assert.Equal(new[] { IngredientType.TomatoSauce, IngredientType.MagicSauce }, burger.ingredientTypes);
    }

    [Fact]
    public void J10_J11_BurgersAreTakenPutBackAndFedToThompson()
    {
        Skip();
        var burger = FreeBurger();
        var holder = burger.transform.parent.GetComponent<BurgerHolder>();
        Click(burger);
        // A picked-up burger sits at the gun's hold point, and clicking its holder puts it back at
        // the holder's position.
        Assert.Equal(Player.Gun.transform.Find("HandHoldPoint").position, burger.transform.position);
        Click(holder);
        Assert.Equal(holder.transform.position, burger.transform.position);
        Click(burger);
        // Clicking Thompson while holding the burger destroys it and plays pop1.
        Click(Find("Thompson"));
        Assert.True(burger == null);
        Assert.True(Printed("sound 'pop1'"));
        Play("wait 0.1");
        // Within 0.1 seconds the holder is linked to a new burger.
        Assert.True(holder.linkedBurger != null);
        var piece = GrabFalling();
        Click(Find("Thompson"));
        // Thompson takes a held ingredient the same way.
        Assert.True(piece == null);
    }
}
