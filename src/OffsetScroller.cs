/*
 * Scrolls a material's main texture sideways at a speed made of its own scrollSpeed plus the
 * current level's speed, stops while the game is paused and writes the saved offset back when
 * disabled.
 */
using UnityEngine;
using Assets.Scripts.Main;

public class OffsetScroller : MonoBehaviour
{
    public float scrollSpeed;

    Vector2 savedOffset;

    Material RenderMaterial;

    // Use this for initialization
    void Start()
    {
        // sharedMaterial is used, so the offset change shows on every renderer that uses this
        // material.
        RenderMaterial = transform.GetComponent<Renderer>().sharedMaterial;
        savedOffset = RenderMaterial.GetTextureOffset("_MainTex");
    }

    // Update is called once per frame
    void Update()
    {
        if (GameController.IsGamePaused()) return;

        // The offset comes from total time, not from steps added per frame, and wraps to 0..1. For
        // example, time 10 and a speed sum of 2 give 0.49.
        savedOffset.x = Mathf.Repeat(Time.time * (scrollSpeed + GameController.CurrentLevel.GetSpeed()) * 0.0245f, 1);

        Vector2 offset = new Vector2(savedOffset.x, savedOffset.y);
        RenderMaterial.SetTextureOffset("_MainTex", offset);
    }

    void OnDisable()
    {
        // Leaves the material at the last offset computed.
        RenderMaterial.SetTextureOffset("_MainTex", savedOffset);
    }
}
