using System.Collections;
using UnityEngine;

/// <summary>
/// The menu background behind the role model: it shows the selected role's picture
/// (GameRuntimeData.currentSelectPeople) and cross-fades when the role changes.
/// </summary>
public class Background : MonoBehaviour
{
    public static Background share;

    /// <summary>Seconds for each half of the fade.</summary>
    public float fadeTime = 0.5f;

    private UISprite sprite;

    void Awake()
    {
        share = this;
        sprite = GetComponent<UISprite>();
    }

    public void SetBackGround()
    {
        // One sprite a role: role 0 shows "BG_Role0".
        sprite.spriteName = "BG_Role" + GameRuntimeData.currentSelectPeople;
    }

    /// <summary>
    /// Run by the caller's StartCoroutine: fades out, switches to the selected role's background and
    /// fades back in.
    /// </summary>
    public IEnumerator OnChangeBackGround()
    {
        for (float t = 0; t < fadeTime; t += Time.deltaTime)
        {
            sprite.alpha = 1f - t / fadeTime;
            yield return null;
        }

        SetBackGround();

        for (float t = 0; t < fadeTime; t += Time.deltaTime)
        {
            sprite.alpha = t / fadeTime;
            yield return null;
        }
        sprite.alpha = 1f;
    }
}
