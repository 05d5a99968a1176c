/*
 * Runs the battle score HUD: a kill-streak multiplier, praise pop-ups, the aiming sight's hit test
 * and flying reward icons. LateUpdate polls GameScore.Kills each frame and compares it with the
 * last count it saw. It adds the new kills to GameScore.Score, weighted by the current multiplier.
 * HitDetermine moves the sight by GSModuleInput.axisChg and casts a ray through it. The reward
 * methods clone a GoldenNumber template under the Score child and tween each copy to one of three
 * spots in turn.
 */
using UnityEngine;

[AddComponentMenu("UI/GS Module Score")]
public class GSModuleScore : MonoBehaviour {

	/// <summary>
	/// Seconds a streak survives without a kill; it is also the decay step, one multiplier point
	/// lost per 5 s without kills.
	/// </summary>
	private const float d_killTimeout = 5.00f;

	public static GSModuleScore instance;
	public GameObject frontSightParent;
	public float screenWidth = 0.0f;
	public float screenHeight = 0.0f;

	public UILabel m_killCombo;
	public TweenScale m_killTween;
	public UISlider m_comboLeft;
	public UISlider m_comboRight;
	public UILabel m_score;
	public UITexture m_textureGood;
	public TweenScale m_tweenGood;
	public UITexture m_textureNice;
	public TweenScale m_tweenNice;
	public UITexture m_texturePerfect;
	public TweenScale m_tweenPerfect;

	private int d_lastKill = 0;
	private int d_killCombo = 0;
	/// <summary>
	/// Praise counter, separate from d_killCombo. It runs 0..20 and drops back to 10 after 20, so
	/// Perfect repeats every 10 kills after the first.
	/// </summary>
	private int d_complimentCombo = 0;
	private float d_lastKillTime = 0.00f;
	private float d_lastComboTime = 0.00f;
	private bool d_aimEnabled = false;
	private Transform frontSightTF = null;

	/// <summary>
	/// True only after Start has cached the sight transform and aiming was switched on; the setter
	/// also shows or hides the sight object.
	/// </summary>
	public bool enableAim {
		get { return (frontSightTF != null) && d_aimEnabled; }
		set { d_aimEnabled = value; frontSightParent.SetActive(d_aimEnabled); }
	}

	void Awake() {
		instance = this;
	}

	void Start() {
		frontSightTF = frontSightParent.transform;

		if (m_tweenGood != null)
			m_tweenGood.SetOnFinished(OnTweenGood);
		if (m_tweenNice != null)
			m_tweenNice.SetOnFinished(OnTweenNice);
		if (m_tweenPerfect != null)
			m_tweenPerfect.SetOnFinished(OnTweenPerfect);
		m_score.text = string.Format("{0:D1}", 0);

        if (m_killCombo != null)
            m_killCombo.text = "0X";
	}

	/// <summary>
	/// Kills are detected by difference, so several kills in one frame raise the counters only once
	/// but are all scored.
	/// </summary>
	void LateUpdate() {
		int totalKills = GameScore.Kills;
		if (totalKills > d_lastKill) 
        {
			// A kill within 5 s of the previous one extends the praise streak, and the first kill
			// after a gap resets it to 0. Good therefore shows on the third kill in a row (counts
			// 0, 1, 2), Nice on the sixth and Perfect on the eleventh.
			if (Time.time < d_lastKillTime + d_killTimeout)
            {
				++d_complimentCombo;
				// A praise plays only when both its texture and its tween are assigned.
				if (d_complimentCombo == 2 && m_textureGood != null && m_tweenGood != null)
                {
					m_textureGood.enabled = true;
					m_tweenGood.enabled = true;
					m_tweenGood.ResetToBeginning();
					m_tweenGood.PlayForward();
				}
                else if (d_complimentCombo == 5 && m_textureNice != null && m_tweenNice != null)
                {
					m_textureNice.enabled = true;
					m_tweenNice.enabled = true;
					m_tweenNice.ResetToBeginning();
					m_tweenNice.PlayForward();
				}
                else if (d_complimentCombo == 10 && m_texturePerfect != null && m_tweenPerfect != null) 
                {
					m_texturePerfect.enabled = true;
					m_tweenPerfect.enabled = true;
					m_tweenPerfect.ResetToBeginning();
					m_tweenPerfect.PlayForward();
				}
                else if (d_complimentCombo == 20 && m_texturePerfect != null && m_tweenPerfect != null)
                {
                    //20-10每增加10次显示一次
                    d_complimentCombo -= 10;
					m_texturePerfect.enabled = true;
					m_tweenPerfect.enabled = true;
					m_tweenPerfect.ResetToBeginning();
					m_tweenPerfect.PlayForward();
				}
			}
            else
            {
				d_complimentCombo = 0;
			}

			// The multiplier rises only for a kill inside the window and stops at 9; a gap does
			// not reset it, it only decays below.
			if (Time.time < d_lastKillTime + d_killTimeout) 
            {
				++d_killCombo;
				d_killCombo = Mathf.Min(9, d_killCombo);

				if (m_killTween != null) 
				{
					m_killTween.enabled = true;
					m_killTween.ResetToBeginning();
					m_killTween.PlayForward();
				}
			}

			d_lastKillTime = Time.time;
			d_lastComboTime = Time.time;

			// The multiplier is raised before scoring. Example: multiplier 2 rising to 3 with two
			// new kills adds 6 points, while a kill at multiplier 0 adds nothing.
			GameScore.Score += d_killCombo * (totalKills - d_lastKill);
			d_lastKill = totalKills;
		}
        else if (Time.time > d_lastComboTime + d_killTimeout) 
        {
			// d_lastComboTime moves forward by exactly 5 s per step, so a multiplier of 9 takes 45
			// s without kills to reach 0.
			--d_killCombo;
			d_killCombo = Mathf.Max(0, d_killCombo);
			d_lastComboTime += d_killTimeout;
		}

		m_score.text = string.Format("{0:D1}", GameScore.Score);
        if (m_killCombo != null)
            m_killCombo.text = d_killCombo.ToString() + "X";
        if (m_comboLeft != null)
            m_comboLeft.value = d_killCombo / 9.0f;
        if (m_comboRight != null)
            m_comboRight.value = d_killCombo / 9.0f;
	}


	/// <summary>
	/// Finish callbacks registered in Start hide the praise picture and stop its tween until the
	/// next streak mark enables them again.
	/// </summary>
	void OnTweenGood() {
		m_textureGood.enabled = false;
		m_tweenGood.enabled = false;
	}
    void OnTweenNice() {
        m_textureNice.enabled = false;
        m_tweenNice.enabled = false;
    }
    void OnTweenPerfect() {
        m_texturePerfect.enabled = false;
        m_tweenPerfect.enabled = false;
    }


	/// <summary>
	/// Returns false with zeroed outputs when there is no sight or aiming is off. Otherwise it
	/// moves the sight, and it returns true whether or not anything was hit.
	/// </summary>
	public bool HitDetermine(float range, out Vector3 target, out bool ishit) {
        ishit = false;
		target = Vector3.zero;
		if ((frontSightTF == null) || (!d_aimEnabled))
			return false;

		// x is limited to plus or minus half the public screenWidth field, y to half of the real
		// Screen.height; with screenWidth at 0, x is pinned at 0.
		float cx = Mathf.Clamp(frontSightTF.localPosition.x + GSModuleInput.axisChg.x * Screen.width,
			screenWidth * -0.5f, screenWidth * 0.5f);
		float cy = Mathf.Clamp(frontSightTF.localPosition.y + GSModuleInput.axisChg.y * Screen.height,
			Screen.height * -0.5f, Screen.height * 0.5f);
		frontSightTF.localPosition = new Vector3(cx, cy, 0.00f);

		// The sight's screen pixel comes from the UI camera, and the ray is cast from Camera.main
		// through that same pixel.
		Vector3 target_pos = UICamera.mainCamera.WorldToScreenPoint(frontSightTF.position);target_pos.z = 0.00f;
		// Only colliders on layer 10 count as hits.
		int layerMask = 1 << 10;
		Ray ray = UnityEngine.Camera.main.ScreenPointToRay(target_pos);
        ishit = Physics.Raycast(ray, range, layerMask);
		// target is the point at full range along the ray, not the hit point, even when ishit is
		// true.
		target = ray.origin + ray.direction * range;

		return true;
	}

	/// <summary>
	/// Static, so both reward methods and all instances share one cycle: 1 centre, 2 is 220 units
	/// left, 3 is 220 units right, then back to 1.
	/// </summary>
	static int landingSpot = 1;

	public void OnSetRewardNumber(DropData dd)
    {
        GameObject goldenObject = GenericHelper.FindChildByName(this.gameObject, "Score", true);
        GameObject toCopyObj = GenericHelper.FindChildByName(goldenObject, "GoldenNumber", true);
        Vector3 startPos = toCopyObj.transform.position;
		
        // Each reward clones the GoldenNumber template as a new child of Score and starts it at
        // the template's position.
        GameObject createObj = NGUITools.AddChild(goldenObject,toCopyObj);
        createObj.SetActive(true);
        UISprite uisp = createObj.GetComponent<UISprite>();
        uisp.spriteName = dd.picture;

        // This default applies only if landingSpot is outside 1..3, and the cycle below never
        // produces such a value.
        Vector3 getToPos = new Vector3(this.transform.position.x, this.transform.position.y + 100, this.transform.position.z);
        if (landingSpot == 1)
        {
            getToPos = new Vector3(base.transform.position.x, base.transform.position.y + 100, this.transform.position.z);
			++landingSpot;
        }
        else if (landingSpot == 2)
        {
            getToPos = new Vector3(base.transform.position.x - 220, base.transform.position.y + 100, this.transform.position.z);
			++landingSpot;
        }
        else if (landingSpot == 3)
        {
            getToPos = new Vector3(base.transform.position.x +220, base.transform.position.y + 100, this.transform.position.z);
			landingSpot=1;
        }
		
        createObj.transform.position = startPos;
		// The move takes 1.5 s and then calls OnRewardFinish on this object.
		iTween.MoveTo(createObj, iTween.Hash("position", getToPos, "time", 1.5f, "islocal", true,
			"oncompletetarget", transform.gameObject, "oncomplete", "OnRewardFinish"));
    }
    /// <summary>
    /// Same as OnSetRewardNumber, but the spots are 150 rather than 100 units above this object.
    /// </summary>
    public void OnSetRewardNumberStar(DropData dd)
    {
        GameObject goldenObject = GenericHelper.FindChildByName(this.gameObject, "Score", true);
        GameObject toCopyObj = GenericHelper.FindChildByName(goldenObject, "GoldenNumber", true);
        Vector3 startPos = toCopyObj.transform.position;
		
        GameObject createObj = NGUITools.AddChild(goldenObject,toCopyObj);
        createObj.SetActive(true);
        UISprite uisp = createObj.GetComponent<UISprite>();
        uisp.spriteName = dd.picture;

        Vector3 getToPos = new Vector3(this.transform.position.x, this.transform.position.y + 100, this.transform.position.z);
        if (landingSpot == 1)
        {
            getToPos = new Vector3(base.transform.position.x, base.transform.position.y + 150, this.transform.position.z);
			++landingSpot;
        }
        else if (landingSpot == 2)
        {
            getToPos = new Vector3(base.transform.position.x - 220, base.transform.position.y + 150, this.transform.position.z);
			++landingSpot;
        }
        else if (landingSpot == 3)
        {
            getToPos = new Vector3(base.transform.position.x +220, base.transform.position.y + 150, this.transform.position.z);
			landingSpot=1;
        }
		
        createObj.transform.position = startPos;
		iTween.MoveTo(createObj, iTween.Hash("position", getToPos, "time", 1.5f, "islocal", true,
			"oncompletetarget", transform.gameObject, "oncomplete", "OnRewardFinish"));
    }
	
    /// <summary>
    /// Switches off the TweenAlpha of the object that FindChildByName returns for GoldenNumber,
    /// then hides that object.
    /// </summary>
    void OnRewardFinish()
    {
        GameObject goldenNumber = GenericHelper.FindChildByName(transform.gameObject, "GoldenNumber", true);
        goldenNumber.GetComponent<TweenAlpha>().enabled = false;
        goldenNumber.SetActive(false);
    }
}
