/*
 * Shares the ingredient prefab list and tuning values through the static inst, set in Awake so
 * that other scripts can read it from their Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class IngredientManager : MonoBehaviour
{
    public static IngredientManager inst;

    public float fallSpeed;
    public float timeToPickup;
    public List<Ingredient> allIngredients;
    public List<GameObject> curIngredients = new List<GameObject>();

    public GameObject topBun;

    void Awake()
    {
        inst = this;
    }
    void Start()
    {
        foreach(Ingredient ingredient in allIngredients)
        {
            // One inactive copy of each prefab is created at (-100, -100, -100) and not kept in
            // any list.
            GameObject newIngredient = Instantiate(ingredient.gameObject, new Vector3(-100, -100, -100), Quaternion.identity);
            newIngredient.SetActive(false);
        }
    }
}
