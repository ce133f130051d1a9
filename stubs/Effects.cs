// Stand-in for the outline effect (Outline) and Unity's post-processing stack
// (UnityEngine.PostProcessing.PostProcessingBehaviour and GraphicsUtils): plain components with the
// fields the game sets; nothing is drawn.
using UnityEngine;

public class Outline : MonoBehaviour
{
    public enum Mode { OutlineAll, OutlineVisible, OutlineHidden }
    public Mode OutlineMode;
    public Color OutlineColor = Color.white;
    public float OutlineWidth = 2f;
}

namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour { }

    public static class GraphicsUtils
    {
        public static void Destroy(Object obj) => Object.Destroy(obj);
    }
}
