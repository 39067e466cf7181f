/*
 * Screen holding two Text fields, downloadText and descriptionText, for other code to set; its
 * Update is empty.
 */
using UnityEngine.UI;
using UnityEngine;

public class DownloadVC : FMGUIViewController<DownloadVC>
{
    public override string ResourceName
    {
        get { return "DownloadVC"; }
    }

    public Text downloadText;
    public Text descriptionText;

    void Update()
    {
        
    }
}
