/*
 * Shows a progress value clamped to 0 to 100 by setting the bar image's width to that share of
 * this object's width, which is read in Awake. It also writes a one-decimal percent label when one
 * is set.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    public Image progressBarImage;
    public Text progressText;
    private float originalSize;

    void Awake()
    {
        originalSize = transform.GetComponent<RectTransform>().rect.width;
    }

    public virtual void UpdateProgress(float progress)
    {
        progress = Mathf.Clamp(progress, 0, 100);

        // A 300-wide bar at 42.5 gets width 127.5 and the label "42.5%", while 130 is clamped to
        // 100.
        float percent = originalSize*(progress/100);

        if (progressText != null)
        {
            progressText.text = String.Format("{0:0.0}%",progress);
        }      
        
        progressBarImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, percent);
    }
}
