/*
 * Spawns ingredients at random x offsets along spawnPos while the game runs and spawnIngredients
 * is set, choosing each one by a weighted random draw. Start builds one IngredientSpawnObject per
 * entry of IngredientManager.inst.allIngredients with weight 2, and leaves out any whose name
 * contains Sauce. Every 3.5 seconds Update raises by one the weights of ingredients that current
 * customers want, up to 12, and SetSpawnChance lets other code overwrite a weight directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class IngredientTube : MonoBehaviour
{
    private List<IngredientSpawnObject> ingredients = new List<IngredientSpawnObject>();
    public GameObject spawnPos;
    public ParticleSystem particle;
    public float minX;
    public float maxX;
    public float spawnRate;

    private float timer;

    public bool spawnIngredients;

    private float overtimeIncreaseTimer;

    public static IngredientTube tube;

    public List<Ingredient> prevIngredients = new List<Ingredient>();

	// Use this for initialization
	void Start ()
    {
        tube = this;
        for (int i = 0; i < IngredientManager.inst.allIngredients.Count; i++)
        {
            ingredients.Add(new IngredientSpawnObject());
            // Stores the index into allIngredients; since both lists are filled in the same order,
            // GetIngredientToSpawn can use it to index back into ingredients.
            ingredients[i].ingredient = i;
            ingredients[i].obj = IngredientManager.inst.allIngredients[i];
            ingredients[i].spawnChance = 2;
            if(IngredientManager.inst.allIngredients[i].name.Contains("Sauce"))
            {
                ingredients[i].canSpawn = false;
            }
        }
	}
	
	void Update ()
    {
        if (GameManager.inst.gameRunning == true)
        {
            if (spawnIngredients == true)
            {
                timer += Time.deltaTime;
                // The timer is zeroed rather than reduced by spawnRate, so overshoot past
                // spawnRate is dropped each cycle.
                if (timer >= spawnRate)
                {
                    timer = 0;
                    SpawnIngredient(GetIngredientToSpawn());
                }
                // The particle effect follows spawnIngredients, playing only while spawning is
                // switched on.
                if (particle.isPlaying == false)
                {
                    particle.Play();
                }
            }
            else
            {
                if (particle.isPlaying == true)
                {
                    particle.Stop();
                }
            }

            // overtimeIncreaseTimer starts at 0, so the first raise comes once Time.time passes
            // 3.5.
            if (Time.time - overtimeIncreaseTimer > 3.5f)
            {
                OvertimeIncrease();
                overtimeIncreaseTimer = Time.time;
            }
        }
    }

    //Every 3.5 seconds most in demand ingredients increase spawn chance
    void OvertimeIncrease()
    {
        List<Ingredient> inDemandIngredients = new List<Ingredient>();

        // Wanted ingredients are deduplicated, so one that several customers want still gains only
        // 1 per tick.
        foreach (Customer customer in GameManager.inst.currentCustomers)
        {
            if (customer.desiredBurger.Count > 0)
            {
                for (int i = 0; i < customer.desiredBurger.Count; i++)
                {
                    if (!inDemandIngredients.Contains(customer.desiredBurger[i]))
                    {
                        inDemandIngredients.Add(customer.desiredBurger[i]);
                    }
                }
            }
        }

        for (int i = 0; i < inDemandIngredients.Count; i++)
        {
            IngredientSpawnObject ingredient = ingredients.Find(e => e.obj == inDemandIngredients[i]);
            // A weight of 11 becomes 12; one already at 12 stays there.
            if (ingredient.spawnChance < 12)
            {
                ingredient.spawnChance += 1;
            }
        }
    }

    void SpawnIngredient(Ingredient ingredient)
    {
        GameObject ingredientClone = Instantiate(ingredient.gameObject);
        ingredientClone.transform.position = new Vector3(spawnPos.transform.position.x + Random.Range(minX, maxX), spawnPos.transform.position.y, spawnPos.transform.position.z);
    }

    Ingredient GetIngredientToSpawn()
    {
        // Each spawnable entry appears in the pool once per point of weight. With weights 2 and 4
        // the pool has 6 slots, giving chances of 2/6 and 4/6; the integer Random.Range excludes
        // its upper bound, so every slot can be picked.
        List<int> spawnChanceList = new List<int>();
        for (int i = 0; i < ingredients.Count; i++)
        {
            for (int j = 0; j < ingredients[i].spawnChance; j++)
            {
                if (ingredients[i].canSpawn == true)
                {
                    spawnChanceList.Add(ingredients[i].ingredient);
                }
            }
        }

        int randomIndex = Random.Range(0, spawnChanceList.Count);
        return ingredients[spawnChanceList[randomIndex]].obj;
    }

    public void SetSpawnChance(Ingredient ingredient, int chance)
    {
        IngredientSpawnObject spawnObj = ingredients.Find(x => x.obj == ingredient);
        spawnObj.spawnChance = chance;
    }
}

/// <summary>
/// One weighted spawn entry; while canSpawn is false it never enters the draw, however high
/// spawnChance rises.
/// </summary>
[System.Serializable]
public class IngredientSpawnObject
{
    public int ingredient;
    public Ingredient obj;
    public int spawnChance;
    public bool canSpawn = true;
}
