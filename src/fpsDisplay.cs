using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(Text))]
public class fpsDisplay : MonoBehaviour {


	private class Statics{
		public static readonly Dictionary<int, string> MemoizedFps = new Dictionary<int, string>();
	}

	float runningAvg = 0;
	public float popDisplayTime;
	float popDisplayTimer = 0;
	Color currentColor;
	public Color below10 = Color.red;
	public Color below20 = new Color(1f, 102f / 255f, 0f);
	public Color below30 = Color.yellow;
	public Color noSpikes = Color.grey;
	Text textWidget;
	string fpsText;

	// Use this for initialization
	void Start () {
		currentColor = noSpikes;
		textWidget = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
		// A zero frame time would make 1/dt infinite and poison the running average, so the frame
		// is skipped.
		if (Time.unscaledDeltaTime == 0)
		{
			return;
		}
		float currentFps = 1/Time.unscaledDeltaTime;
		int oldRunningAvg = Mathf.RoundToInt(runningAvg);
		// Each frame moves the average 10% toward the current rate, e.g. 60 avg and 30 now gives
		// 57.
		runningAvg = Mathf.Lerp(runningAvg, currentFps, .1f);
		int round = Mathf.RoundToInt(runningAvg);

		// The text only changes when the rounded average changes; the spike colour and its timer
		// run every frame, so a spike's colour goes back even while the rate holds steady.
		// Strings are cached per integer rate across all instances, so a repeated value reuses one
		// string instead of allocating.
		if (round != oldRunningAvg && !Statics.MemoizedFps.TryGetValue(round, out fpsText))
		{
			fpsText = round.ToString();
			Statics.MemoizedFps.Add(round, fpsText);
		}
		if (Time.unscaledDeltaTime > 0.1f){
			currentColor = below10;
		}
		else if(Time.unscaledDeltaTime > 0.05f)
		{
			currentColor = below20;
		}
		else if(Time.unscaledDeltaTime > 0.0333f)
		{
			currentColor = below30;
		}
		// Any frame over 0.0333s restarts the timer; colour returns to noSpikes only after
		// popDisplayTime of fast frames.
		if (Time.unscaledDeltaTime > 0.0333f)
		{
			popDisplayTimer = 0;
		}
		else
		{
			popDisplayTimer += Time.unscaledDeltaTime;
		}
		if (popDisplayTimer > popDisplayTime)
		{
			currentColor = noSpikes;
		}
		textWidget.color = currentColor;
		textWidget.text = fpsText;
	}
}
