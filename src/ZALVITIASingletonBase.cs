using UnityEngine;

/// <summary>
/// One live T: the one in the scene, else one instantiated from the Resources prefab that
/// ResourceName names. A null ResourceName means the object is only found in the scene.
/// </summary>
public abstract class ZALVITIASingletonBase<T> : MonoBehaviour where T : ZALVITIASingletonBase<T>, new()
{
    private static T _instance;

    public abstract string ResourceName { get; }

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            if (_instance == null)
            {
                // A bare T is enough to read the resource name.
                string resourceName = new T().ResourceName;
                if (resourceName != null)
                {
                    _instance = ((GameObject)Instantiate(Resources.Load(resourceName))).GetComponent<T>();
                }
            }
            return _instance;
        }
    }
}
