/*
 * Holds the exported description of a whole game: build identifiers, per-level proxies, a group of
 * prefab proxies and a title asset. It gathers asset references and prefab source paths across all
 * of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
public class GameProxy : System.Object {
	public GameObjectProxyGroup prefabs;
	public LevelProxy[] levels;
	public string bundleIdentifier;
	public string productName;
	public string companyName;
	public string version;
	public int bundleVersionCode;
	public DateTime timeStamp;
    public string exporterVersion = "unknown";
    public AssetReference title;
	public GameProxy(){}

	private static void SetLevelNumber(int number) {
	}
	/// <summary>
	/// Uses the first scene folder that exists. For number 3 with the Gameplay folder present, the
	/// result is "Assets/_FPSProject/Scenes/Gameplay/Level3.unity". If neither folder exists, it
	/// returns an empty string.
	/// </summary>
	static string GetLevelScenePath(int number) {
		string ret = string.Empty;
		if (Directory.Exists("Assets/_FPSProject/Scenes/Gameplay")) {
            ret = string.Format("Assets/_FPSProject/Scenes/Gameplay/Level{0}.unity", number);
		} else if (Directory.Exists("Assets/_Scenes")) {
            ret = string.Format("Assets/_Scenes/Level{0}.unity", number);
		}
		return ret;
	}
	public void CollectData(string outputPath) {
	}
	
	private void CollectPrefabSourceData() {
	}

    private void LogFinishedScene() {
    }
    private void AddDataToScene(string path) {
    }
    public void AddDataToScenes(string sourcePath) {
	}
	PlacedInSceneResults InstantiatePrefabs() {
		return null;
	}

	void ReadTitleData() {
	}
	private void ParseExporterVersion(string version)
	{

	}
	/// <summary>
	/// Adds the level references first, then the title, then the prefab group's references. The
	/// array keeps that order and can hold the same asset more than once.
	/// </summary>
	public virtual AssetReference[] GetAllAssetReferences() {
		var list = new List<AssetReference>();

		//Get actual referenced assets from scenes.
		foreach (LevelProxy level in levels) {
			var assets = level.GetAllAssetReferences();
			list.AddRange(assets);
		}

		list.Add(title);
		list.AddRange(prefabs.GetAllAssetReferences());

		return list.ToArray();
	}

	/// <summary>
	/// The HashSet merges prefab paths that several levels share, so each path appears once.
	/// </summary>
	private System.Collections.Generic.HashSet<string> GetPrefabSourcePaths() {
		System.Collections.Generic.HashSet<string> prefabPaths = new System.Collections.Generic.HashSet<string>();		
		foreach (LevelProxy level in levels) {
			prefabPaths.UnionWith(level.GetPrefabReferences());
		}
		return prefabPaths;
	}
}
