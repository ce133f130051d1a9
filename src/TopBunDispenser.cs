using UnityEngine;
using System.Collections.Generic;

// Contains the mono behaviour for the TopBunDispenser, which spawns top buns above it.
public class TopBunDispenser : MonoBehaviour
{
    public static TopBunDispenser inst;

    public List<GameObject> buns = new List<GameObject>();
    public GameObject topBunObj;
    public GameObject leftBunHolder;
    public GameObject rightBunHolder;
    private float leftTime;
    private float rightTime;
    private float timer;
    private float spewTimer;
    // Determines whether or not it spews out top buns out of control, which happens with sticky sauce.
    public bool overflow;

    private void Awake()
    {
        inst = this;
    }

    // Checks if there are no top buns at the moment, and spawns in a top bun if so.
    private void Update()
    {
        timer += Time.deltaTime;

        if (timer > 1 && GameManager.inst.gameRunning)
        {
            timer = 0.0f;
            RaycastHit leftHit;
            if (!Physics.Raycast(leftBunHolder.transform.position, Vector3.down, out leftHit, 0.1f) && Time.time - leftTime > 0.1f)
            {
                leftTime = Time.time;
                AddNewBun(true);
            }

            RaycastHit rightHit;
            if (!Physics.Raycast(rightBunHolder.transform.position, Vector3.down, out rightHit, 0.1f) && Time.time - rightTime > 0.1f)
            {
                rightTime = Time.time;
                AddNewBun(false);
            }
        }

        spewTimer += Time.deltaTime;
        if (overflow && spewTimer > 0.3f)
        {
            spewTimer = 0.0f;
            AddNewBun(Random.Range(0, 2) == 1);
        }
    }

    // Adds a new bun above the TopBunDispenser.
    private void AddNewBun(bool left)
    {
        if (left)
        {
            Instantiate(topBunObj, leftBunHolder.transform.position + (overflow ? new Vector3(Random.Range(0.0f,0.1f), 0, Random.Range(-0.1f,0.1f)) : Vector3.zero),
                Quaternion.Euler(new Vector3(180, transform.eulerAngles.y, 0)), transform);
        }
        else
        {
            Instantiate(topBunObj, rightBunHolder.transform.position + (overflow ? new Vector3(Random.Range(0.0f, 0.1f), 0, Random.Range(-0.1f, 0.1f)) : Vector3.zero),
                Quaternion.Euler(new Vector3(180, transform.eulerAngles.y, 0)), transform);
        }
    }
}
