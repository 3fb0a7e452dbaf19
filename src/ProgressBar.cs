/*
 * Shows a slider only during frames in which ShowProgess was called, so callers must call it every
 * frame to keep it visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    public Slider slider;
    float sliderUsedTime;

    public void ShowProgess(float current, float max) {
        if (current > max)
            return;
        slider.gameObject.SetActive(true);
        slider.value = current;
        slider.maxValue = max;
        sliderUsedTime = Time.time;
    }

    public void LateUpdate() {
        // Time.time is the same throughout a frame, so a mismatch means no call happened this
        // frame.
        if (sliderUsedTime != Time.time) {
            slider.gameObject.SetActive(false);
        }
    }
}
