/*
 * Drives the start menu and the burger-count display. Any controller button or a left mouse click
 * dismisses the menu, sets GameManager.inst.gameRunning, and then either starts the tutorial or
 * shows the orders screen. Every frame the count text is rewritten from GameManager's totals, and
 * once burgersMade equals burgersToEnd the text object blinks.
 */
using UnityEngine;
using UnityEngine.UI;

// Controls the UI screen in the game.
public class UI : MonoBehaviour
{
    public static UI ui;

    public GameObject menu;
    public GameObject tutorialScreen;
    public GameObject ordersScreen;
    public Text burgerCountText;
    private float flashTimer;

    private void Awake()
    {
        ui = this;
    }

    // Enables the menu and clears the burger count as the game starts.
    private void Start()
    {
        menu.SetActive(true);
        burgerCountText.text = string.Empty;
    }

    // Controls the burger count text, and the menu.
    private void Update()
    {
        //There was a button press
        if (OVRInput.GetDown(OVRInput.Button.Any, OVRInput.Controller.Active) || Input.GetMouseButtonDown(0))
        {

            // Only the press that closes the menu acts here. Later presses fall through.
            if (menu.activeInHierarchy)
            {
                menu.SetActive(false);
                GameManager.inst.gameRunning = true;
                if (GameManager.inst.runTutorialAtStart)
                {
                    Tutorial.inst.BeginTutorial();
                }
                else
                {
                    tutorialScreen.SetActive(false);
                    ordersScreen.SetActive(true);
                }
            }
        }

        //Update burger count
        if (GameManager.inst.gameRunning && !GameManager.inst.doingTutorial)
        {
            // With burgersToEnd 20 and burgersMade 7, the text shows 13 in bold at size 60 using
            // rich-text tags.
            burgerCountText.text = "BURGERS\nUNTIL LAUNCH\n<size=60><b>" + (GameManager.inst.burgersToEnd - GameManager.inst.burgersMade) + "</b></size>";
        }
        else
        {
            // This branch covers both the time before the game starts and the tutorial. Only the
            // launch state shows a message other than "Loading...".
            if (GameManager.inst.burgersMade == GameManager.inst.burgersToEnd)
            {
                burgerCountText.text = "<size=30>LAUNCH\nIN\nPROGRESS</size>";
            }
            else
            {
                burgerCountText.text = "<size=30>Loading...</size>";
            }
        }

        // Flashes the text when launch is in progress.
        if (GameManager.inst.burgersMade == GameManager.inst.burgersToEnd)
        {
            // Toggling every 0.8 s gives a blink cycle of 1.6 s.
            flashTimer += Time.deltaTime;
            if (flashTimer > 0.8f)
            {
                flashTimer = 0;
                if (burgerCountText.gameObject.activeInHierarchy)
                {
                    burgerCountText.gameObject.SetActive(false);
                }
                else
                {
                    burgerCountText.gameObject.SetActive(true);
                }
            }
        }
    }
}
