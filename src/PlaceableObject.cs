using UnityEngine;

// A placeable object which can be moved around. SauceBottle derives from this.
public class PlaceableObject : MonoBehaviour
{
    public bool moving;
}
