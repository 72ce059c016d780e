/*
 * Grants alliances full research and built superweapons in one step. Awake deactivates the object,
 * so the button is wired only when something enables it later, and OnEnable and OnDisable add and
 * remove the single click handler. A click or DoTrick serves the human alliance, and DoTrickForAll
 * serves every alliance that has a scene view and is in the game's list. researchAll steps each of
 * four branches seven times, then pairs the tech tree's superweapon types with slots in
 * enumeration order, researching and building each one.
 */
using UnityEngine;
using AI;
using Models;
using FirstStrike.Player;

public class TrickUIWrapper : MonoBehaviour {
	public static TrickUIWrapper Instance;
	public Menuswitcher menueswitcher;
	public tk2dUIItem trickBtn;

	void Awake(){
		// Deactivating inside Awake keeps OnEnable from running now, so the click handler is first
		// added when the object is enabled later.
		gameObject.SetActive(false);
	}

	public void OnEnable()
	{
		// trickBtn must be assigned, since neither method checks it for null.
		trickBtn.OnClick += HandleTrick;
		trickBtn.gameObject.SetActive(true);
	}

	public  void OnDisable(){

		trickBtn.OnClick-=HandleTrick;

	}

	public void DoTrick(){
		HandleTrick();
	}

	public void DoTrickForAll(){
		HandleTrickForAll();
	}

	/// <summary>
	/// Grants full research to every alliance of the game that has a view in the scene, AI alliances
	/// included.
	/// </summary>
	private void HandleTrickForAll()
	{
		AllianceView[] allianceViews = FindSceneObjectsOfType(typeof(AllianceView)) as AllianceView[];

		foreach(AllianceView a in allianceViews){

			// Views whose alliance is not in the game's alliance list are skipped.
			if(Shell.Instance.Game.GetAlliancesList().Contains(a.GetModel()))
				researchAll(a.GetModel());
		}
	}

	private void HandleTrick()
	{
		Debug.Log("start trick");
		// This takes the first human alliance, and there must be one, because researchAll
		// dereferences it directly.
		AllianceModel player = Shell.Instance.Game.GetAlliancesList().Find(x=>x.IsHuman);
		researchAll(player);
	}

	private void researchAll(AllianceModel player){
		// Each branch gets seven calls, counted in the trailing comments; what each call changes
		// is decided by the tech tree.
		player.GetTechTree().UpdateResearch(TechTree.Branches.EFFICIENCY); //1
		player.GetTechTree().UpdateResearch(TechTree.Branches.EFFICIENCY); //2
		player.GetTechTree().UpdateResearch(TechTree.Branches.EFFICIENCY); //3
		player.GetTechTree().UpdateResearch(TechTree.Branches.EFFICIENCY); //4
		player.GetTechTree().UpdateResearch(TechTree.Branches.EFFICIENCY); //5
		player.GetTechTree().UpdateResearch(TechTree.Branches.EFFICIENCY); //6
		player.GetTechTree().UpdateResearch(TechTree.Branches.EFFICIENCY); //7

		player.GetTechTree().UpdateResearch(TechTree.Branches.MISSILE); //1
		player.GetTechTree().UpdateResearch(TechTree.Branches.MISSILE); //2
		player.GetTechTree().UpdateResearch(TechTree.Branches.MISSILE); //3
		player.GetTechTree().UpdateResearch(TechTree.Branches.MISSILE); //4
		player.GetTechTree().UpdateResearch(TechTree.Branches.MISSILE); //5
		player.GetTechTree().UpdateResearch(TechTree.Branches.MISSILE); //6
		player.GetTechTree().UpdateResearch(TechTree.Branches.MISSILE); //7

		player.GetTechTree().UpdateResearch(TechTree.Branches.NATION); //1
		player.GetTechTree().UpdateResearch(TechTree.Branches.NATION); //2
		player.GetTechTree().UpdateResearch(TechTree.Branches.NATION); //3
		player.GetTechTree().UpdateResearch(TechTree.Branches.NATION); //4
		player.GetTechTree().UpdateResearch(TechTree.Branches.NATION); //5
		player.GetTechTree().UpdateResearch(TechTree.Branches.NATION); //6
		player.GetTechTree().UpdateResearch(TechTree.Branches.NATION); //7
		
		player.GetTechTree().UpdateResearch(TechTree.Branches.RECON); //1
		player.GetTechTree().UpdateResearch(TechTree.Branches.RECON); //2
		player.GetTechTree().UpdateResearch(TechTree.Branches.RECON); //3
		player.GetTechTree().UpdateResearch(TechTree.Branches.RECON); //4
		player.GetTechTree().UpdateResearch(TechTree.Branches.RECON); //5
		player.GetTechTree().UpdateResearch(TechTree.Branches.RECON); //6
		player.GetTechTree().UpdateResearch(TechTree.Branches.RECON); //7

		// Slots follow the key order. For example, with three superweapon types, the first goes to
		// slot 0, the second to slot 1 and the third to slot 2. Research is started only for a
		// slot still at NONE, but the research and build notifications and the build itself run
		// for every slot.
		int slot = 0;
		foreach(SuperWeaponTypes type in player.GetTechTree().SuperWeapons.Keys){
			if(player.SuperWeaponManager.GetAssignedTypeForSlot(slot) == SuperWeaponTypes.NONE)
				player.SuperWeaponManager.ResearchSuperWeapon(slot,type,false);
			player.GetTechTree().OnResearchedSuperWeapon(type, slot);
			player.SuperWeaponManager.BuildSuperWeaponForSlot(slot);
			player.GetTechTree().OnBuiltSuperWeapon(type, slot);
			slot++;
		}
		// Research and build are done at once: the timers they started are stopped.
		player.SuperWeaponManager.View.StartCoroutineKiller();

		// Only for the human alliance does every SuperWeaponController in the scene drop its
		// progress bar and rerun AfterLoad.
		if(player.IsHuman){
			foreach (SuperWeaponController swc in FindObjectsOfType<SuperWeaponController>()) {
				swc.KillProgressBar();
				swc.AfterLoad();
			}
		}
	}
}
