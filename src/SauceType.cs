/*
 * Declares the sauce kinds used when building burgers; the ingredient kinds are in Enums.cs.
 */
using UnityEngine;

public enum SauceType
{
    Ketchup,
    Sludge,
    Magic
}
