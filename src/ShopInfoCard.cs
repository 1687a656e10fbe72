/*
 * Switches a shop card between its main panel and a description panel with a 0.3 second DOTween
 * crossfade.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShopInfoCard : MonoBehaviour
{
	[SerializeField]
	private CanvasGroup mainGroup;

	[SerializeField]
	private CanvasGroup descriptionGroup;

	[SerializeField]
	private Text descriptionLabel;

	[SerializeField]
	private GameObject infoButton;

	public void SetInfoButton(bool visible)
	{
		infoButton.SetActive(visible);
	}

	public void SetDescription(string description)
	{
		descriptionLabel.text = description;
	}

	public void ShowMainPanel()
	{
		// Alpha is reset before activation, so the incoming panel fades in from invisible. The
		// outgoing panel is deactivated only after its fade completes, once it is fully
		// transparent.
		mainGroup.alpha = 0;
		mainGroup.gameObject.SetActive(true);
		mainGroup.DOFade(1, 0.3f);
		descriptionGroup.DOFade(0, 0.3f).OnComplete(() => descriptionGroup.gameObject.SetActive(false));
	}

	public void ShowDescriptionPanel()
	{
		descriptionGroup.alpha = 0;
		descriptionGroup.gameObject.SetActive(true);
		descriptionGroup.DOFade(1, 0.3f);
		mainGroup.DOFade(0, 0.3f).OnComplete(() => mainGroup.gameObject.SetActive(false));
	}
}
