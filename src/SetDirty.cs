/*
 * Forces the attached Graphic to rebuild its mesh every frame so mesh effects are reapplied; Reset
 * fills the field when the component is added in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetDirty : MonoBehaviour
{
    public Graphic m_graphic;

    void Reset()
    {
        m_graphic = GetComponent<Graphic>();
    }

    void Update()
    {
        m_graphic.SetVerticesDirty();
    }
}
