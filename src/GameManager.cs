/*
 * Central singleton, reached through inst, that runs the round. While gameRunning is true, Update
 * restocks empty burger holders and, outside the tutorial, removes destroyed customers, spawns new
 * ones up to maxCustomersAtATime with a minimum gap, and checks burgersMade against the stage
 * thresholds. burgersMade is raised by Customer.GiveBurger. Stages two and three add customers and
 * speed up ingredients. At burgersToEnd every remaining customer is dismissed with Burger.NULL and
 * End.inst.Begin runs, which clears gameRunning. It also offers helpers: timed object moves,
 * matching a burger against orders, reaction particles and picking a free standing spot.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameManager : MonoBehaviour
{

    public static GameManager inst;

    public bool gameRunning;
    public bool doingTutorial;
    public bool runTutorialAtStart;


    public GameObject player;

    /// <summary>
    /// Start point for the pieces Customer.ThrowBurger throws.
    /// </summary>
    public GameObject throwBurgerLocation;


    #region Burger Variables

    [Space]
    [Header("Burger Variables")]
    [SerializeField]
    Burger burgerPrefab;

    /// <summary>
    /// Raised by Customer.GiveBurger for each real burger served, whatever the reaction; drives the
    /// stage checks in Update.
    /// </summary>
    public int burgersMade;

    public int goodBurgersMade;
    public int okayBurgersMade;
    public int badBurgersMade;

    #endregion


    #region Customer Variables

    [Space]
    [Header("Customer Variables")]
    [SerializeField]
    public List<Customer> customerPrefabs = new List<Customer>();

    [SerializeField]
    public GameObject customerSpawnLocation;
    [SerializeField]
    public GameObject customerDespawnLocation;
    public GameObject[] customerStandingLocation;

    /// <summary>
    /// Destroyed customers compare equal to null and are removed in Update.
    /// </summary>
    public List<Customer> currentCustomers = new List<Customer>();

    [SerializeField]
    int customersToSpawn;

    [SerializeField]
    int maxCustomersAtATime;

    [SerializeField]
    float minTimeBetweenCustomerSpawns;
    /// <summary>
    /// Counts down only while below the customer cap; spawning happens when it reaches zero.
    /// </summary>
    float customerSpawnTimer;


    #endregion


    #region Progression

    [Header("Progression")]
    public int burgersToSecondStage;
    /// <summary>
    /// Keeps the stage-two changes from being applied again while burgersMade stays at the
    /// threshold.
    /// </summary>
    bool secondStageActive;

    public int burgersToThirdStage;
    bool thirdStageActive;

    public int burgersToEnd;


    #endregion


    #region Customer Reactions

    [Header("Customer Particles")]
    public GameObject goodParticle;
    public GameObject okayParticle;
    public GameObject badParticle;

    #endregion

    #region Sauces

    [Header("Sauces")]
    public GameObject tomatoSauceObj;
    public GameObject sludgeSauceObj;
    public GameObject magicSauceObj;

    #endregion

    #region Alien Colours

    [Header("Alien Colours")]
    public Color[] alienColours;
    /// <summary>
    /// Colours taken by current customers, shared with Customer so no two of them get the same skin
    /// colour.
    /// </summary>
    public List<Color> curAlienColours = new List<Color>();

    #endregion

    #region OptionalDudes


    public GameObject customerRunning1;
    public GameObject customerRunning2;

    #endregion

    public List<Burger> currentBurgers = new List<Burger>();
    List<BurgerHolder> burgerHolders = new List<BurgerHolder>();



    void Awake()
    {
        inst = this;
    }

    void Start()
    {
        burgerHolders.AddRange(FindObjectsOfType<BurgerHolder>());

        // Customers already placed in the scene count against the spawn total.
        customersToSpawn -= currentCustomers.Count;

        currentBurgers.AddRange(FindObjectsOfType<Burger>());

        if(Application.platform != RuntimePlatform.Android)
        {
            // Post-processing is enabled on the three eye anchors on every platform except
            // Android, so those named objects must exist.
            GameObject.Find("LeftEyeAnchor").GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().enabled = true;
            GameObject.Find("RightEyeAnchor").GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().enabled = true;
            GameObject.Find("CenterEyeAnchor").GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().enabled = true;
        }


    }
    /// <summary>
    /// Gives each pre-placed customer the standing location at its own index in currentCustomers.
    /// </summary>
    void CustomerPreSetup()
    {
        foreach (Customer customer in currentCustomers)
        {
            customer.Setup(customerStandingLocation[currentCustomers.FindIndex(x => x == customer)],customerDespawnLocation);
        }
    }

    void Update()
    {
        if (!gameRunning) return;

        // Walks backward so RemoveAt does not skip the next entry.
        for (int i = currentBurgers.Count - 1; i >= 0; i--)
        {
            if (currentBurgers[i] == null)
            {
                currentBurgers.RemoveAt(i);
            }
        }

        if(currentBurgers.Count < burgerHolders.Count)
        {
            foreach (var holder in burgerHolders)
            {
                if(holder.linkedBurger == null)
                {
                    holder.linkedBurger = Instantiate(burgerPrefab, holder.transform);
                    // Inverse scale cancels the holder's scale. Example: a holder scaled 2 gives
                    // the burger 0.5, keeping it at its own size.
                    holder.linkedBurger.transform.localScale = new Vector3(1 / holder.transform.localScale.x, 1 / holder.transform.localScale.y, 1 / holder.transform.localScale.z);
                    currentBurgers.Add(holder.linkedBurger);
                }
            }
        }

        // During the tutorial only burgers are restocked; no customers spawn and no stages
        // advance.
        if (doingTutorial)
            return;

        for (int i = currentCustomers.Count - 1; i >= 0; i--)
        {
            if (currentCustomers[i] == null)
            {
                currentCustomers.RemoveAt(i);
            }
        }

        // The timer starts at zero, so the first customer appears at once and later ones every
        // minTimeBetweenCustomerSpawns. At the cap the timer is held full, so after a spot frees
        // up the next customer still waits the whole gap.
        if (currentCustomers.Count < maxCustomersAtATime)
        {
            if (customerSpawnTimer <= 0)
            {
                currentCustomers.Add(Instantiate(customerPrefabs[Random.Range(0, customerPrefabs.Count)], customerSpawnLocation.transform.position, Quaternion.identity));
                currentCustomers[currentCustomers.Count - 1].Setup(GetStandingLocation(),customerDespawnLocation);
                customerSpawnTimer = minTimeBetweenCustomerSpawns;
            }
            else
            {
                customerSpawnTimer -= Time.deltaTime;
            }
        }
        else
        {
            customerSpawnTimer = minTimeBetweenCustomerSpawns;
        }

        // Equality checks in an else-if chain, so each stage fires only while burgersMade equals
        // its threshold. The ending branch runs once, because End.Begin clears gameRunning and the
        // next Update returns early.
        if (burgersMade == burgersToSecondStage)
        {

            if (!secondStageActive)
            {
                secondStageActive = true;
                maxCustomersAtATime = 2;
                // Each stage multiplies spawnRate by 0.6 and doubles the fall speed, compounding
                // across stages.
                IngredientTube.tube.spawnRate *= 0.6f;
                IngredientManager.inst.fallSpeed *= 2;
                customerRunning1.SetActive(true);
            }
        }
        else if (burgersMade == burgersToThirdStage)
        {

            if (!thirdStageActive)
            {
                thirdStageActive = true;
                maxCustomersAtATime = 3;
                IngredientTube.tube.spawnRate *= 0.6f;
                IngredientManager.inst.fallSpeed *= 2;
                TopBunDispenser.inst.overflow = true;
                TopBunDispenser.inst.transform.GetComponent<MeshCollider>().enabled = false;
                customerRunning2.SetActive(true);
            }
        }
        else if (burgersMade == burgersToEnd)
        {
            foreach (Customer customer in currentCustomers)
            {
                customer.GiveBurger(Burger.NULL);
            }
            End.inst.Begin();
        }
    }

    public void ObjectMoveTo(GameObject obj, GameObject moveTo, GameObject parent, ObjectType type)
    {
        StartCoroutine(MoveToSmooth(obj, moveTo, parent, type));
    }

    /// <summary>
    /// Speed is distance / timeToPickup, so every move takes about timeToPickup seconds whatever
    /// the distance. Example: 1.5 units in 0.5 s gives 3 units per second. The collider is off and
    /// moving is true during the trip. The object then snaps to the exact position and rotation and
    /// is reparented. A sauce bottle going to a hand gets a fixed local pose.
    /// </summary>
    IEnumerator MoveToSmooth(GameObject obj, GameObject moveTo, GameObject parent, ObjectType type)
    {
        obj.transform.parent = null;

        float speed = Vector3.Distance(obj.transform.position, moveTo.transform.position) / IngredientManager.inst.timeToPickup;

        obj.GetComponent<PlaceableObject>().moving = true;

        obj.GetComponent<Collider>().enabled = false;

        while (Vector3.Distance(obj.transform.position, moveTo.transform.position) > 0.05f)
        {
            obj.transform.position = Vector3.MoveTowards(obj.transform.position, moveTo.transform.position, speed * Time.deltaTime);
            yield return null;
        }

        obj.GetComponent<Collider>().enabled = true;

        obj.transform.position = moveTo.transform.position;
        obj.transform.eulerAngles = moveTo.transform.eulerAngles;

        if (parent != null)
        {
            obj.transform.parent = parent.transform;

            if (obj.name.Contains("SauceBottle") && moveTo.name.Contains("Hand"))
            {
                obj.transform.localEulerAngles = new Vector3(90, 0, 0);
                obj.transform.localPosition = new Vector3(0, 0.1f, 0);
            }

        }

        obj.GetComponent<PlaceableObject>().moving = false;
    }

    /// <summary>
    /// True if some current customer ordered as many ingredients as the burger has and matches it
    /// name by name at each position except the burger's last. Non-matching customers are dropped
    /// as each position is checked, with the index stepped back after each removal. Example: [A, B,
    /// C, D] matches an order [A, B, C, X].
    /// </summary>
    public bool BurgerComplete(Burger burger)
    {
        bool validCustomer = false;
        List<Customer> potentialCustomers = new List<Customer>();
        foreach (Customer customer in currentCustomers)
        {
            if (customer.desiredBurger.Count == burger.ingredients.Count)
            {
                validCustomer = true;
                potentialCustomers.Add(customer);
            }
        }

        if (!validCustomer) return false;

        for (int ingredientIndex = 0; ingredientIndex < burger.ingredients.Count - 1; ingredientIndex++)
        {
            for (int customerIndex = 0; customerIndex < potentialCustomers.Count; customerIndex++)
            {
                if (potentialCustomers[customerIndex].desiredBurger[ingredientIndex].ingredientName != burger.ingredients[ingredientIndex].ingredientName)
                {
                    potentialCustomers.RemoveAt(customerIndex);
                    customerIndex--;
                }
            }
            if (potentialCustomers.Count == 0) return false;
        }

        return true;
    }

    /// <summary>
    /// Spawns the matching particle for 3 s; Angry has no particle.
    /// </summary>
    public void CreatCustomerParticle(Vector3 pos, Customer.CustomerEmotion emotion)
    {
        if (emotion == Customer.CustomerEmotion.Good)
        {
            GameObject g = Instantiate(goodParticle, pos, Quaternion.identity);
            Destroy(g, 3);
        }
        if (emotion == Customer.CustomerEmotion.Okay)
        {
            GameObject g = Instantiate(okayParticle, pos, Quaternion.identity);
            Destroy(g, 3);
        }
        if (emotion == Customer.CustomerEmotion.Bad)
        {
            GameObject g = Instantiate(badParticle, pos, Quaternion.identity);
            Destroy(g, 3);
        }
    }

    /// <summary>
    /// Starts from all standing spots, removes those held by current customers and returns a random
    /// one of the rest.
    /// </summary>
    public GameObject GetStandingLocation()
    {
        List<GameObject> locations = customerStandingLocation.ToList();

        for (int i = 0; i < currentCustomers.Count; i++)
        {
            if (locations.Contains(currentCustomers[i].standLocation))
            {
                locations.Remove(currentCustomers[i].standLocation);
            }
        }
        return locations[Random.Range(0, locations.Count)];
    }

}
