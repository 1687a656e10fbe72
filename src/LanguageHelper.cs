/*
 * Picks the UI language for the localization manager, either from a short code stored in player
 * preferences or by matching the device's system language name against the lists below. It also
 * maps short codes to display names and flag sprite names.
 */
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;

public class LanguageHelper
{
	public const string LANGUAGE_PREF_KEY = "SuperfarmLanguage";

	/// <summary>
	/// English names of system languages that select the short code "ru"; the other lists map to
	/// "fr", "de" and "es" the same way.
	/// </summary>
	public static List<string> russian = new List<string>()
	{
		"Russian",
		"Belarusian",
		"Ukrainian",
		"Moldavian",
		"Moldovan",
		"Kazakh",
		"Armenian",
		"Kirghiz",
		"Kyrgyz",
	};

	public static List<string> french = new List<string>()
	{
		"French"
	};

	public static List<string> german = new List<string>()
	{
		"German"
	};

	public static List<string> spanish = new List<string>()
	{
		"Spanish",
		"Castilian"
	};

	public static void InitLanguage()
	{
		LanguageManager.SetDontDestroyOnLoad();
		
		string shortLanguageName = PlayerPrefs.GetString(LANGUAGE_PREF_KEY);

		// PlayerPrefs returns an empty string for a missing key, so a first launch falls through
		// to AutoSelect. The auto-selected code is not saved; only SaveLanguage stores a choice.
		if (string.IsNullOrEmpty(shortLanguageName))
		{
			Debug.Log("_DEVICE LANGUAGE AUTOSELECT");
			AutoSelect();
		}
		else
		{
			Debug.Log("_DEVICE LANGUAGE " + shortLanguageName);
			LanguageManager.Instance.ChangeLanguage(shortLanguageName);
		}
	}

	public static void AutoSelect()
	{
		LanguageManager.SetDontDestroyOnLoad();

		string deviceSystemLanguageName = LanguageManager.Instance.GetSystemLanguageEnglishName();

		Debug.Log("_DEVICE LANGUAGE " + deviceSystemLanguageName);

		// The lists are checked in order with exact, case-sensitive matches, and any unlisted name
		// selects "en".
		if (russian.IndexOf(deviceSystemLanguageName) != -1)
		{
			LanguageManager.Instance.ChangeLanguage("ru");
			return;
		}
		else if (french.IndexOf(deviceSystemLanguageName) != -1)
		{
			LanguageManager.Instance.ChangeLanguage("fr");
			return;
		}
		else if (german.IndexOf(deviceSystemLanguageName) != -1)
		{
			LanguageManager.Instance.ChangeLanguage("de");
			return;
		}
		else if (spanish.IndexOf(deviceSystemLanguageName) != -1)
		{
			LanguageManager.Instance.ChangeLanguage("es");
			return;
		}
		else
		{
			LanguageManager.Instance.ChangeLanguage("en");
			return;
		}
	}

	public static void SaveLanguage(string shortName)
	{
		// Stored before switching, so the next InitLanguage restores this choice.
		PlayerPrefs.SetString(LANGUAGE_PREF_KEY, shortName);
		LanguageManager.Instance.ChangeLanguage(shortName);
	}

	public static string GetNativeLanguageName(string shortName)
	{
		switch (shortName)
		{
			case "ru":
				return "Русский";
			case "en":
				return "English";
			case "fr":
				return "Français";
			case "de":
				return "Deutsch";
			case "es":
				return "Español";
		}
		// Codes other than the five handled here give an empty string, and GetFlagName behaves the
		// same way.
		return string.Empty;
	}

	public static string GetFlagName(string shortName)
	{
		switch (shortName)
		{
			case "ru":
				return "Lang_Russia";
			case "en":
				return "Lang_USA";
			case "fr":
				return "Lang_France";
			case "de":
				return "Lang_Germany";
			case "es":
				return "Lang_Spain";
		}
		return string.Empty;
	}
}
