/*
 * Drives the game with Play commands such as click and wait, then checks Printed log lines and the
 * state of scene objects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class StartTests : Game
{
    [Fact]
    public void J1_MenuShowsThenTheFirstPullStartsTheTutorial()
    {
        Assert.True(Printed("screen shows: VR BURGERS"));
        Play("wait 0.1");
        Assert.True(AudioManager.inst.backgroundMusicAudioSource.isPlaying);
        Assert.All(new[] { "LeftEyeAnchor", "RightEyeAnchor", "CenterEyeAnchor" },
            eye => Assert.True(GameObject.Find(eye).GetComponent<PostProcessingBehaviour>().enabled));
        // With no aim given, the click starts from the menu; the twelve-second wait leaves time
        // for the first two tutorial lines and their recordings.
        Play("click", "wait 12");
        Assert.False(UI.ui.menu.activeInHierarchy);
        Assert.True(GameManager.inst.gameRunning && GameManager.inst.doingTutorial);
        Assert.True(Printed("text TutorialText: Hello and welcome") && Printed("sound 'recording 0'"));
        Assert.True(Printed("text TutorialText: We can’t make burgers") && Printed("sound 'recording 1'"));
    }

    [Fact]
    public void J1_WithoutTheTutorialThePullShowsTheOrders()
    {
        // Cleared before the click so the start goes straight to the orders screen.
        GameManager.inst.runTutorialAtStart = false;
        Play("click");
        Assert.False(UI.ui.tutorialScreen.activeInHierarchy);
        Assert.True(UI.ui.ordersScreen.activeInHierarchy);
        Assert.False(GameManager.inst.doingTutorial);
    }

    [Fact]
    public void J20_ANameIsAFirstPartAndASecondPart()
    {
        var name = Names.GetRandomName();
        // Single fails unless exactly one entry of Names.first starts the name; the remainder must
        // then be an entry of Names.second.
        var first = Names.first.Single(f => name.StartsWith(f));
        Assert.Contains(name.Substring(first.Length), Names.second);
    }
}
