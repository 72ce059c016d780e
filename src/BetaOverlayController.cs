/*
 * On start, fills this object with CellAmount copies of a prefab, each labelled with the local
 * Steam user's persona name; a CellAmount of zero or less creates none.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class BetaOverlayController : MonoBehaviour
{
    public GameObject GridCellPrefab;
    public int CellAmount = 32;

    private void Start()
    {
        for (int i = 0; i < CellAmount; i++)
        {
            var newGridCell = Instantiate(GridCellPrefab, Vector3.zero, Quaternion.identity);
            // The prefab's first child must carry a Text component.
            Text cellGridText = newGridCell.transform.GetChild(0).gameObject.GetComponent<Text>();
            cellGridText.text = SteamFriends.GetPersonaName();
            newGridCell.transform.SetParent(transform);
            // SetParent keeps world placement, so local position, rotation and scale are reset
            // afterwards.
            newGridCell.transform.localPosition = Vector3.zero;
            newGridCell.transform.localRotation = Quaternion.identity;
            newGridCell.transform.localScale = Vector3.one;
        }
    }
}
