using UnityEngine;
using Evdarel.Monetization;

public class SaveLoadUIWrapper : MonoBehaviour {
	/// <summary>
	/// CONTINUE shares the load button but runs the continue path, which may show an ad first.
	/// </summary>
	public enum BtnState {LOAD, SAVE, CONTINUE};
	public BtnState state;
	public tk2dUIItem loadBtn;
	public tk2dUIItem saveBtn;

	public void OnEnable()
	{
		// The load button checks slot 2, the slot it loads, and continue slot 0; save is wired even
		// when nothing is saved yet, since it makes the first save.
		if(state == BtnState.SAVE || SaveLoad.HasSaveGame(state == BtnState.LOAD ? 2 : SaveLoad.CONTINUE_SLOT)){

            if (loadBtn != null)
            {
                loadBtn.transform.GetChild(0).GetComponent<tk2dSprite>().color = Color.white;
                loadBtn.GetComponentInChildren<tk2dTextMesh>().color = Color.white;

                loadBtn.OnClick += HandleLoad;
                loadBtn.gameObject.SetActive(state == BtnState.LOAD || state == BtnState.CONTINUE);
            }

            if (saveBtn != null) {
			    saveBtn.OnClick += HandleSave;
			    saveBtn.gameObject.SetActive(state == BtnState.SAVE);
		    }
		}else if(loadBtn != null){
			Color c = Color.white;
			c.a=0.5f;

			loadBtn.GetComponentInChildren<tk2dTextMesh>().color=c;
			loadBtn.transform.GetChild(0).GetComponent<tk2dSprite>().color=c;
		}
	}

	/// <summary>
	/// Removes the handlers OnEnable added, so they don't pile up on each enable.
	/// </summary>
	public  void OnDisable(){
		if(loadBtn!=null){
			loadBtn.OnClick-=HandleLoad;
		}
		if(saveBtn!=null){
			saveBtn.OnClick-= HandleSave;
		}
	}

	private void HandleLoad()
	{
		Debug.LogWarning("handle load now");

        if (state != BtnState.CONTINUE)
        {
            SaveLoad.Load(2);
        }
        else
        {
            if (AdForGain.Instance.AdsEnabled)
            {
                AdForGain.Instance.Do_ContinueGame();
            }
            else
            {
                SaveLoad.Continue();
            }
        }
    }

	private void HandleSave()
	{
		Debug.LogWarning("handle save now");
		// NaN is passed as the second argument on every menu save.
		SaveLoad.Save(2,float.NaN);
	}
}
