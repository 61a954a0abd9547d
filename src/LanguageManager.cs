/*
 * Holds translations as a lazily created singleton that reads a semicolon-separated table from
 * streaming assets on first use. A header row starting with "Key" names one language per column,
 * and later rows add key-to-text entries for each language. GetValue looks up keys in the current
 * language. SetLanguage deactivates the modules, switches the language, then reactivates and
 * refreshes the modules and the menu.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Linq;

public class LanguageManager
{
	static LanguageManager mInstance;

	public static LanguageManager GetInstance()
	{
		if(mInstance == null)
		{
			mInstance = new LanguageManager();
		}
		return mInstance;
	}
		
	/// <summary>
	/// Outer key is the language code from the header, inner key is the translation key.
	/// </summary>
	Dictionary<string, Dictionary<string, string>> mKeyAndTradByLanguage = new Dictionary<string, Dictionary<string, string>>();
	private string mCurrentLanguage = "fr";

	LanguageManager()
	{
		//Boucle sur le fichier csv
		var lines = File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "Traductions.csv"));
		// Filled by the header row, so the header must come before data rows or the lookup below
		// throws.
		Dictionary<int, string> langKeyByIndex = new Dictionary<int, string>();
		for(int i = 0; i < lines.Length; ++i)
		{
			var arr = lines[i].Split(';');
			// Lines without any ';' are skipped.
			if(arr.Length > 1)
			{
				//première ligne
				if(arr[0] == "Key")
				{
					for(int j = 1; j < arr.Length; j++)
					{
						mKeyAndTradByLanguage.Add(arr[j], new Dictionary<string, string>());
						langKeyByIndex.Add(j, arr[j]);
					}
				}
				else //ligne contenue...
				{
					for(int j = 1; j < arr.Length; ++j)
					{
						// Example: with header "Key;fr;en", the row "Hello;Bonjour;Hi" stores
						// fr["Hello"]="Bonjour" and en["Hello"]="Hi". A repeated key or a row with
						// more columns than the header throws.
						mKeyAndTradByLanguage[langKeyByIndex[j]].Add(arr[0], arr[j]);
					}
				}
			}
		}
	}


	public static string CurrentLanguage
	{
		get{return GetInstance().mCurrentLanguage;}
	}

	

	public static string GetValue(string pKey)
	{
		var instance = GetInstance();
		if(instance.mKeyAndTradByLanguage.ContainsKey(CurrentLanguage))
		{
			Dictionary<string, string> keyAndTrad = instance.mKeyAndTradByLanguage[CurrentLanguage];
			// A missing key yields an empty string without logging.
			if(keyAndTrad.ContainsKey(pKey))
				return keyAndTrad[pKey];
			else
				return "";
		
		}
		else
		{
			Debug.LogError("La langue n'est pas définie ! "+CurrentLanguage);
			return "";
		}
	}

	public void SetLanguage(string language, bool pForce = false)
	{
		// pForce reapplies the current language, which reruns the module cycle below.
		if(language == CurrentLanguage && !pForce)
		{
			return;
		}
		// The language must be in the table and also listed by the configuration, otherwise
		// nothing happens.
		if(mKeyAndTradByLanguage.ContainsKey(language) && Config.Flux.GetLanguages().Contains(language))
		{
			BaseApplication app = BaseApplication.GetInstance();


			//Désactivation des modules
			foreach(var m in app.GetModules())
			{
				m.Deactivate();
			}

			// Set between deactivation and reactivation so modules come back up already in the new
			// language.
			mCurrentLanguage = language;

			//(Ré)activation des modules
			foreach(var m in app.GetModules())
			{
				// Download modules stay deactivated but still get their language update.
				if(!(m is DownloadModule))
					m.Activate();
				
				m.UpdateLanguage();
			}

			//(Ré)activation du menu
			app.MenuMgr.UpdateLanguage();

			Debug.Log("La langue dorénavant utilisée est : "+language);

		}
	}
}
