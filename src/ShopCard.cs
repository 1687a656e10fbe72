/*
 * Holds the UI references of one purchasable shop card, including price, stored count and its info
 * card.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCard : MonoBehaviour
{

	public Text buildingName;
	public Image image;
	public Text price;
	public Image priceIcon;
	public GameObject infoContainer;
	public GameObject labelNew;
	public Text stored;
	public Text forFree;
	public Text buildignCount;
	public ShopInfoCard infoCard;
}
