/*
 * Calls public members of the game's services directly instead of through play. It checks the
 * wheel's motion amount under held arrow keys, AudioManager's choice of sound source, particle
 * spawning and order icons. It also checks GameManager.BurgerComplete, MaterialFactory's cache of
 * one material per shader, and adding a dropped ingredient to a burger. Results are read from
 * printed sound lines and object state.
 */
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class PublicCallTests : Game
{
    /// <summary>
    /// Reads the _MotionAmount float from the Wheel's material.
    /// </summary>
    static float Motion() => GameObject.Find("Wheel").GetComponent<Renderer>().material.GetFloat("_MotionAmount");

    [Fact]
    public void J17_TheWheelSpinsBothWaysAndItsMotionIsClamped()
    {
        // 0.1 after half a second of up; two more seconds end at 0.25 and six seconds of down at
        // −0.25, the clamp bounds.
        Play("hold up 0.5");
        Assert.Equal(0.1f, Motion(), 3);
        Play("hold up 2");
        Assert.Equal(0.25f, Motion());
        Play("hold down 6");
        Assert.Equal(-0.25f, Motion());
    }

    [Fact]
    public void J18_SoundsPlayOnTheFirstIdleSourceOrTheFirstWhenAllAreBusy()
    {
        Play("wait 0.1");
        var audio = AudioManager.inst;
        // The first two sounds go to the first idle sources, SFX1 then SFX2.
        audio.PlaySound(SFX.SFXType.Squirt);
        audio.PlaySound("pop1");
        Assert.True(Printed("sound 'squirt' on SFX1") && Printed("sound 'pop1' on SFX2"));
        audio.PlaySound(SFX.SFXType.PickupIngredient);
        // The fourth sound lands on SFX1, the case where every source is busy.
        audio.PlaySound(SFX.SFXType.BurgerComplete);
        Assert.True(Printed("sound 'burger complete' on SFX1"));
        // An unknown name must return without throwing.
        audio.PlaySound("no such sound");
        audio.PlaySound("pop2", audio.backgroundMusicAudioSource);
        Assert.True(Printed("sound 'pop2' on Music"));
        // The voice number in the line comes from the first argument.
        audio.PlayCustomerSound(1, audio.SFXAudioSources[2], "angry");
        Assert.True(Printed("sound 'voice1 angry' on SFX3"));
        audio.playRecording(4, audio.backgroundMusicAudioSource);
        Assert.True(Printed("sound 'recording 4' on Music"));
        // Music that was played as a single sound stops within 3.1 seconds.
        Play("wait 3.1");
        Assert.False(audio.backgroundMusicAudioSource.isPlaying);
    }

    [Fact]
    public void J19_ParticlesSpawnAboveTheLocationOrThrowForATypeWithNone()
    {
        Skip();
        WaitFor(() => Waiting() != null);
        var alien = Waiting().transform.Find("Alien Model/Alien Placeholder").gameObject;
        ParticleEffectManager.inst.SpawnParticles(alien, ParticleEffectWrapper.ParticleEffectType.Stone);
        var stone = GameObject.Find("StoneParticle(Clone)");
        // Particles appear above the object by its renderer's height and without a parent; passing
        // true parents them to the object.
        Assert.Equal(alien.transform.position + new Vector3(0, alien.GetComponent<Renderer>().bounds.size.y, 0), stone.transform.position);
        Assert.Null(stone.transform.parent);
        ParticleEffectManager.inst.SpawnParticles(alien, ParticleEffectWrapper.ParticleEffectType.Fire, true);
        Assert.Equal(alien.transform, GameObject.Find("FireParticle(Clone)").transform.parent);
        // Happy has no particle, so asking for it throws ArgumentOutOfRangeException.
        Assert.Throws<ArgumentOutOfRangeException>(() => ParticleEffectManager.inst.SpawnParticles(alien, ParticleEffectWrapper.ParticleEffectType.Happy));
    }

    [Fact]
    public void J21_IconsForListedTypesAndNullForTheRest()
    {
        // Icons are named "icon " plus the type; DigitalCheese has none, so GetIcon returns null.
        Assert.Equal("icon BurningPotato", OrderScreenIcons.ui.GetIcon(IngredientType.BurningPotato).name);
        Assert.Equal("icon TomatoSauce", OrderScreenIcons.ui.GetIcon(IngredientType.TomatoSauce).name);
        Assert.Null(OrderScreenIcons.ui.GetIcon(IngredientType.DigitalCheese));
    }

    [Fact]
    public void J22_ABurgerIsCompleteWhenACustomerWantsItsIngredientsInOrder()
    {
        Skip();
        WaitFor(() => Waiting() != null);
        var wants = Waiting().desiredBurger;
        var burger = FreeBurger();
        Assert.False(GameManager.inst.BurgerComplete(burger));
        // The burger gets each wanted ingredient but the last, then a copy of the first, and
        // BurgerComplete must be true for it.
        foreach (var want in wants.Take(wants.Count - 1)) burger.AddIngredient(UnityEngine.Object.Instantiate(want));
        burger.AddIngredient(UnityEngine.Object.Instantiate(wants[0]));
        Assert.True(GameManager.inst.BurgerComplete(burger));
        var other = FreeBurger();
        foreach (var want in wants.AsEnumerable().Reverse()) other.AddIngredient(UnityEngine.Object.Instantiate(want));
        // Reversed, the burger counts only if the order reads the same from both ends at the first
        // two places; A,B,A passes and A,B,C fails.
        Assert.Equal(wants[0] == wants[^1] && wants[1] == wants[^2], GameManager.inst.BurgerComplete(other));
    }

    [Fact]
    public void J23_MaterialsAreMadeOncePerShaderAndDisposed()
    {
        // The shader is made first so Get can find it by name; a name with no shader throws
        // ArgumentException.
        new Shader("Hidden/Post FX/Bloom");
        var factory = new MaterialFactory();
        var bloom = factory.Get("Hidden/Post FX/Bloom");
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Equal(HideFlags.DontSave, bloom.hideFlags);
        // A second Get for the same shader returns the same material.
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Missing"));
        // Dispose destroys the cached material, and the next Get builds a new one.
        factory.Dispose();
        Assert.True(bloom == null);
        Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
    }

    [Fact]
    public void J24_ADroppedIngredientThatTouchesABurgerIsAdded()
    {
        Skip();
        var burger = FreeBurger();
        // Placing a piece on the burger does not add it by itself.
        var piece = UnityEngine.Object.Instantiate(IngredientManager.inst.allIngredients[0], burger.transform.position, Quaternion.identity);
        Play("wait 0.1");
        Assert.Empty(burger.ingredients);
        // After OnItemDropped and one short step the piece is on the burger and its dropped flag
        // is cleared.
        piece.OnItemDropped();
        Play("wait 0.02");
        Assert.Equal(new[] { piece }, burger.ingredients);
        Assert.False(piece.dropped);
    }
}
