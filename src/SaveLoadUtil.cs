/*
 * Nations and alliances are saved by name or enum value rather than by reference, and on load they
 * are resolved against the live game. Lists are stored as a key.count entry followed by key.0,
 * key.1 and so on, and read back in that layout. Also moves the globe textures and pending pact
 * requests into and out of SaveData, and resets the scene before a load.
 */
using UnityEngine;
using Models;
using System.Linq;
using FirstStrike.Player;
using System.Runtime.Serialization;
using AllianceName = Models.UsedAlliances.AllianceName;
using AI;
using AI.Subcommandante;

public static class SaveLoadUtil {
	public static void WriteNationName(NationModel nm,SerializationInfo info,string key){
		// An empty string marks a missing nation, and GetNationByName(string) maps it back to
		// null.
		info.AddValue(key,nm == null? string.Empty: nm.NationName);
	}
	
	public static NationModel GetNationByName(SerializationInfo info,string key){
		return GetNationByName(info.GetString(key));
	}

	public static void WriteAllianceNamesList(System.Collections.Generic.List<AllianceModel> alliances, SerializationInfo info, string key)
	{
		info.AddValue(key+".count", alliances.Count);
		for (int i = 0; i < alliances.Count; i++) {
			WriteAllianceName(alliances[i],info,key+"."+i);
		}
	}


	public static System.Collections.Generic.List<AllianceModel> GetAllianceByNameList(SerializationInfo info, string key)
	{
		// The count is written as an int but read with GetInt16, which converts it to a short; a
		// count above 32767 cannot be read back. For example, three alliances under the key
		// "allies" are stored as allies.count=3, then allies.0, allies.1 and allies.2.
		int count = info.GetInt16(key+".count");
		var aList = new System.Collections.Generic.List<AllianceModel>(count);
		for (int i=0; i<count; i++) {
			aList.Add(GetAllianceByName(info,key+"."+i));
		}
		return aList;
	}


	public static void WriteNationNamesList(System.Collections.Generic.List<NationModel> nm,SerializationInfo info,string key){
		info.AddValue(key+".count",nm.Count);
		for(int i =0; i<nm.Count;i++){
			WriteNationName(nm[i],info,key+"."+i);
		}
	}
	
	public static System.Collections.Generic.List<NationModel> GetNationByNameList(SerializationInfo info,string key){
		int count = info.GetInt16(key+".count");
		var nList = new System.Collections.Generic.List<NationModel>(count);
		for(int i = 0; i<count;i++){
			nList.Add(GetNationByName(info,key+"."+i));
		}
		return nList;
	}
	
	public static NationModel GetNationByName(string nName){
		if(nName==null || nName==string.Empty){
			return null;
		}else{
			// The name must match a nation view in the current scene; names are compared exactly,
			// and the first match wins.
			return GameView.GetAllNationViews().FirstOrDefault(nw=>nw.GetModel().NationName == nName).GetModel();
		}
	}
	public static void WriteAllianceName(AllianceModel am,SerializationInfo info,string key){
		// The literal 0 converts to the enum, so a null alliance is stored as the AllianceName
		// whose value is 0.
		info.AddValue(key,am == null? 0: am.Name);
	}
	
	public static AllianceModel GetAllianceByName(SerializationInfo info,string key){
		return GetAllianceByName((AllianceName)info.GetValue(key,typeof(AllianceName)));
	}
	
	public static AllianceModel GetAllianceByName(AllianceName aName){
		if(aName == AllianceName.NULL){
			return null;
		}else{
			return Shell.Instance.Game.View.GetAlliance(aName);
		}
	}
	
	/// <summary>
	/// For an AI alliance this returns its minister of the given kind; for any other alliance it
	/// returns null. nation and its Alliance must be non-null.
	/// </summary>
	public static Agent getAgent(NationModel nation, Ministers minister){
		Agent a = null;
		if(nation.Alliance.IsAI){
			AIPlayer ap = (AIPlayer)nation.Alliance.GetPlayer();
			a = ap.AI.getMinister(minister);
		}
		return a;
	}

	/// <summary>
	/// The globe's textures as the satellite painted them (WriteTextureColor's, LookUpTextureColor's
	/// and the globe's own, one texture in this scene) and the pact requests not yet answered.
	/// </summary>
	internal static void WritePaintAndRequests(SaveData data){
		// The scene must contain a WriteTextureColor with a LookUpTextureColor and a Renderer on
		// the same object; only references to the textures are stored.
		WriteTextureColor writer = GameObject.FindObjectOfType<WriteTextureColor>();
		data.tex = writer.tex;
		data.texCaster = writer.GetComponent<LookUpTextureColor>().tex;
		// The as cast gives null when the main texture is not a Texture2D.
		data.oriTex = writer.GetComponent<Renderer>().material.mainTexture as Texture2D;
		data.napRequests = NAP.NAPManager2.Instance.ListRequests.ToArray();
	}

	internal static void ReadPaintAndRequests(SaveData data){
		WriteTextureColor writer = GameObject.FindObjectOfType<WriteTextureColor>();
		writer.tex = data.tex;
		writer.GetComponent<LookUpTextureColor>().tex = data.texCaster;
		writer.GetComponent<Renderer>().material.mainTexture = data.oriTex;
		// Requests already in the list stay, so the list must be empty before this runs or entries
		// are duplicated.
		NAP.NAPManager2.Instance.ListRequests.AddRange(data.napRequests);
	}

	public static void BeforeLoadCleanUp(){
		// Coroutines are stopped first, so none of them runs against state that the later resets
		// tear down.
		StopAllCoroutinesIn<NationView>();
		StopAllCoroutinesIn<AllianceView>();
		StopAllCoroutinesIn<Weapon>();
		StopAllCoroutinesIn<HUDButton>();
		StopAllCoroutinesIn<PlayerView>();
		StopAllCoroutinesIn<ProgressbarMenu>();
		
		foreach(NationView nv in GameModel.UnityNationViews){
			nv.DestroyExpander();
		}
		
		Shell.Instance.Radialmenu.SetActive(false);
		Shell.Instance.Game.ResetGame();
		UsedAlliances.GetInstance().Reset();
		SaveLoadMetaInfo.expansions.Clear();
		SaveLoadMetaInfo.swmms.Clear();
	}

	public static void StopAllCoroutinesIn<T>() where T:MonoBehaviour{
		// FindObjectsOfType returns active objects only; deactivating an object already stops its
		// coroutines.
		foreach(var obj in GameObject.FindObjectsOfType(typeof(T))){
			((MonoBehaviour)obj).StopAllCoroutines();
		}
	}
}
