using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ingredient : PlaceableObject
{
    public int id;
    public IngredientType ingredientName;

    public Rigidbody rig;

    private bool grabbed;
    private GameObject targetLocation;
    public bool dropped;
    private bool onBurger;

    private float moveSpeed;
    private float spawnTime;

    public Sprite icon;
    public float height;

    public GameObject onBurgerModel;

    private void Start()
    {
        if (TopBunDispenser.inst.overflow == true)
            spawnTime = Time.time;
    }

    void Update ()
    {
        //Falling
        if (grabbed == false && onBurger == false)
        {
            if(gameObject.tag != "TopBun")
            {
                transform.Rotate((new Vector3(1,1 , 0)) * Time.deltaTime * 100);
                transform.position += (-Vector3.up * IngredientManager.inst.fallSpeed) * Time.deltaTime;
            }
            else
            {
                if(Time.time - spawnTime > 5 && TopBunDispenser.inst.overflow == true)
                {
                    Destroy(gameObject);
                }
            }
        }

        if(grabbed)
        {
            rig.isKinematic = true;
            if(moving == false)
            {
                transform.position = targetLocation.transform.position;
            }
        }
        else if(onBurger)
        {
            rig.isKinematic = true;
            if(Vector3.Distance(transform.position, targetLocation.transform.position) < 0.1f)
            {
                targetLocation.GetComponent<Burger>().AddIngredient(this);
            }
            else
            {
                transform.position = Vector3.MoveTowards(transform.position, targetLocation.transform.position, 5 * Time.deltaTime);
            }
        }
    }
    void FixedUpdate ()
    {
  
    }

    public void OnItemDropped()
    {
        dropped = true;
    }

    public void GrabIngredient(GameObject hand)
    {
        targetLocation = hand;
        grabbed = true;
        GameManager.inst.ObjectMoveTo(gameObject, targetLocation, targetLocation, ObjectType.Ingredient);
    }

    public void DropIngredient()
    {
        targetLocation = null;
        grabbed = false;
    }

    void OnCollisionStay(Collision col)
    {
        if(dropped == true && col.gameObject.tag == "Burger")
        {
            col.gameObject.GetComponent<Burger>().AddIngredient(this);
            dropped = false;
        }
    }

    public void PlacedOnBurger(GameObject burger)
    {
        onBurger = true;
        targetLocation = burger;
        GetComponent<Collider>().enabled = false;

        if(onBurgerModel != null)
        {
            transform.GetChild(0).gameObject.SetActive(false);
            GameObject model = Instantiate(onBurgerModel, transform.position, Quaternion.identity);
            model.transform.parent = transform;
            model.transform.localEulerAngles = new Vector3(0, Random.Range(0, 360), 0);
        }
    }

    public IngredientEffect ingredientEffect = new IngredientEffect();

    public class IngredientEffect
    {


        public IEnumerator PlayEffect(Renderer renderer, Ingredient ingredient)
        {
            switch (ingredient.ingredientName)
            {
                case IngredientType.StoneBackLizard:
                    return BecomeStone(renderer);
                case IngredientType.PhaseWatermelon:
                    return LowerAlphaAndScale(renderer);
                case IngredientType.GreenSeaSlug:
                    return LowerAlpha(renderer);
                case IngredientType.MagicSauce:
                    return DestroyCustomer(1, renderer.GetComponent<Customer>());
                case IngredientType.PurpleSludgeSauce:
                    return ChangeColour(renderer, new Color(0.541f, 0.169f, 0.886f), renderer.material.color, 0.3f);
                case IngredientType.CircuitLime:
                    return ChangeColourAndShake(renderer.transform, Color.blue, renderer.material.color, 0.3f, 1f, 0.01f);
                case IngredientType.AzureTomato:
                    return ChangeColour(renderer, Color.blue, renderer.material.color, 0.3f);
                case IngredientType.BurningPotato:
                    return Burn(renderer);
                case IngredientType.BombAsTurtleShell:
                    return BlowUp(renderer);
                case IngredientType.TrailSnailTail:
                    return DestroyCustomer(1, renderer.GetComponent<Customer>());
                case IngredientType.DigitalCheese:
                    return ShakeScale(renderer.transform, 1f, 0.01f);
                default:
                    return DestroyCustomer(1, renderer.GetComponent<Customer>());

            }
        }

        IEnumerator DestroyCustomer(float time, Customer customer)
        {
            yield return new WaitForSeconds(time);
            GameManager.inst.currentCustomers.Remove(customer);
        }

        IEnumerator ChangeColour(Renderer renderer, Color colour, Color initialColour, float timeToChange)
        {
            float time = 0;
            float deltaTimeMultiplier = 1 / timeToChange;
            while (time <= 1)
            {
                renderer.material.color = Color.Lerp(initialColour, colour, time);
                yield return null;
                time = time + (Time.deltaTime * deltaTimeMultiplier);
            }
            yield return new WaitForSeconds(1);

            GameManager.inst.currentCustomers.Remove(renderer.GetComponent<Customer>());
        }

        IEnumerator BecomeStone(Renderer renderer)
        {
            renderer.material.color = new Color(0.8f, 0.8f, 0.8f, 1);

            ParticleEffectManager.inst.SpawnParticles(renderer.gameObject, ParticleEffectWrapper.ParticleEffectType.Stone, false);
            yield return new WaitForSeconds(1);
            GameManager.inst.currentCustomers.Remove(renderer.GetComponent<Customer>());
        }

        IEnumerator LowerAlpha(Renderer renderer)
        {
            float time = 1;
            while (time >= 0)
            {
                Color colour = renderer.material.color;
                colour.a = time;
                renderer.material.color = colour;
                yield return null;
                time -= Time.deltaTime;
            }
            GameManager.inst.currentCustomers.Remove(renderer.GetComponent<Customer>());
        }

        IEnumerator Burn(Renderer renderer)
        {
            ParticleEffectManager.inst.SpawnParticles(renderer.gameObject, ParticleEffectWrapper.ParticleEffectType.Fire, true);

            GameManager.inst.currentCustomers.Remove(renderer.GetComponent<Customer>());
            yield return null;
        }

        IEnumerator LowerAlphaAndScale(Renderer renderer)
        {
            float time = 1;
            while (time >= 0)
            {
                Vector3 newScale = (renderer.transform.localScale) - (renderer.transform.localScale * Time.deltaTime * 2);
                Color colour = renderer.material.color;
                colour.a = time;
                renderer.material.color = colour;
                renderer.transform.localScale = newScale;
                yield return null;
                time -= Time.deltaTime;
            }
            GameManager.inst.currentCustomers.Remove(renderer.GetComponent<Customer>());
        }

        IEnumerator ShakeScale(Transform transform, float howLong, float howMuch)
        {
            bool initial = true;
            bool grow = true;
            float time = 0;
            while (time <= howLong)
            {
                if (initial)
                {
                    transform.localScale -= new Vector3(time * howMuch, time * howMuch, time * howMuch);
                    initial = false;
                }
                if (grow)
                {
                    transform.localScale += new Vector3(time * howMuch, time * howMuch, time * howMuch) * 2;
                }
                else
                {
                    transform.localScale -= new Vector3(time * howMuch, time * howMuch, time * howMuch) * 2;
                }
                grow = !grow;
                yield return null;
                time += Time.deltaTime;
            }
            GameManager.inst.currentCustomers.Remove(transform.GetComponent<Customer>());
        }

        IEnumerator ChangeColourAndShake(Transform transform, Color colour, Color initialColour, float timeToChange, float howLong, float howMuch)
        {
            float time = 0;
            float deltaTimeMultiplier = 1 / timeToChange;
            bool right = true;
            while (time <= 1)
            {
                transform.GetComponent<Renderer>().material.color = Color.Lerp(initialColour, colour, time);
                if (right)
                {
                    transform.position += new Vector3(time * howMuch, 0, 0);
                }
                else
                {
                    transform.position -= new Vector3(time * howMuch, 0, 0);
                }
                right = !right;
                yield return null;
                time = time + (Time.deltaTime * deltaTimeMultiplier);
            }
            yield return new WaitForSeconds(howLong);

            GameManager.inst.currentCustomers.Remove(transform.GetComponent<Customer>());
        }

        IEnumerator BlowUp(Renderer renderer)
        {
            ParticleEffectManager.inst.SpawnParticles(renderer.gameObject, ParticleEffectWrapper.ParticleEffectType.Explosion, false);

            GameManager.inst.currentCustomers.Remove(renderer.GetComponent<Customer>());
            Destroy(renderer.transform.root.gameObject);
            yield return null;
        }
    }
}
