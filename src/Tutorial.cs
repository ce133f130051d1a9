/*
 * Runs the scripted tutorial as a sequence of numbered steps. Each step sets the screen text, an
 * optional image and an optional recorded voice line. BeginTutorial turns off ingredient spawning
 * and background music and starts IntroText, whose timed steps stop at step 6. From there, other
 * scripts call OnDoSomething when the player finishes a task, and it starts the coroutine for the
 * next stretch only when progress sits at 6, 8, 12, 14 or 17. Progress is shared with other
 * objects through GameManager.inst.doingTutorial, the UI screens and
 * IngredientTube.tube.spawnIngredients. EndText or Skip hand these back to normal play.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

// The class containing the mono behaviour for the tutorial.
public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Holds the last step passed to SetScreenText. OnDoSomething reads it to choose which
    /// coroutine comes next.
    /// </summary>
    public int progress;
    public Text screenText;
    public Image screenImage;
    public AudioSource audioSource;
    /// <summary>
    /// Steps use indices 0, 1, 2, 4 and 5, so the array needs at least six entries or step 8 fails.
    /// </summary>
    public Sprite[] images;
    public GameObject skipButton;

    public static Tutorial inst;
    private bool tutorialDone;

    private void Awake()
    {
        inst = this;
    }

    // Starts the tutorial text and image.
    public void BeginTutorial()
    {
        // While doingTutorial is true, UI.Update shows "Loading..." instead of the burger count.
        GameManager.inst.doingTutorial = true;
        UI.ui.tutorialScreen.SetActive(true);
        UI.ui.ordersScreen.SetActive(false);
        // Ingredients stay off until IntroText turns the tube back on during step 3.
        IngredientTube.tube.spawnIngredients = false;
        AudioManager.inst.backgroundMusicAudioSource.Stop();
        skipButton.SetActive(true);
        StartCoroutine(IntroText());
    }

    // Sets the screen text and image of the tutorial machine.
    public void SetScreenText(int prog)
    {
        progress = prog;
        // The image is cleared first, so a step that sets no image shows none. A value outside 1
        // to 20 clears the image and leaves the text unchanged.
        screenImage.sprite = null;
        // Recording indices trail the step number because steps 3, 11, 16 and 19 play no
        // recording, so step 20 plays recording 15. Steps 3 and 16 repeat the previous text while
        // something else happens: the tube starts, or the orders screen appears.
        switch (progress)
        {
            case 1:
                screenText.text = "Hello and welcome to the system check. This recording is to see if all systems are fully checked. This needs to be done everyday to ensure that all items are operational.";
                AudioManager.inst.playRecording(0, audioSource);
                break;
            case 2:
                screenText.text = "We can’t make burgers without ingredients, so let's see if the ingredient tube is functional.";
                AudioManager.inst.playRecording(1, audioSource);
                break;
            case 3:
                screenText.text = "We can’t make burgers without ingredients, so let's see if the ingredient tube is functional.";
                break;
            case 4:
                screenText.text = "Seems like the tube is functional.";
                AudioManager.inst.playRecording(2, audioSource);
                break;
            case 5:
                screenText.text = "Now let’s check and see if the suction gun is operational.";
                AudioManager.inst.playRecording(3, audioSource);
                break;
            case 6:
                screenText.text = "Point at an ingredient you want and use the trigger to suck the ingredient into your gun.";
                screenImage.sprite = images[1];
                AudioManager.inst.playRecording(4, audioSource);
                break;
            case 7:
                screenText.text = "Seems like the suction gun can suck up ingredients in. Let us test out if it can spit it out by feeding Thompson, out friendly Venus Burger Trap. He should be at the bottom left.";
                AudioManager.inst.playRecording(5, audioSource);
                break;
            case 8:
                screenText.text = "Point the suction gun at Thompson and pull the trigger to feed Thompson.";
                screenImage.sprite = images[5];
                AudioManager.inst.playRecording(6, audioSource);
                break;
            case 9:
                screenText.text = "Remember, Thompson will eat all the burgers and ingredients that we don’t need.";
                AudioManager.inst.playRecording(7, audioSource);
                break;
            case 10:
                screenText.text = "Now let’s check and see if the gun can make burgers or not.";
                AudioManager.inst.playRecording(8, audioSource);
                break;
            case 11:
                screenText.text = "The three coloured panels should dispense buns that allow you to place ingredients on top of them, while the “top buns” dispenses top bun to finish the burger.";
                screenImage.sprite = images[0];
                break;
            case 12:
                screenText.text = "Try picking up some ingredients and make a burger. Place the ingredient on top of the bun on the coloured panels, then try to finish it by placing a top bun on top of a burger you want finished.";
                screenImage.sprite = images[4];
                AudioManager.inst.playRecording(9, audioSource);
                break;
            case 13:
                screenText.text = "Seems like our gun is accurate enough to finish making burgers. Looks like a test subject has arrive to test our burger. Our burgers are very popular around the universe.";
                AudioManager.inst.playRecording(10, audioSource);
                break;
            case 14:
                screenText.text = "It is time to give it to this test subject, a.k.a customers. Grab and aim the burger at the customer and pull the trigger to give the customer their burger.";
                screenImage.sprite = images[2];
                AudioManager.inst.playRecording(11, audioSource);
                break;
            case 15:
                screenText.text = "Seems like our customer was happy with our burgers. Another customer has approached. Let test to see if the panel works. If it still functional, it should display what ingredients the customer wants.";
                AudioManager.inst.playRecording(12, audioSource);
                break;
            case 16:
                screenText.text = "Seems like our customer was happy with our burgers. Another customer has approached. Let test to see if the panel works. If it still functional, it should display what ingredients the customer wants.";
                break;
            case 17:
                screenText.text = "The panel seems to be working. See if you can make that exact burger and give it to the customer. I’m sure they’ll love it.";
                AudioManager.inst.playRecording(13, audioSource);
                break;
            case 18:
                screenText.text = "Well done, I expect nothing from you. The daily system check has been completed, nothing will go wrong. Seems like our shop will start getting pack.";
                AudioManager.inst.playRecording(14, audioSource);
                break;
            case 19:
                screenText.text = "The planet is going to end after all, so let them celebrate with our burgers. So get to making burgers, because a lot of customer will come wanting our burgers.";
                break;
            case 20:
                screenText.text = "If you look at your left, you should see a countdown before we launch. Once we feed the required number of customers, we should take off. The launch sequence should be operational, so feed all those customers.";
                AudioManager.inst.playRecording(15, audioSource);
                break;

        }
    }

    // Moving through the text step by step.
    private IEnumerator IntroText()
    {
        // The waits add up to 26.5 s from step 1 to step 6. The tutorial then pauses until the
        // player sucks up an ingredient and OnDoSomething is called.
        SetScreenText(1);
        yield return new WaitForSeconds(10.5f);
        SetScreenText(2);
        yield return new WaitForSeconds(3.5f);
        SetScreenText(3);
        yield return new WaitForSeconds(3.5f);
        // The tube starts 3 s before step 4 announces that it works, so ingredients are already
        // falling when the line plays.
        IngredientTube.tube.spawnIngredients = true;
        yield return new WaitForSeconds(3f);
        SetScreenText(4);
        yield return new WaitForSeconds(2.5f);
        SetScreenText(5);
        yield return new WaitForSeconds(3.5f);
        SetScreenText(6);
    }

    /// <summary>
    /// Started from step 6. It ends on step 8, which waits for the player to feed Thompson.
    /// </summary>
    private IEnumerator PickupFeedThompson()
    {
        SetScreenText(7);
        yield return new WaitForSeconds(10.5f);
        SetScreenText(8);
    }

    /// <summary>
    /// Covers steps 9 to 12 over 17 s, then waits at step 12 for a finished burger.
    /// </summary>
    private IEnumerator AfterFeedThompson()
    {
        SetScreenText(9);
        yield return new WaitForSeconds(4.5f);
        SetScreenText(10);
        yield return new WaitForSeconds(3f);
        SetScreenText(11);
        yield return new WaitForSeconds(9.5f);
        SetScreenText(12);
    }

    private IEnumerator AfterMakeBurger()
    {
        SetScreenText(13);
        yield return new WaitForSeconds(10.5f);
        if (tutorialDone)
            yield return null;
        // Random.Range with int arguments excludes the maximum, so the prefab index runs from 0 to
        // Count - 1.
        GameManager.inst.currentCustomers.Add(Instantiate(GameManager.inst.customerPrefabs[Random.Range(0, GameManager.inst.customerPrefabs.Count)], GameManager.inst.customerSpawnLocation.transform.position, Quaternion.identity));
        // Setup is called on the last list element, which is the customer just added on the line
        // above, so those two lines must stay in this order.
        GameManager.inst.currentCustomers[GameManager.inst.currentCustomers.Count - 1].Setup(GameManager.inst.GetStandingLocation(), GameManager.inst.customerDespawnLocation);
        yield return new WaitForSeconds(2f);
        SetScreenText(14);
    }

    /// <summary>
    /// Spawns the second customer the same way, then shows the orders screen so the player can read
    /// its order.
    /// </summary>
    private IEnumerator AfterFeedCustomer()
    {
        SetScreenText(15);
        yield return new WaitForSeconds(4f);
        if (tutorialDone)
            yield return null;
        GameManager.inst.currentCustomers.Add(Instantiate(GameManager.inst.customerPrefabs[Random.Range(0, GameManager.inst.customerPrefabs.Count)], GameManager.inst.customerSpawnLocation.transform.position, Quaternion.identity));
        GameManager.inst.currentCustomers[GameManager.inst.currentCustomers.Count - 1].Setup(GameManager.inst.GetStandingLocation(), GameManager.inst.customerDespawnLocation);
        yield return new WaitForSeconds(2f);
        SetScreenText(16);
        yield return new WaitForSeconds(3f);
        UI.ui.ordersScreen.SetActive(true);
        // Shifts the tutorial screen 900 units to the right, so it no longer covers the orders
        // screen that was just activated.
        UI.ui.tutorialScreen.GetComponent<RectTransform>().localPosition = new Vector3(900, 0, 0);
        yield return new WaitForSeconds(6.5f);
        SetScreenText(17);
    }

    /// <summary>
    /// Plays steps 18 to 20 over 29.5 s, then restores normal play. Clearing doingTutorial lets UI
    /// show the burger countdown.
    /// </summary>
    private IEnumerator EndText()
    {
        SetScreenText(18);
        yield return new WaitForSeconds(9f);
        SetScreenText(19);
        yield return new WaitForSeconds(9.5f);
        SetScreenText(20);
        yield return new WaitForSeconds(11f);
        if (tutorialDone)
            yield return null;
        GameManager.inst.doingTutorial = false;
        UI.ui.tutorialScreen.SetActive(false);
        AudioManager.inst.backgroundMusicAudioSource.Play();
        skipButton.SetActive(false);
    }

    // Proceeds with the tutorial text, activated by any script after completing a task. 
    public void OnDoSomething()
    {
        // Each coroutine changes progress as soon as it starts, so repeated calls while it runs
        // match no branch and cannot start it twice. Calls at any other step are ignored.
        if (progress == 6)
        {
            StartCoroutine(PickupFeedThompson());
        }
        else if (progress == 8)
        {
            StartCoroutine(AfterFeedThompson());
        }
        else if (progress == 12)
        {
            StartCoroutine(AfterMakeBurger());
        }
        else if (progress == 14)
        {
            StartCoroutine(AfterFeedCustomer());
        }
        else if (progress == 17)
        {
            StartCoroutine(EndText());
        }
    }

    // Skips the tutorial at any point during the tutorial.
    public void Skip()
    {
        // Restores the same state as the end of EndText. It also turns the tube back on and shows
        // the orders screen, because a skip can happen before either of those has occurred.
        GameManager.inst.doingTutorial = false;
        UI.ui.tutorialScreen.SetActive(false);
        IngredientTube.tube.spawnIngredients = true;
        UI.ui.ordersScreen.SetActive(true);
        AudioManager.inst.backgroundMusicAudioSource.Play();
        // Disabling the AudioSource cuts off any recording that is mid-playback.
        audioSource.enabled = false;
        skipButton.SetActive(false);
        // Disabling the component alone does not stop running coroutines. Stopping them keeps
        // pending steps from changing the screens or spawning customers after the skip.
        StopAllCoroutines();
        enabled = false;
    }
}
