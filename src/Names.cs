/*
 * Builds a random name by joining one random string from first with one from second, giving 6 × 8
 * = 48 possible results.
 */
using UnityEngine;

public class Names : MonoBehaviour
{
    public static string[] first = { "Zor", "Blar", "Kor", "Bor", "Zar", "Tor" };
    public static string[] second = { "k", "g", "t", "krah", "tra", "kro", "tro", "trin" };

    public static string GetRandomName()
    {
        string name = first[Random.Range(0, first.Length)];
        name += second[Random.Range(0, second.Length)];

        return name;
    }
}
