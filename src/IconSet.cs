/*
 * Editor-creatable asset storing icon textures plus an Android banner.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "Icon/Set", order = 1)]
public class IconSet : ScriptableObject
{
    public Texture2D[] IconList;
    public Texture2D AndroidBanner;	
}
