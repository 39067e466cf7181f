/*
 * Holds base64 case and key icons for JSON and decodes each into a Texture2D on first access, then
 * caches it. The texture properties are JsonIgnore, so only the strings are serialized.
 */
using UnityEngine;
using Newtonsoft.Json;
using System;

public class Icons
{
	public string base64CaseIcon;
	public string base64KeyIcon;

	private Texture2D _keyIconImage;
	[JsonIgnore]
	public Texture2D KeyIconImage {
		get {
			if(_keyIconImage == null){
				var tempImg = new Texture2D (2, 2);
				byte[] b64bytes = Convert.FromBase64String (base64KeyIcon);
				tempImg.LoadImage (b64bytes);
				_keyIconImage = tempImg;
			}
			return _keyIconImage;
		}
		// Assigning any value only clears the cache, so the next get decodes base64KeyIcon again.
		set {
			_keyIconImage = null;
		}
	}

	private Texture2D _caseIconImage;
	
	[JsonIgnore]
	public Texture2D CaseIconImage {
		get {
			if(_caseIconImage == null){
				var tempImg = new Texture2D (2, 2);
				byte[] b64bytes = Convert.FromBase64String (base64CaseIcon);
				tempImg.LoadImage (b64bytes);
				_caseIconImage = tempImg;
			}
			return _caseIconImage;
		}
	}
}
