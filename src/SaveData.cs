/*
 * Groups the game's live state (alliances, nations, cities, interceptor rockets, maps, camera,
 * textures, super weapons, EMP fields and controllers) into one object so it can be held or stored
 * together. The class has only fields and no logic.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using Models;
using AI;
using NAP;
using UnityEngine.UI;
using FirstStrike.Player;

[Serializable]
class SaveData {
    public List<AllianceModel> alliances;
    public List<NationModel> nations;
    public city[] cities;
    public Rocket_Intercept[] rockets_Intercept;
    public Rocket_Intercept_Crazy[] rockets_Intercept_Crazy;
    public DecisionMap decisionMap;
    public RocketMap rocketMap;
    public TBOrbitMod camera;
    public GameModel gameModel;
    public float totaltime;
    public NAPManager2 napManager;
    public NAPRequest2[] napRequests;
    public Texture2D texCaster;
    public Texture2D tex;
    public Texture2D oriTex;
    /// <summary>
    /// Both lists start empty, so code adding to a freshly constructed SaveData needs no null
    /// check.
    /// </summary>
    public List<ISuperWeapon> superWeapons = new List<ISuperWeapon>();
    public List<EMPField> empFields = new List<EMPField>();

    public HighlightController hc;
    public FirstStrikeController fsc;
    public SuperWeaponController swc0, swc1;

    public NationSelection nationSelection;

    /// <summary>
    /// This field is private and is read from the singleton each time a SaveData is constructed,
    /// rather than being assigned by callers.
    /// </summary>
    PlayerSelection playerSelection = PlayerSelection.Instance;
}
