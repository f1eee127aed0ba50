/*
 * Keeps the Canvas on this object tied to a camera. On Awake, Start and then every frame, if the
 * canvas has no worldCamera, it scans all cameras and assigns one that sits on the "Ignore
 * Raycast" layer.
 */
using UnityEngine;

// Fixing result camera for sceen space camera
public class UIPT_PRO_BGFindCanvas : MonoBehaviour
{
	Canvas m_Canvas;
	///////////////////////////////////////////

	void Awake ()
	{
		if ( m_Canvas == null )
		{
			m_Canvas = gameObject.GetComponent<Canvas> ();
		}
		
		if( m_Canvas != null && m_Canvas.worldCamera == null )
		{
			FindCamera ();
		}
	}

	// Use this for initialization
	void Start ()
	{
		if ( m_Canvas == null )
		{
			m_Canvas = gameObject.GetComponent<Canvas> ();
		}
		
		if( m_Canvas != null && m_Canvas.worldCamera == null )
		{
			FindCamera ();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( m_Canvas != null && m_Canvas.worldCamera == null )
		{
			FindCamera ();
		}
	}

	void FindCamera ()
	{
		Camera[] cameras = FindObjectsOfType <Camera> ();
		foreach ( Camera camera in cameras )
		{
            // The loop does not stop at the first match, so when several cameras are on that layer
            // the last one found wins. If none match, worldCamera stays null and Update retries on
            // the next frame.
            if ( camera.gameObject.layer == LayerMask.NameToLayer ("Ignore Raycast") )
			{
                m_Canvas.worldCamera = camera;
			}
		}
	}
}
