/*
 * Component that only holds a reference to one burger.
 */
using UnityEngine;

public class BurgerHolder : MonoBehaviour
{
    //Initial burger to use in initial burger spawn
    public Burger linkedBurger;
}
