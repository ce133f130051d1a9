/*
 * Maps each IngredientType to a sprite assigned in the Inspector, and exposes this through the
 * static ui reference that Awake sets.
 */
using UnityEngine;

// The class which contains all the icons of an ingredient.
public class OrderScreenIcons : MonoBehaviour
{
    /// <summary>
    /// Refers to whichever instance ran Awake most recently, and is null until one has.
    /// </summary>
    public static OrderScreenIcons ui;
    public Sprite azureTomato;
    public Sprite bombAsTurtleShell;
    public Sprite burningCheese;
    public Sprite lettuce;
    public Sprite magicSauce;
    public Sprite patty;
    public Sprite phaseWatermelon;
    public Sprite pickle;
    public Sprite sludgeSauce;
    public Sprite steak;
    public Sprite stoneBackLizard;
    public Sprite tomato;
    public Sprite tomatoSauce;

    private void Awake()
    {
        ui = this;
    }

    // Gets the icon from the corresponding IngredientType.
    public Sprite GetIcon(IngredientType type)
    {
        // Thirteen ingredient types have a case here. BurningPotato returns the burningCheese
        // sprite. Cheese, GreenSeaSlug, DigitalCheese, CircuitLime and TrailSnailTail fall through
        // to default, so callers must cope with a null sprite for them.
        switch (type)
        {
            case IngredientType.AzureTomato:
                return azureTomato;
            case IngredientType.BombAsTurtleShell:
                return bombAsTurtleShell;
            case IngredientType.BurningPotato:
                return burningCheese;
            case IngredientType.Lettuce:
                return lettuce;
            case IngredientType.MagicSauce:
                return magicSauce;
            case IngredientType.MeatPatty:
                return patty;
            case IngredientType.PhaseWatermelon:
                return phaseWatermelon;
            case IngredientType.Pickle:
                return pickle;
            case IngredientType.PurpleSludgeSauce:
                return sludgeSauce;
            case IngredientType.Steak:
                return steak;
            case IngredientType.StoneBackLizard:
                return stoneBackLizard;
            case IngredientType.Tomato:
                return tomato;
            case IngredientType.TomatoSauce:
                return tomatoSauce;
            default:
                return null;
        }
    }
}
