/*
 * Rank record parsed from JSON, holding requirements for money, cases opened and clicks. image
 * decodes base64imgData into a texture on first access and caches it, and JsonIgnore keeps it out
 * of serialization.
 */
using System;
using Newtonsoft.Json;
using UnityEngine; 

public class Rank
{
    public string name;
    public string base64imgData;
    private Texture2D _image;
    public int rankId;
    public string rankRequirementsText;
    public float moneyRequirement;
    public int casesOpenedRequirement;
    public uint clicksCountRequirement;

    [JsonIgnore]
    public Texture2D image
    {
        get
        {
            if (_image == null)
            {
                Texture2D texture = new Texture2D(2, 2);
                byte[] imageData = Convert.FromBase64String(base64imgData);
                texture.LoadImage(imageData);
                this._image = texture;
            }

            return _image;
        }
    }
}
