using UnityEngine;

/// <summary>
/// Helper class to handle some Messenger specific tasks
/// </summary>
public sealed class MessengerHelper : MonoBehaviour
{
    /// <summary>
    /// Kept across scene loads, so OnDisable fires on destruction or quit.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    // Cleanup event listeners
    public void OnDisable()
    {
        Messenger.Cleanup();
    }
}
