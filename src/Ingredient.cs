/*
 * Declares the ingredient and sauce kinds used when building burgers.
 */
using UnityEngine;

//Enum for ingredient types
public enum IngredientType
{
    Lettuce,
    Onion,
    Bun,
    TopBun,
    Patty,
    Tomato,
    Cheese,
    Pickle
}

public enum SauceType
{
    Ketchup,
    Sludge,
    Magic
}
