/*
 * Shows pact membership as debug text: after the game-started callback, Update refreshes about
 * once a second, writing each pact's member names lowercased, one per line, with a blank line
 * between pacts.
 */
using UnityEngine;
using System.Collections.Generic;
using NAP;
using System.Linq;

using Models;

public class NAPDebug : GameStatusListenerMonoBehaviour {
    public tk2dTextMesh output;
    private List<AllianceModel> alliances;
    private float lastTime;
    private bool started = false;
    private const float UPDATE_INTERVAL = 1.0f;

    void Start() {
        SetupGameStatusListener ();
    }

    public override void  HandleGameStateStarted (){
        alliances = Shell.Instance.Game.GetAlliancesList ().ToList ();
        lastTime = Time.time;
        started = true;
    }
    
    public void Update(){
        
        // Nothing runs until HandleGameStateStarted sets started, and strictly more than
        // UPDATE_INTERVAL seconds must pass.
        if (started && Time.time - lastTime > UPDATE_INTERVAL) {
            
            UpdateNAPs ();

            lastTime = Time.time;
        }
    }

    private void UpdateNAPs(){
        List<NAPact> pacts = NAPManager2.Instance.ListPacts;
        string debug = string.Empty;
        foreach (NAPact pact in pacts) {

            foreach(AllianceModel mem in pact.ListOfMembers){
                debug += mem.Name.ToString().ToLower() + "\n";
            }
            debug += "\n";
        }
        // Commit makes the text mesh rebuild with the new text.
        output.text = debug;
        output.Commit ();
    }
}
