using UnityEngine;

/// <summary>
/// Black mask overlay of the battle HUD (GSPanelMain.m_maskBlack).
/// </summary>
public class GSMaskBlack : MonoBehaviour
{
}
