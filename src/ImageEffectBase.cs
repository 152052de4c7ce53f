using UnityEngine;

[AddComponentMenu("")] // Hide in menu
[RequireComponent(typeof(Camera))]
public class ImageEffectBase : MonoBehaviour
{
    /// Provides a shader property that is set in the inspector
    /// and a material instantiated from the shader
    public Shader shader;
    private Material m_Material;

    protected virtual void Start()
    {
        // Disable the image effect if the shader can't
        // run on the users graphics card
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }

        // Without a usable shader no material can be built, so the effect turns itself off.
        if (!shader || !shader.isSupported)
            enabled = false;
    }

    protected Material material
    {
        get
        {
            // Built lazily on first access; HideAndDontSave keeps it out of the scene, so
            // OnDisable destroys it.
            if (m_Material == null)
            {
                m_Material = new Material(shader);
                m_Material.hideFlags = HideFlags.HideAndDontSave;
            }
            return m_Material;
        }
    }

    protected virtual void OnDisable()
    {
        if (m_Material)
            DestroyImmediate(m_Material);
    }
}
