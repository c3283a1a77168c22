/*
 * Countdown display. Update fills an Image by elapsed time over Duration and hides its GameObject
 * once the fill is full. Disabling the object runs the pending callback once. SetOn restarts the
 * countdown with a new duration and callback.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 倒计时画图.
/// </summary>
public class CircleTimerGraphic : MonoBehaviour
{
	public float Duration = 1f;
	[SerializeField]
	Image graphic;
	float starttime;
	static CircleTimerGraphic singleton;
	System.Action onFinished;

	public static CircleTimerGraphic Instance => singleton;

	// Start is called before the first frame update
	void Start()
	{
		// Start always takes over the static instance, while OnEnable only fills it when it is
		// empty.
		singleton = this;
	}

	private void OnEnable()
	{
		if (!singleton)
		{
			singleton = this;
		}
		this.starttime = Time.time;
	}

	private void OnDestroy()
	{
		singleton = null;
	}

	// Update is called once per frame
	void Update()
	{
		float fill = (Time.time - starttime) / this.Duration;
		graphic.fillAmount = fill;
		if (fill >= 1f)
		{
			this.gameObject.SetActive(false);
		}
	}

	public void OnDisable()
	{
		onFinished?.Invoke();
		onFinished = null;
	}

	/// <summary>
	/// Any earlier callback runs first, so a countdown that gets replaced still reports completion.
	/// A duration of zero or less means one second; for example, SetOn(2) at time 10 hides at time
	/// 12.
	/// </summary>
	public void SetOn(float duration = -1f, System.Action callback = null)
	{
		System.Action previous = onFinished;
		onFinished = null;
		previous?.Invoke();
		if (duration <= 0) Duration = 1;
		else Duration = duration;
		this.onFinished = callback;
		// Set here as well, because OnEnable does not run again if the object is already active.
		this.starttime = Time.time;
		gameObject.SetActive(true);
	}
}
