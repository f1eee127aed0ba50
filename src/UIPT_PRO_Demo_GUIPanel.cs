/*
 * Sets up the shared GUIAnimSystem and, in standalone player builds, the window size when the
 * panel wakes. Show and Hide pair raycaster toggling with move-in and move-out animations. While
 * the panel is shown, only it takes input; the listed canvases are blocked and can be unblocked
 * when it hides.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIPT_PRO_Demo_GUIPanel : MonoBehaviour
{
    public Canvas[] m_CanvasesToDeactivated;
    public bool m_ReactivateCanvasesWhenFinished = true;

    //////////////////////////////////////////////

    void Awake()
    {
        // Awake runs even when this component is disabled, so this check ensures only an enabled
        // panel changes the shared animation speed and auto-animation settings. The resolution
        // code below runs either way.
        if (enabled)
        {
            GUIAnimSystem.Instance.m_GUISpeed = 4.0f;
            GUIAnimSystem.Instance.m_AutoAnimation = false;
        }

        if (!Application.isEditor)
        {
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                string mSceneName = SceneManager.GetActiveScene().name;

                // The scene name picks the orientation. A name containing "Landscape" gets a
                // 960x600 window, and any other name gets a 540x960 portrait window, both
                // windowed.
                if (mSceneName.Contains("Landscape"))
                {
                    Screen.SetResolution(960, 600, false);
                }
                else
                {
                    Screen.SetResolution(540, 960, false);
                }
            }
        }
    }
    // Use this for initialization

    void Start()
    {

    }

    // Update is called once per frame

    void Update()
    {

    }

    //////////////////////////////////////////////

    public void Show()
    {
        if (m_CanvasesToDeactivated != null && m_CanvasesToDeactivated.Length > 0)
        {
            foreach (Canvas canvas in m_CanvasesToDeactivated)
            {
                GUIAnimSystem.Instance.SetGraphicRaycasterEnable(canvas, false);
            }
        }

        // Input for this panel is switched on before MoveIn starts, after the other canvases were
        // blocked.
        GUIAnimSystem.Instance.SetGraphicRaycasterEnable(gameObject, true);
        GUIAnimSystem.Instance.MoveIn(transform, true);
    }

    public void Hide()
    {
        GUIAnimSystem.Instance.SetGraphicRaycasterEnable(gameObject, false);

        // The listed canvases are unblocked only when m_ReactivateCanvasesWhenFinished is true.
        // Otherwise they stay blocked after Show disabled them.
        if (m_CanvasesToDeactivated != null && m_ReactivateCanvasesWhenFinished && m_CanvasesToDeactivated.Length > 0)
        {
            foreach (Canvas canvas in m_CanvasesToDeactivated)
            {
                GUIAnimSystem.Instance.SetGraphicRaycasterEnable(canvas, true);
            }
        }

        GUIAnimSystem.Instance.MoveOut(transform, true);
    }
}
