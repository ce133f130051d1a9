/*
 * Shows customer orders in a fixed set of on-screen slots. SetNewOrder fills the first slot whose
 * beingUsed flag is false, writing the customer's name, a lightened colour swatch and one
 * ingredient sprite per entry, then plays the appear animation. RemoveOrder clears that flag for
 * the customer's slot and plays the disappear animation. A delayed coroutine hides the container
 * only if the slot was not claimed again in the meantime.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

// The class that contains the orders.
public class OrderScreenUI : MonoBehaviour
{
    [Header("Orders")]
    public OrderUI[] orderUIs;

    public static OrderScreenUI ui;

    private void Awake()
    {
        ui = this;
    }

    // Disables all the orders at the very beginning of the game.
    private void Start()
    {
        for (int i = 0; i < orderUIs.Length; i++)
        {
            orderUIs[i].containerObject.SetActive(false);
        }
    }

    // Sets a new order in the first unused order slot.
    public void SetNewOrder(Customer customer)
    {
        // If every slot is in use, the loop ends without showing the order.
        for (int i = 0; i < orderUIs.Length; i++)
        {
            if (!orderUIs[i].beingUsed)
            {
                OrderUI order = orderUIs[i];
                order.containerObject.SetActive(true);
                order.beingUsed = true;
                order.customer = customer;
                order.name.text = customer.displayName;
                order.icon.color = customer.visualColour;
                // Lifts each channel of the customer colour by 0.1 and forces full opacity, so
                // (0.5, 0.2, 0.3, 0.8) becomes (0.6, 0.3, 0.4, 1).
                order.icon.color = new Color(order.icon.color.r + 0.1f, order.icon.color.g + 0.1f, order.icon.color.b + 0.1f, 1);
                for (int x = 0; x < order.ingredients.Length; x++)
                {
                    if (x < customer.desiredBurger.Count)
                    {
                        order.ingredients[x].color = Color.white;
                        order.ingredients[x].enabled = true;
                        order.ingredients[x].sprite = customer.desiredBurger[x].icon;
                    }
                    else
                    {
                        // Slots beyond the burger's ingredient count are made transparent rather
                        // than disabled. Their enabled state stays as it was.
                        order.ingredients[x].color = Color.clear;
                    }
                }
                order.anim.Play("OrderAppearAnim");
                break;
            }
        }
    }

    // Removes an order and indicates that the order is not being used.
    public void RemoveOrder(Customer customer)
    {
        // There is no break, so every in-use slot holding this customer is released.
        for (int i = 0; i < orderUIs.Length; i++)
        {
            if (orderUIs[i].beingUsed && orderUIs[i].customer == customer)
            {
                orderUIs[i].beingUsed = false;
                orderUIs[i].anim.Play("OrderDisappearAnim");
                StartCoroutine(DisableOrder(orderUIs[i]));
            }
        }
    }

    private IEnumerator DisableOrder(OrderUI order)
    {
        // The 0.2 s wait lets the disappear animation play before the container is hidden.
        yield return new WaitForSeconds(0.2f);

        // A SetNewOrder call during the wait can set beingUsed again, and this check keeps that
        // new order visible.
        if (!order.beingUsed)
            order.containerObject.SetActive(false);
    }
}

// Contains the data for the UI of one of the orders.
[System.Serializable]
public class OrderUI
{
    public GameObject containerObject;
    public Customer customer;
    public Text name;
    public Image icon;
    public Image[] ingredients;
    public Animation anim;
    public bool beingUsed;
}
