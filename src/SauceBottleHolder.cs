using UnityEngine;

// Contains the mono behaviour for all SauceBottleHolders in the game.
public class SauceBottleHolder : MonoBehaviour
{
    public bool containsSauceBottle;
    public GameObject bottlePos;
}
