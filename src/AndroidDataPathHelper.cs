using UnityEngine;

public static class AndroidDataPathHelper
{
    /// <summary>The folder the game saves into.</summary>
    public static string persistentDataPathInternal
    {
        get { return Application.persistentDataPath; }
    }
}
