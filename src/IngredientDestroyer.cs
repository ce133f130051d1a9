/*
 * Destroys any object tagged "Ingredient" that enters this object's trigger collider.
 */
using UnityEngine;

public class IngredientDestroyer : MonoBehaviour
{
    void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.tag == "Ingredient")
        {
            Destroy(col.gameObject);
        }
    }
}
