using UnityEngine;

/// <summary>
/// The speed-line screen effect shown while the player dashes: showLine turns its lines on or
/// off.
/// </summary>
public class SpeedLine : MonoBehaviour
{
    public static SpeedLine instance;

    public GameObject lines;

    public bool showLine
    {
        get { return lines.activeSelf; }
        set { lines.SetActive(value); }
    }

    void Awake()
    {
        instance = this;
    }
}
