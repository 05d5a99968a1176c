/*
 * Shows a temporary loading panel found under a given parent and drives its progress slider. The
 * create method makes a new GameObject holding this component, activates the "Panel - Temp" child
 * and makes it fully opaque.
 */
using UnityEngine;

public class UITempLoading : MonoBehaviour {
	public GameObject root;
	
			
	private UISlider sliderLoading;

	public static UITempLoading create(GameObject parent)
	{ 
		GameObject go = new GameObject();
		go.name = "TempLoading";
		
		UITempLoading inst = go.AddComponent<UITempLoading>();
		// Both lookups expect the panel to exist under parent and to contain a child named
		// "Slider".
		inst.root = GenericHelper.FindChildByName(parent,"Panel - Temp");
		inst.root.SetActive(true);
		inst.root.GetComponent<UIPanel>().alpha = 1.0f;
		
		GameObject sl = GenericHelper.FindChildByName(inst.root,"Slider");
		inst.sliderLoading = sl.GetComponent<UISlider>();
		return inst;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	
	/// <summary>
	/// The value goes straight to the NGUI slider, whose fill uses the 0 to 1 range.
	/// </summary>
	public void setProgress(float progressValue)
	{
		sliderLoading.value = progressValue;
	}
	
	/// <summary>
	/// Destroys only the helper GameObject made in create. The panel it activated stays active.
	/// </summary>
	public void DestoryMe()
	{
		Destroy(gameObject);	
	}
}
