/*
 * Replays the recorded tutorial script, whole or cut at a step marker, or short command sequences,
 * and checks tutorial progress, recordings, serving, the ingredient tube, skipping and the burger
 * count text.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : Game
{
    /// <summary>
    /// Resolved four folders above the test output directory, so the tests depend on the example
    /// folder sitting at that relative place.
    /// </summary>
    static readonly string[] tutorial = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "../../../../example/plays/tutorial.txt"));

    /// <summary>
    /// Returns the lines before the first one starting with marker, or the whole script when none
    /// matches.
    /// </summary>
    static string[] Until(string marker) => tutorial.TakeWhile(l => !l.StartsWith(marker)).ToArray();

    [Fact]
    public void J2_TheTutorialPlaysThroughToNormalPlay()
    {
        Play(tutorial);
        // Recordings 0 through 15 must each appear on Tutorial; the message names the missing one.
        for (int i = 0; i < 16; i++) Assert.True(Printed($"sound 'recording {i}' on Tutorial"), "recording " + i);
        Assert.Equal(18, printed.Count(l => l.Contains("text TutorialText:")));
        Assert.Equal(2, printed.Count(l => l.Contains("give_burger {burger_reaction: Good}")));
        Assert.False(GameManager.inst.doingTutorial);
        Assert.False(UI.ui.tutorialScreen.activeInHierarchy);
        Assert.True(Printed("text BurgerCount: BURGERS\\nUNTIL LAUNCH\\n<size=60><b>2</b></size>"));
        Assert.NotEmpty(GameManager.inst.currentCustomers);
    }

    [Fact]
    public void J2_TheTubeStartsDuringStepThreeAndNothingIsGrabbedBeforeStepSix()
    {
        // At 17.4 seconds after the click the tube is still off; by 20.4 it spawns.
        Play("click", "wait 17.4");
        Assert.False(IngredientTube.tube.spawnIngredients);
        Play("wait 3");
        Assert.True(IngredientTube.tube.spawnIngredients);
        var early = FallingIngredient();
        AimAt(early);
        Play("click", "wait 0.5");
        // A grab this early makes no pickup sound and leaves the ingredient unparented.
        Assert.False(Printed("sound 'pickup'"));
        Assert.Null(early.transform.parent);
        Play("wait 6");
        AimAt(FallingIngredient());
        Play("click");
        Assert.True(Printed("sound 'pickup'"));
        Assert.Equal(7, Tutorial.inst.progress);
    }

    [Fact]
    public void J2_CustomersAreServedOnlyAtStepsFourteenAndSeventeen()
    {
        var beforeStep17 = Until("# Step 17");
        // Drops the line just before the Step 17 marker, then serves twice by hand: first to
        // progress 16 with one burger, then, nine seconds later, to progress 18 with two.
        Play(beforeStep17.Take(beforeStep17.Length - 1).ToArray());
        Play("wait 1", "aim Customer(Clone)", "click", "wait 0.1");
        Assert.Equal(16, Tutorial.inst.progress);
        Assert.Equal(1, GameManager.inst.burgersMade);
        Play("wait 9", "aim Customer(Clone)", "click", "wait 0.1");
        Assert.Equal(2, GameManager.inst.burgersMade);
        Assert.Equal(18, Tutorial.inst.progress);
    }

    [Fact]
    public void J3_SkipEndsTheTutorialAtOnce()
    {
        Play("click", "wait 5");
        Assert.False(AudioManager.inst.backgroundMusicAudioSource.isPlaying);
        Play("aim SkipButton", "click");
        Assert.False(GameManager.inst.doingTutorial);
        Assert.False(UI.ui.tutorialScreen.activeInHierarchy);
        Assert.True(UI.ui.ordersScreen.activeInHierarchy);
        Assert.True(IngredientTube.tube.spawnIngredients);
        Assert.True(AudioManager.inst.backgroundMusicAudioSource.isPlaying);
        Assert.False(Tutorial.inst.audioSource.enabled);
        Assert.False(Tutorial.inst.skipButton.activeInHierarchy);
        Play("wait 25");
        // Twenty-five seconds after the skip, progress still reads 1, so the steps do not advance.
        Assert.Equal(1, Tutorial.inst.progress);
    }

    [Fact]
    public void J16_TheCountShowsLoadingInTheTutorialAndTheBurgersLeftInPlay()
    {
        Play("click", "wait 1");
        Assert.Equal("<size=30>Loading...</size>", UI.ui.burgerCountText.text);
        Play("aim SkipButton", "click", "wait 0.1");
        // After a skip the count reads 4, while the full tutorial run ends showing 2.
        Assert.Equal("BURGERS\nUNTIL LAUNCH\n<size=60><b>4</b></size>", UI.ui.burgerCountText.text);
    }
}
