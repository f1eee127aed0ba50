/*
 * Pulses a UI element's scale between its starting local scale and that scale times Size, at Speed
 * units per second. Unless Endless is set, it switches itself off during setup and runs only after
 * Pulse5 or SinglePulse; disabling it restores the starting scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScaler : MonoBehaviour
{
	public float Size = 0.1f;
	public float Speed = 2.0f;

	Image IMG;
	Transform TR;

	Vector3 ls;

	bool S;

	public bool Endless;

	float tim;

	public bool SinglePulseBool;
	bool Pulse_5;
	bool Pulse_Single;

	public bool Shrink;

	float DistanceToStart;
	float DistanceToSize;

	private void Awake()
	{
		Setup();
	}

	bool SetupDone;

	void Setup()
	{
		if (!SetupDone)
		{
			TR = transform;
			IMG = GetComponent<Image>();
			ls = transform.localScale;

			if (!Endless)
				enabled = false;

			SetupDone = true;
		}
	}

	void Update()
	{
		if (Shrink)
			TR.localScale = Vector3.MoveTowards(TR.localScale, ls, Time.deltaTime * Speed);
		else
			TR.localScale = Vector3.MoveTowards(TR.localScale, ls * Size, Time.deltaTime * Speed);

		DistanceToStart = Vector3.Distance(TR.localScale, ls);
		DistanceToSize = Vector3.Distance(TR.localScale, ls * Size);

		// Direction flips within 0.025 of either end. With Size 0.1 on a unit scale, the scale
		// shrinks toward 0.1 per axis, then grows back toward 1.
		if (DistanceToStart < 0.025f)
			Shrink = false;

		if (DistanceToSize < 0.025f)
			Shrink = true;

		if (Pulse_5)
		{
			tim += Time.deltaTime;

			// Five seconds alone does not end the pulse; it stops only once the scale is also back
			// near the start.
			if (tim > 5 && DistanceToStart < 0.025f)
			{
				tim = 0;
				TR.localScale = ls;
				enabled = false;
			}
		}

		if (Pulse_Single)
		{
			if (DistanceToSize < 0.025f)
				SinglePulseBool = true;

			if (SinglePulseBool && DistanceToStart < 0.025f)
			{
				TR.localScale = ls;
				Pulse_Single = false;
				SinglePulseBool = false;
				enabled = false;
			}
		}
	}

	public void Pulse5()
	{
		Setup();

		if (TR == null)
			TR = transform;

		TR.localScale = ls;
		Pulse_5 = true;
		tim = 0;
		enabled = true;
	}

	public void SinglePulse()
	{
		Setup();

		if (TR == null)
			TR = transform;

		TR.localScale = ls;
		Pulse_Single = true;
		tim = 0;
		enabled = true;
	}

	private void OnDisable()
	{
		TR.localScale = ls;
	}
}
