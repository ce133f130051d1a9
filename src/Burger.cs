/*
 * Builds a burger by parenting grabbed ingredients onto it in a vertical stack. Each piece's
 * height raises a running top height, and the top bun ends the build. AddSauce spawns a sauce
 * prefab taken from GameManager and feeds it through the same AddIngredient path. Both methods do
 * nothing once burgerFinished is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class Burger : PlaceableObject
{
    public List<Ingredient> ingredients = new List<Ingredient>();
    public Customer giveTo;

    public float burgerHeightOffset;

    public bool burgerFinished;

    /// <summary>
    /// Running height of the stack's top in local space, starting above the base; each new
    /// ingredient is centred half its height above it.
    /// </summary>
    private float topOfBurgerHeight = 0.039f;

    //List of the ingredient types that have been added to the burger
    public List<IngredientType> ingredientTypes = new List<IngredientType>();

    public static Burger NULL = new Burger();

    public bool canAddIngredients = true;

    // Start is called before the first frame update
    void Start()
    {
        // Half of the burger's world-space render height, taken once at start.
        burgerHeightOffset = gameObject.GetComponent<Renderer>().bounds.size.y / 2f;

        canAddIngredients = true;
    }

    public void AddSauce(SauceType type)
    {
        if (burgerFinished)
            return;
        //instantiate the sauce object
        GameObject sauceObj = null;
        if (type == SauceType.Ketchup)
        {
            sauceObj = GameManager.inst.tomatoSauceObj;
        }
        else if (type == SauceType.Sludge)
        {
            sauceObj = GameManager.inst.sludgeSauceObj;
        }
        else if (type == SauceType.Magic)
        {
            sauceObj = GameManager.inst.magicSauceObj;
        }
        //add that ingredient to burger
        Ingredient ingredient = Instantiate(sauceObj, transform.position, Quaternion.identity).GetComponent<Ingredient>();
        AddIngredient(ingredient);
    }

    public void AddIngredient(Ingredient ingredient)
    {
        if (burgerFinished)
            return;
        //make ingredient not grabbable and disable gravity + physics, and make it stack correctly on the burger
        ingredient.GetComponent<OVRGrabbable>().enabled = false;
        ingredient.GetComponent<Rigidbody>().isKinematic = true;
        ingredient.GetComponent<Rigidbody>().useGravity = false;
        ingredient.GetComponent<Collider>().enabled = false;
        ingredient.transform.parent = transform;
        // Example: with the top at 0.039 and a piece 0.02 high, its centre goes to 0.049 and the
        // top then becomes 0.059.
        ingredient.transform.localPosition = new Vector3(0f, topOfBurgerHeight + (ingredient.height / 2f), 0f);
        ingredient.transform.eulerAngles = new Vector3(0f, Random.Range(0, 360), 0f);
        topOfBurgerHeight += ingredient.height;
        ingredients.Add(ingredient);

        //Play ingredient sound
        AudioManager.inst.PlaySound("pop2", AudioManager.inst.SFXAudioSources[0]);
        //If this is the top bun, burger is finished
        if (ingredient.id == 999)
        {
            // This replaces the random yaw with a 180-degree flip about X.
            ingredient.transform.eulerAngles = new Vector3(180, 0, 0);
            BurgerComplete();
            // Finishing a burger advances the tutorial only when the tutorial is at step 12.
            if(GameManager.inst.doingTutorial && Tutorial.inst.progress == 12)
            {
                Tutorial.inst.OnDoSomething();
            }
        }
        else
        {
            // The top bun is left out, so ingredientTypes lists only the fillings and the lower
            // parts.
            ingredientTypes.Add(ingredient.ingredientName);
        }
        // Disables the Ingredient component's own per-frame callbacks now that the burger owns the
        // piece.
        ingredient.enabled = false;
    }

    private void BurgerComplete()
    {
        burgerFinished = true;
        canAddIngredients = false;
        AudioManager.inst.PlaySound(SFX.SFXType.BurgerComplete, AudioManager.inst.SFXAudioSources[0]);
    }

    void Update()
    {
        if(moving)
        {
            foreach(Ingredient ingredient in ingredients)
            {
            }
        }
    }
}
