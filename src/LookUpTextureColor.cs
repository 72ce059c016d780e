/*
 * Maps points on a "selector" mesh to nations by color. Start samples the mesh texture under each
 * nation and records color → NationView. The cast methods later hit the same mesh, read the pixel
 * at the hit UV and look that color up. Start must run before any cast, because it creates the
 * dictionary and caches the camera.
 */
using CydaNix.Util;
using System.Collections.Generic;
using UnityEngine;

public class LookUpTextureColor : MonoBehaviour {
    //for getting the color of a click - local play only and the world camera and HQ camera
    private Camera mycam;
    /// <summary>
    /// Keys are Color32, so the float colors read from the texture are reduced to 8-bit channels
    /// and lookups compare those exact bytes.
    /// </summary>
    private Dictionary<Color32, NationView> colorDict;
    public Texture2D tex;


    /// <summary>
    /// Filters the three cast methods only; the raycasts in Start do not use it.
    /// </summary>
    public LayerMask RaycastLayerMask;

    // Use this for initialization
    void Start () {
        mycam = Camera.main;
        colorDict = new Dictionary<Color32, NationView>();
        RaycastHit hit;
        MeshCollider mC = null;

        foreach (NationView nv in Models.GameModel.UnityNationViews)
        {
            // cast a ray at each island to grab its mesh (uvs are the same for looking up color so use only one; less call)
            if (Physics.Raycast(nv.GetModel().Position + nv.GetModel().Transform.up * 100.0f, (nv.GetModel().Transform.up) * -1.0f, out hit))
            {
                if (hit.collider.gameObject.tag == "selector")
                {
                    // The texture is taken from the first selector hit only and reused for every
                    // later nation.
                    if (mC == null)
                    {
                        mC = hit.collider as MeshCollider;
                        tex = hit.collider.gameObject.GetComponent<Renderer>().material.mainTexture as Texture2D;
                    }
                }
                else
                {
                    continue;
                }
                Vector2 textureCoordinates = hit.textureCoord;
                // The UV is scaled to pixels and rounded, so UV (0.25, 0.5) on a 512 by 256
                // texture samples pixel (128, 128).
                textureCoordinates.x *= tex.width;
                textureCoordinates.y *= tex.height;
                // Add throws on a color already present, so every nation must sit on a distinct
                // color.
                colorDict.Add(tex.GetPixel(Mathf.RoundToInt(textureCoordinates.x), Mathf.RoundToInt(textureCoordinates.y)), nv);
            }
        }
    }

    public Models.NationModel MakeRocketColorCast(Vector3 worldposition)
    {
        RaycastHit hit;
        // The ray starts at worldposition and points back toward the world origin, with no
        // distance limit.
        if (!Physics.Raycast(worldposition, worldposition * -1.0f, out hit, Mathf.Infinity, RaycastLayerMask))
            return null;


            if (hit.collider.gameObject.tag == "selector")
            {
           
                Renderer rend = hit.collider.GetComponent<Renderer>();
                MeshCollider meshCollider = hit.collider as MeshCollider;


                // textureCoord is only meaningful on a MeshCollider, so hits without one, or
                // without a textured material, return null.
                if (rend == null || rend.sharedMaterial == null || rend.sharedMaterial.mainTexture == null || meshCollider == null)
            {
                    return null;
                }
                tex = rend.material.mainTexture as Texture2D;
                Vector2 textureCoordinates = hit.textureCoord;
                textureCoordinates.x *= tex.width;
                textureCoordinates.y *= tex.height;
                return GetNationForColor(tex.GetPixel(Mathf.RoundToInt(textureCoordinates.x), Mathf.RoundToInt(textureCoordinates.y)));

            }
            return null;
        
    }


    public Models.NationModel MakeColorCast(Vector2 mouseposition, bool castForAll = false, bool ignoreOverlays = false)
    { 
        RaycastHit hit;
        // Keeps the nearest hit, which is the result used when castForAll is false.
        Physics.Raycast(mycam.ScreenPointToRay(mouseposition),out hit, Mathf.Infinity, RaycastLayerMask);
        if (castForAll)
        {
            RaycastHit[] hits = Physics.RaycastAll(mycam.ScreenPointToRay(mouseposition), Mathf.Infinity, RaycastLayerMask);
            float curMagnitude = 0.0f;
            if (hits.Length > 0)
            {
                foreach (RaycastHit checkHit in hits)
                {
                    // With ignoreOverlays, hits on the overlay layer 11 are skipped.
                    if(!ignoreOverlays || checkHit.collider.gameObject.layer != 11){
                        // Among all hits, the one farthest from the world origin wins. If every
                        // hit is skipped as an overlay, hit keeps the nearest-hit result from the
                        // first raycast.
                        if (checkHit.point.sqrMagnitude > curMagnitude)
                        {
                            curMagnitude = checkHit.point.sqrMagnitude;
                            hit = checkHit;
                        }
                    }
                }
            }
        }
        if (hit.collider != null)
            if (hit.collider.gameObject.tag == "selector")
            {
                
    
                Renderer rend = hit.collider.GetComponent<Renderer>();
                MeshCollider meshCollider = hit.collider as MeshCollider;

            

                if (rend == null || rend.sharedMaterial == null || rend.sharedMaterial.mainTexture == null || meshCollider == null)
            {
                    return null;
                }
            tex = rend.material.mainTexture as Texture2D;
                Vector2 textureCoordinates = hit.textureCoord;
                textureCoordinates.x *= tex.width;
                textureCoordinates.y *= tex.height;
                return GetNationForColor(tex.GetPixel(Mathf.RoundToInt(textureCoordinates.x), Mathf.RoundToInt(textureCoordinates.y)));

            }
              return null;
    }

    public Models.NationModel MakeColorCastFromWorld(Vector3 worldposition)
    {
   
        RaycastHit hit;
        // Works like MakeRocketColorCast, but the direction is normalized and the cast stops after
        // 500 units.
        var ray = new Ray(worldposition,worldposition.normalized*-1f);

        if (Physics.Raycast(ray, out hit,500,RaycastLayerMask))
        {
            if (hit.collider.gameObject.tag == "selector")
            {

                Renderer rend = hit.collider.GetComponent<Renderer>();
                MeshCollider meshCollider = hit.collider as MeshCollider;      

                if (rend == null || rend.sharedMaterial == null || rend.sharedMaterial.mainTexture == null || meshCollider == null)
                {
                    return null;
                }
                tex = rend.material.mainTexture as Texture2D;
                Vector2 textureCoordinates = hit.textureCoord;
                textureCoordinates.x *= tex.width;
                textureCoordinates.y *= tex.height;
                
            return GetNationForColor(tex.GetPixel(Mathf.RoundToInt(textureCoordinates.x), Mathf.RoundToInt(textureCoordinates.y)));

            }
        }
        return null;
    }

    /// <summary>
    /// Returns null for a color with no recorded nation.
    /// </summary>
    private Models.NationModel GetNationForColor(Color color)
    {
        Models.NationModel retNation = null;
        NationView retNView = null;
        colorDict.TryGetValue(color, out retNView);
        if (retNView != null)
        {
            retNation = retNView.GetModel();
        }
        return retNation;
    }
}
