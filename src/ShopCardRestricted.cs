/*
 * UI references for a shop card variant that shows a restriction text in place of a price.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCardRestricted : MonoBehaviour
{
	
	public Text buildingName;
	public Image image;
	public GameObject infoContainer;
	public GameObject labelNew;
	public Text restriction;
	public Text buildignCount;
	public ShopInfoCard infoCard;
}
