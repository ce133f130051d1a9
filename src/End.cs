/*
 * Plays the ending sequence. Begin stops ingredient spawning, clears gameRunning and hides the
 * orders screen, then starts a chain of coroutines in which each one starts the next: CloseWindow,
 * ChangeInterior, Launch, CrashThroughPlanet and EmergeIntoSpace. EmergeIntoSpace also starts
 * ExplodePlanet, which leads to AfterExplosion and a reload of the current scene. launchSpeed is
 * shared across the steps: Begin sets it to 3, Update adds 1 per second once Launch sets
 * launching, and CrashThroughPlanet triples it and then accelerates it further. The static inst is
 * set in Awake and is how GameManager starts the ending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class End : MonoBehaviour
{
    [SerializeField]
    AudioSource soundSource;

    [Header("Objects")]
    public GameObject resturant;
    public GameObject table, frontWall, window, launchToPos, spacePos, tunnelingEffect;

    /// <summary>
    /// Units per second used by Launch and CrashThroughPlanet; reset to 3 by Begin.
    /// </summary>
    private float launchSpeed;
    bool launching;

    Vector3 originalLocalPlayerPos;
    Vector3 targetPos;

    public GameObject player;

    public AudioClip endFeedingAudio;
    public AudioClip endGameAudio;

    public static End inst;

    private void Awake()
    {
        inst = this;
    }

    public void Begin()
    {
        IngredientTube.tube.spawnIngredients = false;
        GameManager.inst.gameRunning = false;
        UI.ui.ordersScreen.SetActive(false);

        launchSpeed = 3;

        originalLocalPlayerPos = player.transform.localPosition;
        targetPos = player.transform.localPosition;

        StartCoroutine(CloseWindow());

        AnalyticsEvent.CutsceneStart("end_scene", null);
    }

    private void Update()
    {
        if (launching)
        {
            launchSpeed += (1 * Time.deltaTime);
        }
    }
    /// <summary>
    /// Fades the music and plays the closing sound, then slides the window to x = 0 at 1 unit per
    /// second. MoveTowards lands exactly on its target, so the exact comparison does end the loop.
    /// </summary>
    IEnumerator CloseWindow()
    {
        StartCoroutine(LowerBackgroundVolume());
        soundSource.PlayOneShot(endFeedingAudio);

        while (window.transform.position.x != 0)
        {
            window.transform.position = Vector3.MoveTowards(window.transform.position, new Vector3(0, window.transform.position.y, window.transform.position.z), 1 * Time.deltaTime);
            yield return null;
        }
        StartCoroutine(ChangeInterior());
    }

    /// <summary>
    /// Lowers the music at 0.5 per second until it reaches half its starting level. Example: from
    /// 1.0 to 0.5 takes about 1 s.
    /// </summary>
    IEnumerator LowerBackgroundVolume()
    {
        float halfVolume = AudioManager.inst.backgroundMusicAudioSource.volume / 2;

        while (AudioManager.inst.backgroundMusicAudioSource.volume > halfVolume)
        {
            AudioManager.inst.backgroundMusicAudioSource.volume -= Time.deltaTime * 0.5f;
            yield return null;
        }
    }

    /// <summary>
    /// Sinks the table to y = -2 and then moves the front wall to (0, -4.5, 0), each at 1 unit per
    /// second, before launching.
    /// </summary>
    IEnumerator ChangeInterior()
    {
        while (table.transform.position.y != -2)
        {
            table.transform.position = Vector3.MoveTowards(table.transform.position, new Vector3(table.transform.position.x, -2, table.transform.position.z), Time.deltaTime);
            yield return null;
        }

        while (frontWall.transform.position.y != -4.5f)
        {
            frontWall.transform.position = Vector3.MoveTowards(frontWall.transform.position, new Vector3(0, -4.5f, 0), Time.deltaTime);
            yield return null;
        }
        StartCoroutine(Launch());
    }

    IEnumerator Launch()
    {
        launching = true;

        // The player's CharacterController is turned off before the restaurant starts moving.
        player.GetComponent<CharacterController>().enabled = false;
        while (resturant.transform.position != launchToPos.transform.position)
        {
            resturant.transform.position = Vector3.MoveTowards(resturant.transform.position, launchToPos.transform.position, launchSpeed * Time.deltaTime);
            // The loop ends on position alone; rotation toward (-90, 0, 0) advances at a third of
            // the launch speed.
            resturant.transform.eulerAngles = Vector3.MoveTowards(resturant.transform.eulerAngles, new Vector3(-90, 0, 0), (launchSpeed / 3) * Time.deltaTime);
            yield return null;
        }
        StartCoroutine(CrashThroughPlanet());
    }
    /// <summary>
    /// After a 3 s pause, the restaurant drops to y = -10 at a speed that is tripled and then grows
    /// by 200 per second. The tunnel effect then spins at 500 degrees per second for 7 s.
    /// </summary>
    IEnumerator CrashThroughPlanet()
    {
        yield return new WaitForSeconds(3);
        launchSpeed *= 3;
        while (resturant.transform.position.y != -10)
        {
            resturant.transform.position = Vector3.MoveTowards(resturant.transform.position, new Vector3(resturant.transform.position.x, -10, resturant.transform.position.z), launchSpeed * Time.deltaTime);
            launchSpeed += (200 * Time.deltaTime);
            yield return null;
        }

        tunnelingEffect.SetActive(true);

        float t = 0;
        while (t < 7)
        {
            t += Time.deltaTime;
            tunnelingEffect.transform.localEulerAngles += new Vector3(0, 0, 500 * Time.deltaTime);
            yield return null;
        }
        tunnelingEffect.SetActive(false);
        StartCoroutine(EmergeIntoSpace());

    }

    IEnumerator EmergeIntoSpace()
    {
        Camera[] cameras = Camera.allCameras;

        // Yields one frame per camera, so the background changes over several frames.
        for (int i = 0; i < cameras.Length; i++)
        {
            cameras[i].backgroundColor = new Color(0.05f, 0, 0.05f, 1);
            yield return null;
        }

        RenderSettings.fogDensity = 0;

        resturant.transform.position = spacePos.transform.position;
        resturant.transform.rotation = spacePos.transform.rotation;

        // ExplodePlanet runs alongside the rotation below and fires 5 s after it starts, while the
        // restaurant keeps turning toward its final angle.
        yield return new WaitForSeconds(2);

        StartCoroutine(ExplodePlanet());

        while(resturant.transform.rotation != Quaternion.Euler(-14,-91,0))
        {
            resturant.transform.rotation = Quaternion.Slerp(resturant.transform.rotation, Quaternion.Euler(-14,-91,0), 2 * Time.deltaTime);
            yield return null;
        }
    }

    IEnumerator ExplodePlanet()
    {
        yield return new WaitForSeconds(5);

        // GameObject.Find only returns active objects, so these named objects must still be active
        // in the scene at this point.
        GameObject.Find("Planet").SetActive(false);
        GameObject.Find("Environment").SetActive(false);
        GameObject.Find("PlanetExplosionParticle").GetComponent<ParticleSystem>().Play();

        GameObject.Find("Directional Light").GetComponent<Light>().intensity = 10;

        soundSource.PlayOneShot(endGameAudio);

        StartCoroutine(AfterExplosion());
    }

    IEnumerator AfterExplosion()
    {
        Light light = GameObject.Find("Directional Light").GetComponent<Light>();

        // Fades the light from 10 down to 1 at 2 per second (about 4.5 s), waits 3 s, then reloads
        // the loaded scene to restart.
        while(light.intensity > 1)
        {
            light.intensity = Mathf.MoveTowards(light.intensity, 1, 2 * Time.deltaTime);
            yield return null;
        }

        yield return new WaitForSeconds(3);

        Application.LoadLevel(Application.loadedLevel);
    }
}
