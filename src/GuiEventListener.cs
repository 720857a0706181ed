using UnityEngine;

public class GuiEventListener : MonoBehaviour
{
    /// <summary>
    /// Holds the TextMeshProHelper, whose score callbacks the tweens find here by name.
    /// </summary>
    public GameObject ScriptGameObjectGameCenter;
    public Transform TxtLevelUp, TxtLevelUpSubTextTitle;
}
