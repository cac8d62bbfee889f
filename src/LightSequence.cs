/*
 * Animates a row of emissive lights as a moving pattern. Every interval seconds, every spacing-th
 * renderer, counted from a rotating offset, gets the secondary colour and the rest get the primary
 * colour. Colours are written through one shared MaterialPropertyBlock rather than by editing
 * materials.
 */
using System.Collections;
using UnityEngine;

public class LightSequence : MonoBehaviour
{
    private static readonly int Emission = Shader.PropertyToID("_Emission");

    [SerializeField]
    [ColorUsage(false, true)]
    private Color primaryColor;
    [SerializeField]
    [ColorUsage(false, true)]
    private Color secondaryColor;

    [SerializeField]
    private float interval = 0.5f;

    /// <summary>
    /// Values of 1 or less keep every light on the primary colour, with no moving pattern.
    /// </summary>
    [SerializeField]
    private int spacing = 1;

    [Space]
    [SerializeField]
    private Renderer[] lightsRenderers;

    private int currentIndex;
    private MaterialPropertyBlock propertyBlock;
    /// <summary>
    /// Built once in Awake, so changing interval afterwards has no effect.
    /// </summary>
    private WaitForSeconds waitInterval;

    private void Awake()
    {
        propertyBlock = new MaterialPropertyBlock();

        for (int i = 0; i < lightsRenderers.Length; i++)
        {
            SetEmissionColor(lightsRenderers[i], primaryColor);
        }

        waitInterval = new WaitForSeconds(interval);

        StartCoroutine(LightSequenceCoroutine());
    }

    private IEnumerator LightSequenceCoroutine()
    {
        while (true)
        {
            yield return waitInterval;

            ToggleNextLight();
        }
    }

    private void ToggleNextLight()
    {
        if (spacing <= 1)
        {
            for (int i = 0; i < lightsRenderers.Length; i++)
            {
                SetEmissionColor(lightsRenderers[i], primaryColor);
            }

            return;
        }

        int numberOfRenderer = lightsRenderers.Length;

        for (int i = 0; i < numberOfRenderer; i++)
        {
            // Example with 6 renderers, spacing 3 and currentIndex 1: i = 0 and i = 3 map to
            // renderers 1 and 4, which get the secondary colour; the next step shifts them to
            // renderers 2 and 5.
            int rendererId = (i + currentIndex) % numberOfRenderer;

            Color color = i % spacing == 0 ? secondaryColor : primaryColor;

            SetEmissionColor(lightsRenderers[rendererId], color);
        }


        currentIndex = (currentIndex + 1) % numberOfRenderer;
    }

    private void SetEmissionColor(Renderer targetRenderer, Color color)
    {
        // Reading the renderer's current block first keeps any other per-renderer properties
        // already set on it.
        targetRenderer.GetPropertyBlock(propertyBlock);
        propertyBlock.SetColor(Emission, color);
        targetRenderer.SetPropertyBlock(propertyBlock);
    }
}
