using UnityEngine;

/// <summary>
/// Scene switching for the menu screens and their buttons.
/// </summary>
public class MenuManager : MonoBehaviour
{
    public void LoadScene(string sceneName)
    {
        Application.LoadLevel(sceneName);
    }
}
