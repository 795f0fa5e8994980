/*
 * Shows loading progress: each Update writes LoadingPercent, which other code sets, to the label
 * and the progress slider.
 */
using UnityEngine;

class LoadingFrame : BaseFrame {
	
	public LoadingFrame()
		: base(FrameID.LOADING_FRAME, "LoadingFrame") {
	}
	
	private LoadingFrameNGUI Script {
		get {
			return FrameObj ? FrameObj.GetComponent<LoadingFrameNGUI>() : null;
		}
	}
	
	public float LoadingPercent {
		get;
		set;
	}
	
	public override void Update() {
		base.Update();
		if (Script != null) {
			// The "0%" format multiplies by 100, so 0.45 shows as "45%".
			Script.LoadingLabel.text = "Loading...[" + LoadingPercent.ToString("0%") + "]";
			Script.ProgressBarSlider.sliderValue = LoadingPercent;
		}
	}
}
