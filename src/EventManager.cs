/*
 * Exposes one static event that broadcasts a dropped item's GameObject to listeners.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventManager : MonoBehaviour
{
    public static UnityEventItemDropped onItemDropped = new UnityEventItemDropped();
}
[System.Serializable]
public class UnityEventItemDropped : UnityEvent<GameObject>
{ }
