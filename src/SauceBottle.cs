using UnityEngine;

// Contains the mono behaviour for all sauce bottles in the game.
public class SauceBottle : PlaceableObject
{
    public SauceType type;
    public SauceBottleHolder curHolder;
    public bool held;
    public GameObject particleParent;
    public ParticleSystem particle;

    private void Start()
    {
        particleParent.transform.parent = null;
    }

    private void Update()
    {
        // Updates the particle position and rotation when it is being held.
        if (held)
        {
            particleParent.transform.position = transform.position + transform.up / 3;
            particleParent.transform.rotation = transform.rotation;
        }
    }
}
