// Separate file is for containing all enum scripts in the game.
public enum IngredientType
{
    MeatPatty,
    Cheese,
    TomatoSauce,
    Lettuce,
    Steak,
    Pickle,
    Tomato,
    AzureTomato,
    StoneBackLizard,
    PurpleSludgeSauce,
    GreenSeaSlug,
    BurningPotato,
    PhaseWatermelon,
    DigitalCheese,
    CircuitLime,
    TrailSnailTail,
    MagicSauce,
    BombAsTurtleShell
}

public enum ObjectType
{
    Ingredient,
    Burger,
    TopBun,
    SauceBottle
}
