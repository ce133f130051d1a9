/*
 * Turns this controller's forward ray into a laser pointer that picks up, carries and puts down
 * ingredients, burgers and sauce bottles. Each frame Update casts a ray from this transform, draws
 * the laser to the hit point and branches on the hit object's tag. A trigger press, or a left
 * mouse click, then acts according to what this hand already holds: heldIngredient, burgerHeld
 * with burgerRef, or heldSauceBottle. Moves go through GameManager.ObjectMoveTo, sounds through
 * AudioManager, and tutorial steps are both gated on and advanced through Tutorial.inst.progress.
 * LateUpdate, which Unity runs after Update, squirts a held sauce bottle on the same press.
 */
using UnityEngine;
using UnityEngine.XR;

public class IngredientGrabber : MonoBehaviour
{
    public enum Hand { Left, Right }

    /// <summary>
    /// At most one of heldIngredient, burgerHeld and heldSauceBottle is set at a time, because
    /// every pickup branch in Update checks the other two first.
    /// </summary>
    private Ingredient heldIngredient;
    private Ingredient targetedIngredient;
    private Color targetedIngredientColour;

    private SauceBottle heldSauceBottle;

    /// <summary>
    /// Anchor in front of the controller that grabbed objects are moved to, and that a held burger
    /// follows each frame.
    /// </summary>
    [SerializeField]
    private GameObject objectHeldPosition;

    /// <summary>
    /// burgerRef tracks the last burger aimed at while none was held, then stays on the held burger
    /// until it is returned, served or binned.
    /// </summary>
    private Burger burgerRef;
    private bool burgerHeld;

    public LineRenderer laserPointer;

    public Outline curOutline;

    OVRInput.Button mainButton;
    public bool usingRift;

    [SerializeField]
    Hand hand;

    /// <summary>
    /// Counts down by Time.deltaTime every frame, and burger clicks are ignored until it reaches 0.
    /// It starts at 0.1, so clicks on a burger in the first 0.1 s do nothing, and it resets to 0.1
    /// after each handled burger click or sauce-holder click; at 90 fps that is about 9 frames.
    /// </summary>
    float triggerLockOutTimer = 0.1f;

    void Awake()
    {
        // The model name is lowercased first, so the check ignores case. On a Rift both hands stay
        // active, with the left on PrimaryIndexTrigger and the right on SecondaryIndexTrigger.
        if(XRDevice.model.ToLower().Contains("rift"))
        {
            usingRift = true;
            if(hand == Hand.Left)
            {
                mainButton = OVRInput.Button.PrimaryIndexTrigger;
            }
            else
            {
                mainButton = OVRInput.Button.SecondaryIndexTrigger;
            }
        }
        else
        {
            // On any other device the left-hand object deactivates itself and the remaining hand
            // reads PrimaryIndexTrigger.
            if (hand == Hand.Left)
            {
                this.gameObject.SetActive(false);
            }
            mainButton = OVRInput.Button.PrimaryIndexTrigger;
        }
        // SetActive(false) does not cut Awake short, so these resets still run on a deactivated
        // hand.
        heldIngredient = null;
        targetedIngredient = null;
        burgerRef = null;
        burgerHeld = false;
    }

    void Update ()
    {
        //Updating held objects
        if (burgerHeld)
        {
            // While burgerRef.moving is true the position is left alone so the burger is not
            // snapped mid-move, but its rotation is copied from the anchor every frame regardless.
            if (burgerRef.moving == false)
            {
                burgerRef.transform.position = objectHeldPosition.transform.position;
            }
            burgerRef.transform.rotation = objectHeldPosition.transform.rotation;
        }

        #region Raycasting
        // Default laser end, 8 units straight ahead in this transform's local space, matching the
        // InverseTransformPoint used when the ray hits something.
        laserPointer.SetPosition(1, Vector3.forward * 8);

        RaycastHit hit;

        if (Physics.Raycast(transform.position, transform.forward, out hit))
        {
            // When the ray reaches a different object, the previous highlight is switched off
            // before any new one is set below.
            if(curOutline != null)
            {
                if (hit.collider.gameObject != curOutline.gameObject)
                {
                    curOutline.enabled = false;
                    curOutline = null;
                }
            }
            laserPointer.SetPosition(1, transform.InverseTransformPoint(hit.point));

            // TopBun is handled exactly like an ingredient, so it also needs an Ingredient
            // component.
            if (hit.collider.gameObject.tag == "Ingredient" || hit.collider.gameObject.tag == "TopBun")
            {
                // During the tutorial ingredients cannot be grabbed until progress reaches 6.
                if ((GameManager.inst.doingTutorial == true && Tutorial.inst.progress >= 6) || GameManager.inst.doingTutorial == false)
                {
                    if (heldIngredient == null && burgerHeld == false && heldSauceBottle == null)
                    {
                        // The left mouse button triggers the same action as the controller button,
                        // here and in every branch below.
                        if (OVRInput.GetDown(mainButton) || Input.GetMouseButtonDown(0))
                        {
                            if (burgerHeld == false && heldSauceBottle == null)
                            {
                                heldIngredient = hit.collider.GetComponent<Ingredient>();
                                heldIngredient.GrabIngredient(objectHeldPosition);
                                // Raycasts skip disabled colliders, so the grabbed ingredient no
                                // longer blocks the ray and the burger behind it can be aimed at.
                                hit.collider.enabled = false;
                                AudioManager.inst.PlaySound(SFX.SFXType.PickupIngredient, AudioManager.inst.SFXAudioSources[0]);

                                if (GameManager.inst.doingTutorial == true)
                                {
                                    // Only the grab made at step 6 advances the tutorial; later
                                    // grabs leave progress alone.
                                    if (Tutorial.inst.progress == 6)
                                    {
                                        Tutorial.inst.OnDoSomething();
                                    }
                                }
                            }
                        }
                    }
                }

                // Unlike the other branches, this one checks for an Outline first, so ingredients
                // without one are simply not highlighted.
                if (curOutline == null || curOutline.gameObject != hit.collider.gameObject)
                {
                    if (hit.collider.GetComponent<Outline>())
                    {
                        curOutline = hit.collider.GetComponent<Outline>();
                        curOutline.enabled = true;
                        SetOutlineProperties(curOutline);
                    }
                }
            }
            else if (hit.collider.gameObject.tag == "Burger")
            {
                // Only rebinds while nothing is held, so pointing at another burger while carrying
                // one keeps burgerRef on the carried burger.
                if (burgerHeld == false)
                {
                    burgerRef = hit.collider.GetComponent<Burger>();
                }

                if (OVRInput.GetDown(mainButton) || Input.GetMouseButtonDown(0))
                {
                    if (triggerLockOutTimer <= 0)
                    {
                        // The ingredient is unparented and dropped before PlacedOnBurger is
                        // called, and the reference is cleared so the hand is free for its next
                        // grab.
                        if (heldIngredient != null)
                        {
                            if (burgerRef.canAddIngredients == true)
                            {
                                heldIngredient.transform.parent = null;
                                heldIngredient.DropIngredient();
                                heldIngredient.PlacedOnBurger(burgerRef.gameObject);
                                heldIngredient = null;

                                AudioManager.inst.PlaySound(SFX.SFXType.PlaceIngredient, AudioManager.inst.SFXAudioSources[0]);
                            }
                        }
                        else if (burgerHeld == false && heldSauceBottle == null && hit.collider.GetComponent<PlaceableObject>().moving == false)
                        {
                            burgerRef.GetComponent<Rigidbody>().isKinematic = true;
                            burgerRef.GetComponent<Collider>().enabled = false;
                            burgerHeld = true;

                            AudioManager.inst.PlaySound(SFX.SFXType.PickupIngredient, AudioManager.inst.SFXAudioSources[0]);

                            GameManager.inst.ObjectMoveTo(burgerRef.gameObject, objectHeldPosition, null, ObjectType.Burger);
                        }
                        else if(heldSauceBottle != null)
                        {
                            burgerRef.AddSauce(heldSauceBottle.type);
                            AudioManager.inst.PlaySound(SFX.SFXType.PlaceIngredient, AudioManager.inst.SFXAudioSources[0]);
                        }

                        // Reset after every click that got past the lockout, whichever branch ran
                        // or whether anything happened.
                        triggerLockOutTimer = 0.1f;
                    }
                }

                if (curOutline == null || curOutline.gameObject != hit.collider.gameObject)
                {
                    curOutline = hit.collider.GetComponent<Outline>();
                    curOutline.enabled = true;
                    SetOutlineProperties(curOutline);
                }
            }
            else if (hit.collider.gameObject.tag == "BurgerHolder")
            {
                if (OVRInput.GetDown(mainButton) || Input.GetMouseButtonDown(0))
                {
                    // A held burger can only go back to the holder whose linkedBurger is this same
                    // burger, and only once it has finished moving.
                    if (burgerHeld == true && hit.collider.GetComponent<BurgerHolder>().linkedBurger == burgerRef && burgerRef.moving == false)
                    {
                        burgerRef.GetComponent<Collider>().enabled = true;
                        burgerRef.GetComponent<Rigidbody>().isKinematic = false;

                        GameManager.inst.ObjectMoveTo(burgerRef.gameObject, hit.collider.gameObject, null, ObjectType.Burger);
                        // Rotation is set straight after starting the move, so the burger no
                        // longer copies the hand's tilt.
                        burgerRef.transform.rotation = Quaternion.identity;
                        burgerHeld = false;

                        AudioManager.inst.PlaySound(SFX.SFXType.PlaceIngredient, AudioManager.inst.SFXAudioSources[0]);
                    }
                }
            }
            else if (hit.collider.gameObject.tag == "Customer")
            {
                if (OVRInput.GetDown(mainButton) || Input.GetMouseButtonDown(0))
                {
                    // During the tutorial burgers can be served only at steps 14 and 17.
                    if ((GameManager.inst.doingTutorial == true && (Tutorial.inst.progress == 14 || Tutorial.inst.progress == 17)) || GameManager.inst.doingTutorial == false)
                    {
                        // Short-circuit order means GiveBurger is called only when a finished
                        // burger is held; if it returns false the burger stays in hand.
                        if (burgerHeld == true && burgerRef.burgerFinished && hit.collider.GetComponent<Customer>().GiveBurger(burgerRef) == true)
                        {
                            burgerHeld = false;

                            Customer customer = hit.collider.GetComponent<Customer>();

                            // The burger is parented to the customer's child named BurgerHoldPos
                            // and zeroed there, then released from this hand.
                            burgerRef.transform.parent = customer.transform.Find("BurgerHoldPos");
                            burgerRef.transform.localPosition = Vector3.zero;
                            burgerRef = null;
                            AudioManager.inst.PlaySound(SFX.SFXType.PlaceIngredient, AudioManager.inst.SFXAudioSources[0]);

                            if (GameManager.inst.doingTutorial == true)
                            {
                                if (Tutorial.inst.progress == 14 || Tutorial.inst.progress == 17)
                                {
                                    Tutorial.inst.OnDoSomething();
                                }
                            }
                        }
                    }
                }
            }
            else if (hit.collider.gameObject.tag == "Bin")
            {
                if (OVRInput.GetDown(mainButton) || Input.GetMouseButtonDown(0))
                {
                    // A held burger is binned before an ingredient is considered; a held sauce
                    // bottle is never binned here.
                    if (burgerHeld == true)
                    {
                        burgerHeld = false;
                        Destroy(burgerRef.gameObject);
                        burgerRef = null;
                        AudioManager.inst.PlaySound("pop1", AudioManager.inst.SFXAudioSources[0]);
                    }
                    else if (heldIngredient != null)
                    {
                        heldIngredient.DropIngredient();
                        Destroy(heldIngredient.gameObject);
                        heldIngredient = null;
                        AudioManager.inst.PlaySound("pop1", AudioManager.inst.SFXAudioSources[0]);

                        if (GameManager.inst.doingTutorial == true)
                        {
                            // Binning an ingredient advances the tutorial only at step 8.
                            if (Tutorial.inst.progress == 8)
                            {
                                Tutorial.inst.OnDoSomething();
                            }
                        }
                    }
                }
            }
            else if(hit.collider.gameObject.tag == "SauceBottle")
            {
                if (OVRInput.GetDown(mainButton) || Input.GetMouseButtonDown(0))
                {
                    // Bottle pickup needs empty hands and a bottle that has stopped moving.
                    if(burgerHeld == false && heldIngredient == null && heldSauceBottle == null && hit.collider.GetComponent<PlaceableObject>().moving == false)
                    {
                        heldSauceBottle = hit.collider.gameObject.GetComponent<SauceBottle>();

                        heldSauceBottle.GetComponent<Collider>().enabled = false;
                        heldSauceBottle.GetComponent<Rigidbody>().isKinematic = true;
                        hit.collider.enabled = false;
                        // The holder the bottle came from is marked empty so another bottle can be
                        // placed there.
                        heldSauceBottle.curHolder.containsSauceBottle = false;
                        heldSauceBottle.held = true;

                        AudioManager.inst.PlaySound(SFX.SFXType.PickupIngredient, AudioManager.inst.SFXAudioSources[0]);

                        GameManager.inst.ObjectMoveTo(heldSauceBottle.gameObject, objectHeldPosition, this.gameObject, ObjectType.SauceBottle);
                    }
                }

                if (curOutline == null || curOutline.gameObject != hit.collider.gameObject)
                {
                    curOutline = hit.collider.GetComponent<Outline>();
                    curOutline.enabled = true;
                    SetOutlineProperties(curOutline);
                }
            }
            else if (hit.collider.gameObject.tag == "SauceBottleHolder")
            {
                if (OVRInput.GetDown(mainButton) || Input.GetMouseButtonDown(0))
                {
                    // A bottle goes only into an empty holder, and only after it has finished
                    // moving to the hand.
                    if (heldSauceBottle != null && hit.collider.gameObject.GetComponent<SauceBottleHolder>().containsSauceBottle == false && heldSauceBottle.moving == false)
                    {
                        SauceBottleHolder curHolder = hit.collider.gameObject.GetComponent<SauceBottleHolder>();
                        heldSauceBottle.GetComponent<Collider>().enabled = true;
                        heldSauceBottle.GetComponent<Rigidbody>().isKinematic = false;

                        heldSauceBottle.transform.eulerAngles = Vector3.zero;

                        heldSauceBottle.transform.parent = null;
                        heldSauceBottle.held = false;

                        GameManager.inst.ObjectMoveTo(heldSauceBottle.gameObject, curHolder.bottlePos, null, ObjectType.SauceBottle);
                        // Holder and bottle are linked both ways, so a later pickup can free this
                        // holder again.
                        curHolder.containsSauceBottle = true;
                        heldSauceBottle.curHolder = curHolder;
                        heldSauceBottle = null;
                   
                    }
                    // Reset on every click at a holder, even when no bottle was placed.
                    triggerLockOutTimer = 0.1f;
                }
            }
            else if (hit.collider.gameObject.tag == "SkipTutorial")
            {
                if (OVRInput.GetDown(mainButton) || Input.GetMouseButtonDown(0))
                {
                    // Skip is called on every press while aiming here, without checking whether
                    // the tutorial is running.
                    Tutorial.inst.Skip();
                }

                if (curOutline == null || curOutline.gameObject != hit.collider.gameObject)
                {
                    curOutline = hit.collider.GetComponent<Outline>();
                    curOutline.enabled = true;
                    SetOutlineProperties(curOutline);
                }
            }
        }
        #endregion

        // Runs even when the ray hits nothing, so the timer keeps dropping below zero while idle,
        // which just leaves burger clicks enabled.
        triggerLockOutTimer -= Time.deltaTime;
    }

    /// <summary>
    /// Every hover highlight gets the same look: a green outline of width 5, shown only where
    /// visible.
    /// </summary>
    void SetOutlineProperties(Outline outline)
    {
        outline.OutlineWidth = 5;
        outline.OutlineColor = Color.green;
        outline.OutlineMode = Outline.Mode.OutlineVisible;
    }

    private void LateUpdate()
    {
        // Because Update has already run, a bottle placed in a holder on this press has cleared
        // heldSauceBottle and does not squirt, while a held bottle squirts on any press that finds
        // it no longer moving, wherever the ray points.
        if (OVRInput.GetDown(mainButton) || Input.GetMouseButtonDown(0))
        {
            if (heldSauceBottle != null && heldSauceBottle.moving == false)
            {
                heldSauceBottle.particle.Play();
                AudioManager.inst.PlaySound(SFX.SFXType.Squirt);
            }
        }
    }
}
