/*
 * Shows one of two icons for a single health point. isShowed starts false, so Start's ShowIcon
 * takes effect, and calls that match the current state do nothing.
 */
using UnityEngine;

public class HealthPoint : MonoBehaviour
{
    public GameObject showedIcon;
    public GameObject hidedIcon;

    private bool isShowed;

    // Use this for initialization
    void Start()
    {
        ShowIcon();
    }

    public void ShowIcon()
    {
        if (isShowed) return;
        SetIcon(true);
    }

    public void HideIcon()
    {
        if (!isShowed) return;
        SetIcon(false);
    }

    void SetIcon(bool value)
    {
        showedIcon.SetActive(value);
        hidedIcon.SetActive(!value);

        isShowed = value;
    }
}
