/*
 * Inspector attribute that stores the name given to its constructor in a public field.
 */
using UnityEngine;

public class ArrayElementTitleAttribute : PropertyAttribute {

    //The name to use for each element
    public string name;

    public ArrayElementTitleAttribute(string ElementTitleVar)
    {
        name = ElementTitleVar;
    }
}
