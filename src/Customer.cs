/*
 * A customer walks from where it was spawned to its assigned standing spot, orders a random
 * burger, reacts when served, then walks off and destroys itself. Setup must run right after
 * instantiation. It stores the stand and despawn points, picks the desired ingredients and raises
 * their spawn chance in IngredientTube, claims an unused skin colour from GameManager's shared
 * curAlienColours list, and posts the order to OrderScreenUI. Update moves the customer each frame
 * and, once GiveBurger has set burgerRecieved, counts down waitBeforeRunningTimer before leaving.
 * GiveBurger releases the colour, resets the spawn chances, scores the burger through
 * DetermineEmotion, updates GameManager's counters and, for a Bad result, throws the burger back
 * with ThrowBurger.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;

public class Customer : MonoBehaviour
{

    public string displayName;


    public enum CustomerEmotion
    {
        Good,
        Okay,
        Bad,
        Angry
    }
    /// <summary>
    /// Set once by GiveBurger from DetermineEmotion; picks the sound, the particle, the counter and
    /// whether the burger is thrown.
    /// </summary>
    CustomerEmotion burgerReaction;


    /// <summary>
    /// Filled by Setup. Order matters, because GameManager.BurgerComplete compares it with a burger
    /// position by position, while DetermineEmotion only checks membership.
    /// </summary>
    [SerializeField]
    public List<Ingredient> desiredBurger;

    GameObject standingPosition;
    GameObject despawnPosition;
    /// <summary>
    /// Once true, Update stops walking toward the window and starts the leaving sequence, and any
    /// further GiveBurger call returns false.
    /// </summary>
    bool burgerRecieved;
    /// <summary>
    /// Starts true so the greeting plays the first time Update reaches its else branch, and only
    /// that time.
    /// </summary>
    bool movingToWindow = true;
    /// <summary>
    /// Delay in seconds between being served and walking off. A Bad reaction adds 1 to it, and the
    /// grey-skin branch keeps counting down until it reaches -1.
    /// </summary>
    float waitBeforeRunningTimer = 0.5f;
    /// <summary>
    /// Public copy of the standing spot, read by GameManager.GetStandingLocation so two customers
    /// are not sent to the same spot.
    /// </summary>
    public GameObject standLocation;
    /// <summary>
    /// Index into AudioManager.customerSoundEffects, fixed per customer so every line it says uses
    /// the same voice.
    /// </summary>
    int voiceId;

    public AudioSource audioSource;


    [SerializeField]
    float movementSpeed;

    /// <summary>
    /// The colour this customer holds in GameManager.curAlienColours; GiveBurger removes it so a
    /// later customer can use it.
    /// </summary>
    public Color visualColour;

    public void Setup(GameObject standingLocation, GameObject despawnLocation)
    {
        standingPosition = standingLocation;
        despawnPosition = despawnLocation;

        standLocation = standingLocation;

        // Uniform scale between 0.95 and 1.05, so customers differ in size by up to 5%.
        float randomScale = Random.Range(0.95f, 1.05f);
        transform.localScale = new Vector3(randomScale, randomScale, randomScale);

        // The integer overload of Random.Range excludes its maximum, so an order has 3 or 4
        // ingredients.
        int randomBurgerSize = Random.Range(3, 5);
        List<Ingredient> burgerToDesire = new List<Ingredient>();

        // Choose which ingredients to desire
        if (!GameManager.inst.doingTutorial)
        {
            // Ingredients are drawn with replacement, so an order can repeat an ingredient.
            for (int i = 0; i < randomBurgerSize; i++)
            {
                burgerToDesire.Add(IngredientManager.inst.allIngredients[Random.Range(0, IngredientManager.inst.allIngredients.Count)]);
                // Raises the chance of each ordered ingredient to 6 so the tube supplies it more
                // often; GiveBurger sets it back to 2.
                IngredientTube.tube.SetSpawnChance(burgerToDesire[i], 6);
            }
        }
        else
        {
            // The tutorial always orders the same three ingredients in this order, at the higher
            // chance of 10.
            burgerToDesire.Add(IngredientManager.inst.allIngredients.Find(x => x.ingredientName == IngredientType.BurningPotato));
            IngredientTube.tube.SetSpawnChance(burgerToDesire[0], 10);

            burgerToDesire.Add(IngredientManager.inst.allIngredients.Find(x => x.ingredientName == IngredientType.PurpleSludgeSauce));
            IngredientTube.tube.SetSpawnChance(burgerToDesire[1], 10);

            burgerToDesire.Add(IngredientManager.inst.allIngredients.Find(x => x.ingredientName == IngredientType.Lettuce));
            IngredientTube.tube.SetSpawnChance(burgerToDesire[2], 10);
        }
        displayName = Names.GetRandomName();
        desiredBurger = burgerToDesire;

        voiceId = Random.Range(0, AudioManager.inst.customerSoundEffects.Count);

        movingToWindow = true;


        // Tints the model with a colour no other current customer is using.
        transform.Find("Alien Model/Alien Placeholder").GetComponent<SkinnedMeshRenderer>().material.color = GetAndSetRandomAlienColour();


        // Puts the order on the order screen; GiveBurger takes it off again.
        OrderScreenUI.ui.SetNewOrder(this);
    }

    /// <summary>
    /// Copies the palette, removes every colour a current customer holds, picks one of the rest at
    /// random and records it as taken. Example: with 5 palette colours and 2 in use, the choice is
    /// among the other 3.
    /// </summary>
    Color GetAndSetRandomAlienColour() // This is made to stop two customers having the same alien skin colours
    {
        List<Color> currentAlienColours = GameManager.inst.alienColours.ToList();

        for (int x = 0; x < GameManager.inst.curAlienColours.Count; x++)
        {
            currentAlienColours.Remove(GameManager.inst.curAlienColours[x]);
        }
        Color alienColour = currentAlienColours[Random.Range(0, currentAlienColours.Count)];

        visualColour = alienColour;

        GameManager.inst.curAlienColours.Add(alienColour);
        return alienColour;
    }

    /// <summary>
    /// Each frame the customer either walks to its standing spot or, once served, waits out the
    /// timer and walks to the despawn point, where it destroys itself. The 0.05 tolerance ends each
    /// walk.
    /// </summary>
    void Update()
    {
        if (Vector3.Distance(transform.position, standingPosition.transform.position) > 0.05 && !burgerRecieved)
        {
            transform.position = Vector3.MoveTowards(transform.position, standingPosition.transform.position, Time.deltaTime * movementSpeed);
        }
        else
        {
            if (burgerRecieved)
            {
                // If the skin is grey, the customer waits until the timer reaches -1 instead of 0
                // (1.5 s from the initial 0.5) and leaves at a third of its normal speed.
                if (transform.Find("Alien Model/Alien Placeholder").GetComponent<SkinnedMeshRenderer>().material.color != Color.grey)
                {
                    if (waitBeforeRunningTimer <= 0)
                    {
                        if (Vector3.Distance(transform.position, despawnPosition.transform.position) > 0.05)
                        {
                            transform.position = Vector3.MoveTowards(transform.position, despawnPosition.transform.position, Time.deltaTime * movementSpeed);
                        }
                        else
                        {
                            Destroy(gameObject);
                        }
                    }
                    else
                    {
                        waitBeforeRunningTimer -= Time.deltaTime;
                    }
                }
                else
                {
                    if (waitBeforeRunningTimer <= -1f)
                    {
                        if (Vector3.Distance(transform.position, despawnPosition.transform.position) > 0.05)
                        {
                            transform.position = Vector3.MoveTowards(transform.position, despawnPosition.transform.position, Time.deltaTime * (movementSpeed / 3));
                        }
                        else
                        {
                            Destroy(gameObject);
                        }
                    }
                    else
                    {
                        waitBeforeRunningTimer -= Time.deltaTime;
                    }
                }
            }
            // Reached both on arrival and after being served, so the greeting plays once, the
            // first time either happens.
            if (movingToWindow)
            {
                movingToWindow = false;
                AudioManager.inst.PlayCustomerSound(voiceId, audioSource, "hello");
            }
        }
    }

    /// <summary>
    /// Returns false only if this customer was already served, otherwise true. Burger.NULL is how
    /// GameManager dismisses customers at the end: it gets a reaction and a particle but touches no
    /// counters or sounds.
    /// </summary>
    public bool GiveBurger(Burger burger)
    {


        if (burgerRecieved) return false;
        // Frees the skin colour and resets the ingredient boosts before anything else, so they are
        // released even for Burger.NULL.
        GameManager.inst.curAlienColours.Remove(visualColour);

        // Remove from my spawn chance their priority ingredients
        for (int i = 0; i < desiredBurger.Count; i++)
        {
            IngredientTube.tube.SetSpawnChance(desiredBurger[i], 2);
        }

        burgerRecieved = true;

        OrderScreenUI.ui.RemoveOrder(this);

        burgerReaction = DetermineEmotion(burger);
        GameManager.inst.CreatCustomerParticle(transform.position + new Vector3(0, 1.5f, 0), burgerReaction);

        // Leaves before the counters, so dismissed customers do not count toward burgersMade or
        // the stage thresholds.
        if (burger == Burger.NULL) return true;


        GameManager.inst.burgersMade++;


        if (burgerReaction == CustomerEmotion.Good)
        {
            GameManager.inst.goodBurgersMade++;
            AudioManager.inst.PlayCustomerSound(voiceId, audioSource, "good");
        }
        else if (burgerReaction == CustomerEmotion.Okay)
        {
            GameManager.inst.okayBurgersMade++;
            AudioManager.inst.PlayCustomerSound(voiceId, audioSource, "okay");
        }
        else if (burgerReaction == CustomerEmotion.Bad)
        {
            // A Bad burger is counted, voiced and thrown back after 1 s. One second is added to
            // the wait so the customer stays for the throw, and the early return skips the effects
            // and analytics.
            GameManager.inst.badBurgersMade++;
            AudioManager.inst.PlayCustomerSound(voiceId, audioSource, "bad");
            StartCoroutine(ThrowBurger(burger.gameObject));
            waitBeforeRunningTimer += 1;
            return true;
        }

        // Plays each ingredient's effect on the customer's model. The loop stops at the first
        // entry equal to the burger's last ingredient, so that entry gets no effect.
        foreach (Ingredient ingredient in burger.ingredients)
        {
            if(ingredient == burger.ingredients[burger.ingredients.Count-1])
            {
                break;
            }
            else
            {
                StartCoroutine(ingredient.ingredientEffect.PlayEffect(transform.Find("Alien Model/Alien Placeholder").GetComponent<SkinnedMeshRenderer>(), ingredient));
            }
        }
        
        
        // Only Good and Okay reactions reach this analytics event.
        var parameters = new Dictionary<string, object>() { { "burger_reaction", burgerReaction } };
        Analytics.CustomEvent("give_burger", parameters);

        burger.transform.rotation = Quaternion.identity;
        return true;
    }

    /// <summary>
    /// Scores the match as a percentage: each burger ingredient type found anywhere in the order
    /// adds 100 / (burger type count), then each ingredient the burger is short of the order
    /// subtracts 100 / (order count), using integer division. Example: 4 types with 3 matching
    /// gives 75, so Okay. Example: 2 types, both matching, against a 4-item order gives 100 - 25 -
    /// 25 = 50, which is not above 50, so Bad. Above 95 is Good. The tutorial is always Good.
    /// </summary>
    CustomerEmotion DetermineEmotion(Burger burger)
    {
        if (GameManager.inst.doingTutorial)
        {
            return CustomerEmotion.Good;
        }
        int howManyIngredientconsidered = 0;
        int ingredientCount = burger.ingredientTypes.Count;

        for (int i = 0; i < burger.ingredientTypes.Count; i++)
        {
            if (desiredBurger.Find(e => e.ingredientName == burger.ingredientTypes[i]) != null)
            {
                howManyIngredientconsidered++;
            }
        }


        // With no ingredient types this becomes 0 times infinity, which is NaN, and NaN fails both
        // comparisons below, giving Bad.
        float percentageChance = (100f / ingredientCount) * howManyIngredientconsidered;



        if (ingredientCount < desiredBurger.Count)
        {
            for (; ingredientCount < desiredBurger.Count; ingredientCount++)
            {
                percentageChance -= 100 / desiredBurger.Count;
            }
        }

        if(percentageChance > 95)
        {
            return CustomerEmotion.Good;
        }
        else if (percentageChance > 50)
        {
            return CustomerEmotion.Okay;
        }
        else
        {
            return CustomerEmotion.Bad;
        }
    }

    /// <summary>
    /// After 1 s, every child of the burger is detached, from last to first so unparenting does not
    /// shift the indices still to be visited. Children with a Rigidbody are made dynamic, placed at
    /// throwBurgerLocation, pushed toward just above the player with up to ±1 random offset per
    /// axis, spun randomly and destroyed after 3 s. Children without one are destroyed at once. The
    /// burger itself is then launched the same way from where it stands, without the offset.
    /// </summary>
    IEnumerator ThrowBurger(GameObject burger)
    {
        yield return new WaitForSeconds(1);
        for (int i = burger.transform.childCount - 1; i >= 0; i--)
        {
            var obj = burger.transform.GetChild(i);
            obj.parent = null;
            if (obj.GetComponent<Rigidbody>())
            {
                obj.tag = "ThrownObject";
                Rigidbody rb = obj.GetComponent<Rigidbody>();
                rb.isKinematic = false;
                rb.useGravity = true;
                rb.constraints = RigidbodyConstraints.None;
                obj.position = GameManager.inst.throwBurgerLocation.transform.position;
                var direction = GameManager.inst.player.transform.position + new Vector3(0, 0.3f, 0) - obj.position;
                direction += new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
                rb.AddForce(direction * 250 * Time.deltaTime, ForceMode.Impulse);
                rb.transform.eulerAngles = new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
                obj.GetComponent<Collider>().enabled = true;
                Destroy(obj.gameObject, 3);
                continue;
            }
            else
            {
                Destroy(obj.gameObject);
            }
        }
        burger.transform.parent = null;
        burger.tag = "ThrownObject";
        Rigidbody rb2 = burger.GetComponent<Rigidbody>();
        rb2.isKinematic = false;
        rb2.useGravity = true;
        rb2.constraints = RigidbodyConstraints.None;
        rb2.AddForce((GameManager.inst.player.transform.position + new Vector3(0, 0.3f, 0) - burger.transform.position) * 250 * Time.deltaTime, ForceMode.Impulse);
        burger.transform.eulerAngles = new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
        burger.GetComponent<Collider>().enabled = true;
        Destroy(burger, 3);
    }
}
