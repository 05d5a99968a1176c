using UnityEngine;

/// <summary>
/// Destroys its own object when the alpha tween finishes. It is used for score pop-ups that fade
/// out.
/// </summary>
public class GSScoreDestroy : MonoBehaviour {

   
    private TweenAlpha scoreTween;
	// Use this for initialization
	void Start () {
        scoreTween = GetComponent<TweenAlpha>();
        scoreTween.SetOnFinished(TweenFinish);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void TweenFinish()
    {
        DestroyObject(gameObject);
    }
}
