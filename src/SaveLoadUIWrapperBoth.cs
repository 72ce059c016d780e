/*
 * Wires a save button that always shows and a load button that shows only when slot 2 holds a
 * save; both act on slot 2. After a save, the load button appears. loadRegistered keeps HandleLoad
 * subscribed at most once, whether it was added on enable or after a save, and OnDisable removes
 * it only when it was added.
 */
using UnityEngine;

public class SaveLoadUIWrapperBoth : MonoBehaviour {
	public tk2dUIItem loadBtn;
	public tk2dUIItem saveBtn;
	private bool loadRegistered;

	public void OnEnable()
	{
		if(loadBtn!=null){
			if(SaveLoad.HasSaveGame(2)){
				Debug.Log("Found Savegame");
				loadBtn.OnClick += HandleLoad;
				loadBtn.gameObject.SetActive(true);
				loadRegistered = true;
			}else{
				loadBtn.gameObject.SetActive(false);
			}
		}

		if(saveBtn!=null){
			saveBtn.OnClick += HandleSave;
			saveBtn.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Removes the handlers OnEnable added, so they don't pile up on each enable.
	/// </summary>
	public  void OnDisable(){
		if(loadBtn!=null && loadRegistered){
			loadBtn.OnClick-=HandleLoad;
			loadRegistered = false;
		}
		if(saveBtn!=null){
			saveBtn.OnClick-= HandleSave;
		}
	}

	private void HandleLoad()
	{
		SaveLoad.Load(2);
	}

	private void HandleSave()
	{
		SaveLoad.Save(2,float.NaN);
		if(loadBtn!=null){
			if(!loadRegistered){
				loadBtn.OnClick += HandleLoad;
				loadRegistered = true;
			}
			loadBtn.gameObject.SetActive(true);
		}
	}
}
