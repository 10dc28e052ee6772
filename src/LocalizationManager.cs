/*
 * Creates one shared manager on first request and, on the first LoadStorage call, reads the
 * resource for the device language into a GTXTStorageLoc, which is kept in a dictionary keyed by
 * its runtime type.
 */
using System;
using System.Collections.Generic;
using g.txt;
using UnityEngine;

public class LocalizationManager
{
	private static LocalizationManager instance;

	private Dictionary<Type, GTXTStorage> storages;
	
	private static string extension = ".xtxt";

	public string BasePath;

	public LocalizationManager ()
	{
	}

	public static LocalizationManager GetInstance ()
	{
		if (instance == null) {
			instance = new LocalizationManager ();
		}
		return instance;
	}
	
	// Load the localization storage for the current language once
	public void LoadStorage ()
	{
		// A non-null dictionary marks the load as done, so later calls return without reloading,
		// even though the language is not read again.
		if (storages != null) {
			return;
		}
		storages = new Dictionary<Type, GTXTStorage> ();
		var language = GTXTStorageLoc.InitLanguage ();
		// The enum name is used as the suffix, e.g. ELanguage.ko gives "loc/loc_ko".
		var localizationPath = "loc/loc_" + language.ToString ();
		GTXTStorage result = new GTXTStorageLoc ();
		TXTFactory.ResourcesLoad (localizationPath, result, new TXTFactory.TXTloc ());
		storages.Add (result.GetType (), result);
	}
}
