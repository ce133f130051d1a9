using UnityEngine;

// Contains the mono behaviour for the TopBun.
public class TopBun : MonoBehaviour
{
    public bool onBurger;
    public bool moving;
}
