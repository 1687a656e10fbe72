/*
 * Shows one shared hint panel while an item on the GUI is pressed and removes it when the touch
 * ends. Init supplies either a configuration object or a title and text, and LocalizationKey is
 * the last source of text. When a touch begins, Update builds the panel from the HintPanel
 * resource, fills its texts, makes it transparent and starts PositionHint. After the frame ends,
 * PositionHint makes the panel opaque and tries anchor points around the item until the panel fits
 * on screen. The panel lives in a static field, so every instance replaces or destroys the same
 * one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class ItemWithHint : MonoBehaviour
{
	/// <summary>
	/// Holds an ItemConfiguration, AnimalConfiguration or BuildingConfiguration; when set it takes
	/// priority over _hintTitle, _hintDesc and LocalizationKey.
	/// </summary>
	private object _itemConfiguration;
	private RectTransform _rect;
	private string _hintTitle;
	private string _hintDesc;
	/// <summary>
	/// Static, so one panel is shared by all instances; a new press on any item destroys the
	/// previous panel before creating its own.
	/// </summary>
	private static GameObject _hintPanel;

	public string LocalizationKey;

	private void Update()
	{
		// With no configuration, no description and no localization key there is nothing to show,
		// so touches are ignored.
		if (_itemConfiguration == null && _hintDesc == null && string.IsNullOrEmpty(LocalizationKey)) return;

		bool started = false;
		bool ended = false;

		// Only the first touch is read; with no touches both flags stay false and the panel is
		// left as it is.
		if (Input.touchCount > 0)
		{
			var touch = Input.GetTouch(0);

			started = touch.phase == TouchPhase.Began;
			ended = touch.phase == TouchPhase.Ended;
		}

		if (started)
		{
			// The panel opens only when this object is the GUI element the touch hits first.
			if (Helpers.CheckIfGUIElementTouchedFirst(gameObject))
			{
				// Stopping a running PositionHint first keeps it from working on a panel that is
				// about to be destroyed.
				StopCoroutine("PositionHint");
				if (_hintPanel != null)
				{
					Destroy(_hintPanel);
					_hintPanel = null;
				}
				_hintPanel = Instantiate(Resources.Load("HintPanel")) as GameObject;
				_hintPanel.transform.SetParent(GameManager.instance.GUI.transform, false);
				_hintPanel.transform.Find("TextName").gameObject.SetActive(true);

				// Items and buildings show a translated name and description, and animals show
				// only the name with an empty description. For any other type, both texts stay as
				// the prefab has them.
				if (_itemConfiguration != null)
				{
					if (_itemConfiguration is ItemConfiguration)
					{
						var itemConfiguration = _itemConfiguration as ItemConfiguration;
						_hintPanel.transform.Find("TextName").GetComponent<Text>().text = GameConfiguration.GetTranslation(itemConfiguration.name);
						_hintPanel.transform.Find("TextDesc").GetComponent<Text>().text = GameConfiguration.GetTranslation(itemConfiguration.description);
					}
					else if (_itemConfiguration is AnimalConfiguration)
					{
						var animalConfiguration = _itemConfiguration as AnimalConfiguration;
						_hintPanel.transform.Find("TextName").GetComponent<Text>().text = GameConfiguration.GetTranslation(animalConfiguration.name);
						_hintPanel.transform.Find("TextDesc").GetComponent<Text>().text = string.Empty;
					}
					else if (_itemConfiguration is BuildingConfiguration)
					{
						var buildingConfiguration = _itemConfiguration as BuildingConfiguration;
						_hintPanel.transform.Find("TextName").GetComponent<Text>().text = GameConfiguration.GetTranslation(buildingConfiguration.name);
						_hintPanel.transform.Find("TextDesc").GetComponent<Text>().text = GameConfiguration.GetTranslation(buildingConfiguration.description);
					}
				}
				else if (_hintDesc != null)
				{
					// A null title hides the name line, so only the description shows.
					if (_hintTitle != null)
					{
						_hintPanel.transform.Find("TextName").GetComponent<Text>().text = _hintTitle;
					}
					else
					{
						_hintPanel.transform.Find("TextName").gameObject.SetActive(false);
					}
					_hintPanel.transform.Find("TextDesc").GetComponent<Text>().text = _hintDesc;
				}
				else
				{
					// Fallback: the description is looked up from LocalizationKey in the current
					// language, and no title is shown.
					_hintPanel.transform.Find("TextName").gameObject.SetActive(false);
					_hintPanel.transform.Find("TextDesc").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue(LocalizationKey);
				}

				// The image and both texts start at alpha 0, so the panel is not seen at its
				// prefab position. PositionHint restores alpha 1 in the same frame in which it
				// places the panel.
				_hintPanel.GetComponent<Image>().color = new Color(_hintPanel.GetComponent<Image>().color.r,
					_hintPanel.GetComponent<Image>().color.g,
					_hintPanel.GetComponent<Image>().color.b,
					0f);

				_hintPanel.transform.Find("TextName").GetComponent<Text>().color = new Color(_hintPanel.transform.Find("TextName").GetComponent<Text>().color.r,
					_hintPanel.transform.Find("TextName").GetComponent<Text>().color.g,
					_hintPanel.transform.Find("TextName").GetComponent<Text>().color.b,
					0f);

				_hintPanel.transform.Find("TextDesc").GetComponent<Text>().color = new Color(_hintPanel.transform.Find("TextDesc").GetComponent<Text>().color.r,
					_hintPanel.transform.Find("TextDesc").GetComponent<Text>().color.g,
					_hintPanel.transform.Find("TextDesc").GetComponent<Text>().color.b,
					0f);

				// Started by name so that the string-based StopCoroutine calls can stop it.
				StartCoroutine("PositionHint");
			}
		}

		if (ended)
		{
			// Any instance with something to show closes the shared panel when a touch ends, not
			// only the instance that opened it.
			StopCoroutine("PositionHint");
			if (_hintPanel != null)
			{
				Destroy(_hintPanel);
				_hintPanel = null;
			}
		}
	}

	private void OnDisable()
	{
		// Disabling this object destroys the shared panel, whichever instance opened it.
		if (_hintPanel != null)
		{
			Destroy(_hintPanel);
			_hintPanel = null;
		}
	}

	/// <summary>
	/// Leaves _hintTitle and _hintDesc as they are; they are ignored while a configuration is set.
	/// rect may be null, in which case PositionHint falls back to this object's own RectTransform.
	/// </summary>
	public void Init(object itemConfiguration, RectTransform rect)
	{
		_itemConfiguration = itemConfiguration;
		_rect = rect;
	}

	public void Init(string title, string text, RectTransform rect)
	{
		// The configuration must be cleared, or it would take priority over the given title and
		// text.
		_itemConfiguration = null;
		_hintTitle = title;
		_hintDesc = text;
		_rect = rect;
	}

	private IEnumerator PositionHint()
	{
		// Runs at the end of the frame in which the panel was created; the panel may have been
		// destroyed in between, hence the null check.
		yield return new WaitForEndOfFrame();

		if (_hintPanel != null)
		{
			_hintPanel.GetComponent<Image>().color = new Color(_hintPanel.GetComponent<Image>().color.r,
				_hintPanel.GetComponent<Image>().color.g,
				_hintPanel.GetComponent<Image>().color.b,
				1f);

			_hintPanel.transform.Find("TextName").GetComponent<Text>().color = new Color(_hintPanel.transform.Find("TextName").GetComponent<Text>().color.r,
				_hintPanel.transform.Find("TextName").GetComponent<Text>().color.g,
				_hintPanel.transform.Find("TextName").GetComponent<Text>().color.b,
				1f);

			_hintPanel.transform.Find("TextDesc").GetComponent<Text>().color = new Color(_hintPanel.transform.Find("TextDesc").GetComponent<Text>().color.r,
				_hintPanel.transform.Find("TextDesc").GetComponent<Text>().color.g,
				_hintPanel.transform.Find("TextDesc").GetComponent<Text>().color.b,
				1f);

			var corners = new Vector3[4];

			if (_rect == null)
			{
				_rect = gameObject.GetComponent<RectTransform>();
			}

			// Local corners come back as bottom-left, top-left, top-right, bottom-right, and the
			// index arithmetic below relies on that order.
			_rect.GetLocalCorners(corners);

			// topMiddle sits on the bottom edge (corners[0].y) and botMiddle on the top edge
			// (corners[1].y). For a 100x100 rect with a centred pivot, botMiddle is (0, 50) and
			// topMiddle is (0, -50).
			var topMiddle = new Vector3((corners[1].x + corners[2].x) / 2, corners[0].y, corners[0].z);
			var botMiddle = new Vector3((corners[1].x + corners[2].x) / 2, corners[1].y, corners[0].z);
			var leftMiddle = new Vector3(corners[0].x, (corners[0].y + corners[1].y) / 2, corners[0].z);
			var rightMiddle = new Vector3(corners[2].x, (corners[0].y + corners[1].y) / 2, corners[0].z);

			// Candidates are tried in this order, each paired with the pivot at the same index:
			// above, below, left, right, then below-left, above-left, above-right and below-right.
			// For example, botMiddle (0, 50) with pivot (0.5, 0) puts the panel's bottom centre on
			// the item's top edge.
			var positions = new List<Vector3>
			{
				botMiddle,
				topMiddle,
				leftMiddle,
				rightMiddle,

				corners[0],
				corners[1],
				corners[2],
				corners[3],
			};

			var pivots = new List<Vector2>
			{
				new Vector2(0.5f, 0),
				new Vector2(0.5f, 1),
				new Vector2(1, 0.5f),
				new Vector2(0, 0.5f),

				new Vector2(1, 1),
				new Vector2(1, 0),
				new Vector2(0, 0),
				new Vector2(0, 1),

			};

			var screenBounds =  new Rect(0, 0, Screen.width, Screen.height); //Gets the screen bounds in screen space
			for (var i = 0; i < positions.Count; i++)
			{
				_hintPanel.GetComponent<RectTransform>().pivot = pivots[i]; //put anchor on button itself
				// The corner offset plus the item's local position gives a point in the item's
				// parent space, which is then converted into the GUI root's space.
				_hintPanel.transform.localPosition = Helpers.ConvertLocalGUIPointInObjectToOtherObject(_rect.transform.parent, positions[i] + _rect.transform.localPosition, GameManager.instance.GUI.gameObject);

				var panelCorners = new Vector3[4];
				_hintPanel.GetComponent<RectTransform>().GetWorldCorners(panelCorners); //Gets the 4 corners of the rect in world space. Bottom Left, Top Left, Top Right, Bottom Right
				// All four corners must be on screen. The first candidate that fits wins; if none
				// fits, the panel stays at the last one, below-right of the item.
				int cornersVisible = panelCorners.Select(t => Camera.main.WorldToScreenPoint(t)).Count(tempScreenSpaceCorner => screenBounds.Contains(tempScreenSpaceCorner)); //Transforms the corners from World Space to Screen Space and check if they're within the screen bounds

				if (cornersVisible == 4)
				{
					break;
				}
			}
		}
	}
}
