// Stand-in for the GUIAnimSystem UI animation asset: no animation; MoveIn shows, MoveOut hides, and
// SetGraphicRaycasterEnable switches an object's GraphicRaycaster.
using UnityEngine;
using UnityEngine.UI;

public class GUIAnimSystem
{
    static GUIAnimSystem instance;
    public static GUIAnimSystem Instance => instance ??= new GUIAnimSystem();

    public float m_GUISpeed = 1f;
    public bool m_AutoAnimation = true;

    public void SetGraphicRaycasterEnable(Canvas canvas, bool enable)
    {
        if (canvas != null) SetGraphicRaycasterEnable(canvas.gameObject, enable);
    }

    public void SetGraphicRaycasterEnable(GameObject go, bool enable)
    {
        if (go == null) return;
        GraphicRaycaster raycaster = go.GetComponent<GraphicRaycaster>();
        if (raycaster != null) raycaster.enabled = enable;
    }

    public void MoveIn(Transform t, bool withChildren) { t.gameObject.SetActive(true); }
    public void MoveOut(Transform t, bool withChildren) { t.gameObject.SetActive(false); }
}
