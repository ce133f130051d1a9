// The player's side of the example: turns typed command lines into the gun's aim, the trigger,
// the arrow keys and the passing of time, and prints what `look` sees.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public static class Player
{
    /// <summary>Starts the game afresh: builds the kitchen as level 0 and shows its screens.</summary>
    public static void Start(int seed)
    {
        Engine.Reset(seed);
        Engine.RegisterLevel(0, () => { Kitchen.Build(); Engine.Print("screen shows: " + Shown()); });
        Engine.LoadLevel(0);
    }

    static string Shown() => string.Join(" | ", Engine.SceneObjects().Where(g => g.activeInHierarchy)
        .Select(g => g.GetComponent<Text>()).Where(t => t != null && t.text != "").Select(t => t.text.Replace("\n", "\\n")));

    /// <summary>Runs one command line; false for one it does not know.</summary>
    public static bool Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "aim" when words.Length >= 2:
                Aim(words[1], words.Length > 2 ? (int)Number(2) : 1);
                return true;
            case "click":
                Input.Click();
                Engine.Step();
                return true;
            case "hold" when words.Length == 3 && (words[1] == "up" || words[1] == "down"):
                var key = words[1] == "up" ? KeyCode.UpArrow : KeyCode.DownArrow;
                Input.Hold(key, true);
                Engine.Run(Number(2));
                Input.Hold(key, false);
                return true;
            case "wait" when words.Length == 2:
                Engine.Run(Number(1));
                return true;
            case "look":
                var found = Named(words.Length > 1 ? words[1] : "");
                foreach (var g in found.Where(g => !Ancestors(g).Any(found.Contains))) Look(g, "");
                return true;
        }
        Engine.Print("unknown command: " + line);
        return false;
    }

    public static void Run(params string[] lines) { foreach (var l in lines) Run(l); }

    static IEnumerable<GameObject> Ancestors(GameObject g)
    {
        for (var t = g.transform.parent; t != null; t = t.parent) yield return t.gameObject;
    }

    static List<GameObject> Named(string prefix) =>
        Engine.SceneObjects().Where(g => g.activeInHierarchy && g.name.StartsWith(prefix)).ToList();

    /// <summary>The gun that aims: the right hand's, or the other where that one is off.</summary>
    public static IngredientGrabber Gun => Engine.SceneObjects().Where(g => g.activeInHierarchy)
        .Select(g => g.GetComponent<IngredientGrabber>()).Where(g => g != null).OrderByDescending(g => g.name == "RightHandAnchor").FirstOrDefault();

    static void Aim(string prefix, int n)
    {
        var target = Named(prefix).Skip(n - 1).FirstOrDefault();
        if (target == null) { Engine.Print($"nothing to aim at: {prefix} {n}"); return; }
        var box = target.GetComponent<Collider>();
        var point = box != null && box.enabled ? box.transform.TransformPoint(box.center) : target.transform.position;
        Gun.transform.rotation = Quaternion.LookRotation(point - Gun.transform.position);
        Engine.Print($"aiming at {target.name} {point}");
    }

    static void Look(GameObject g, string indent)
    {
        if (!g.activeInHierarchy) return;
        var parts = new List<string> { $"{indent}{g.name} [{g.tag}] at {g.transform.position}" };
        if (g.GetComponent<Text>() is Text t) parts.Add($"text \"{t.text.Replace("\n", "\\n")}\"");
        if (g.GetComponent<Image>() is Image i) parts.Add($"image {(i.sprite != null ? i.sprite.name : "none")} {i.color}{(i.enabled ? "" : " hidden")}");
        if (g.GetComponent<Renderer>() is Renderer r) parts.Add($"material {r.material}");
        if (g.GetComponent<Outline>() is Outline o && o.enabled) parts.Add($"outline {o.OutlineColor} width {o.OutlineWidth}");
        if (g.GetComponent<AudioSource>() is AudioSource a && a.isPlaying) parts.Add("sound playing");
        if (g.GetComponent<ParticleSystem>() is ParticleSystem p && p.isPlaying) parts.Add("particle playing");
        if (g.GetComponent<Light>() is Light l) parts.Add($"light {l.intensity:0.##}");
        if (g.GetComponent<Animation>() is Animation an && an.playing != null) parts.Add($"animation {an.playing}");
        if (g.GetComponent<PostProcessingBehaviour>() is PostProcessingBehaviour pp) parts.Add($"post-processing {(pp.enabled ? "on" : "off")}");
        if (g.GetComponent<Burger>() is Burger b) parts.Add($"burger [{string.Join(", ", b.ingredientTypes)}]{(b.burgerFinished ? " finished" : "")}");
        if (g.GetComponent<Customer>() is Customer c) parts.Add($"customer {c.displayName} wants [{string.Join(", ", c.desiredBurger.Select(d => d.ingredientName))}]");
        Engine.Output?.Invoke(string.Join(", ", parts));
        for (int n = 0; n < g.transform.childCount; n++) Look(g.transform.GetChild(n).gameObject, indent + "  ");
    }
}
