/*
 * Captures a GameObject as a serializable snapshot: its name, one ComponentDetails per component
 * in GetComponents order, and details of the prefab it came from. The snapshot can be compared
 * with another, searched for asset references, or rebuilt in a scene. Rebuilding finds the prefab,
 * instantiates it and pastes each stored component's values back by index. Pasting is attempted
 * only when the target's component names match the snapshot's in the same order. During placement,
 * each failure logs and leaves an empty GameObject named after the reason under the given parent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[Serializable]
public class GameObjectProxy {
	public string name;
	public ComponentDetails[] components;
	public PrefabDetails prefabDetails = new PrefabDetails();
	/// <summary>
	/// These component type names are handed to every ComponentDetails built from a live object;
	/// the ComponentProxy constructor does not pass them.
	/// </summary>
	private string[] keepPrefabValues = new string[]{ "MeshFilter", "MeshRenderer", "Rigidbody" };

	public GameObjectProxy(GameObject gameObject) {
        CreateProxyFor(gameObject);
	}
	public GameObjectProxy() {
		name = "uninitialized";
	}
	/// <summary>
	/// Only components is filled here; name is not set, and prefabDetails stays the default new
	/// instance.
	/// </summary>
	public GameObjectProxy(ComponentProxy[] desiredComponents){
		components = new ComponentDetails[desiredComponents.Length];
		for(int i = 0; i < desiredComponents.Length; i++){
			components[i] = new ComponentDetails(desiredComponents[i]);
		}
	}

	/// <summary>
	/// The array keeps the order that GetComponents returns, and PasteProxyObjectsIntoComponents
	/// depends on that order when it pairs entries by index.
	/// </summary>
	private void CreateProxyFor(GameObject go) {
		name = go.name;
        Component[] components_list = go.GetComponents<Component>();
        int componentCount = components_list.Length;
		components = new ComponentDetails[componentCount];
		for (int i = 0; i < componentCount; i++) {
            components[i] = new ComponentDetails(components_list[i], keepPrefabValues);
        }
		prefabDetails.SetDetailsForPrefabOfObject(go);
	}
	
	public override string ToString() {
		return string.Format("GameObjectProxy named: {0} with {1}", name, string.Join(", ", this.GetComponentNames()));
	}

	/// <summary>
	/// The checks run in a fixed order: null, component count, name, then each component pair. They
	/// stop at the first difference. With verbose set, a side-by-side table of all components is
	/// logged before any of those checks run.
	/// </summary>
	public bool Equals(GameObjectProxy other, bool verbose) {
		if (other == null) {
			if (verbose) {
				Debug.LogWarning("Proxy GameObject A == B? B is null");
			}
			return false;
		}
		if (verbose) {
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("Detailed comparison of GameObject A vs GameObject B\n");
			sb.AppendFormat("name: {0} == {1}? {2}\n", name, other.name, name.Equals(other.name));
			sb.AppendFormat("components: {0} == {1}? {2}\n", components.Length, other.components.Length, components.Length == other.components.Length);
			int thisComponentCount = components.Length;
			int otherComponentCount = other.components.Length;
			// The table runs to the longer list. In a five-versus-three comparison, rows 3 and 4
			// show "----" on the short side and end in "Nope" instead of calling Equals.
			int maxComponentCount = Mathf.Max(thisComponentCount, otherComponentCount);
			int minComponentCount = Mathf.Min(thisComponentCount, otherComponentCount);
			for (int i = 0; i < maxComponentCount; i++) {
				sb.AppendFormat("{0}: ", i);
				if (i < thisComponentCount) {
					sb.Append(this.components[i].ToString());
				} else {
					sb.Append("----");
				}
				sb.Append(" == ");
				if (i < otherComponentCount) {
					sb.Append(other.components[i].ToString());
				} else {
					sb.Append("----");
				}
				if ( i < minComponentCount) {
					sb.AppendFormat("? {0}\n", components[i].Equals(other.components[i]));
				} else {
					sb.AppendFormat("? Nope\n");
				}
			}
			Debug.Log(sb.ToString());
		}
		
		// The counts are compared before the per-index loop so that the loop can index
		// other.components without running past its end.
		if (components.Length != other.components.Length) {
			if (verbose) {
				Debug.LogWarningFormat("Proxy GameObject A has {0} components, while B has {1}", components.Length, other.components.Length);
			}
			return false;
		} 
		if (!name.Equals(other.name)) {
			if (verbose) {
				Debug.LogWarningFormat("Proxy GameObject A is named {0}, but B is {1}", name, other.name);
			}
			return false;
		}
		for (int i = 0; i < this.components.Length; i++) {
			if (!this.components[i].Equals(other.components[i])) {
				return false;
			}
		}
		return true;
	}

	public override bool Equals(object obj) {
		// A null argument, or one of any other type, returns false.
		return Equals(obj as GameObjectProxy, false);
	}
	public virtual AssetReference[] GetAllAssetReferences() {
		var list = new List<AssetReference>();
		foreach (ComponentDetails c in components) {
			if (c.proxy != null) {
				var assets = c.proxy.GetAllAssetReferences();
				list.AddRange(assets);
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// Returns true only after a successful instantiate and paste. If the prefab is missing or the
	/// components don't match, it returns false and parents a placeholder named with the reason, so
	/// the failure is visible in the hierarchy.
	/// </summary>
	public bool PlaceInScene(Transform parent, bool updatePrefab = false) {
		GameObject go = prefabDetails.FindPrefab();
		if (go == null) {
			string reason = prefabDetails.ToHelpfulStringForMissingPrefab();
            Debug.LogError(reason);
			CreateGameObjectForFailure(reason, parent);
			return false;
		}
        // A non-null result from the converter replaces this proxy entirely: placement is retried
        // with that proxy, and its result is returned.
        var other = Converter.UpdateIfNeeded(this, go);
        if (other != null) {
            return other.PlaceInScene(parent, updatePrefab);
        }
        if (CanPasteOntoGameObject(go)) {
			// The values are pasted into the new instance, not into the prefab asset, and the
			// instance is parented only after pasting.
			GameObject newGo = GameObject.Instantiate(go);
            PasteProxyObjectsIntoComponents(newGo);
			newGo.transform.SetParent(parent);
		} else {
            string reason = string.Format("Could not paste settings from '{0}' into '{1}'", name, go.name);
            CreateGameObjectForFailure(reason, parent);
			return false;
		}
        return true;


	}
	/// <summary>
	/// Pairs proxy and real components by position, relying on the matching name lists. An index
	/// whose type names differ is only warned about, and entries marked ignored are skipped.
	/// </summary>
	public void PasteProxyObjectsIntoComponents(GameObject gameObject){
		if (!CanPasteOntoGameObject(gameObject)) {
			return;
		}
        gameObject.name = name;
		Component[] realComponents = gameObject.GetComponents<Component>();
		for (int i = 0; i < this.components.Length; i++) {
			ComponentDetails cd_proxy = this.components[i];
			Component realComponent = realComponents[i];
            Debug.LogFormat("PPOIC {0} -> {1}", cd_proxy.name, realComponent.TypeName());
            if (!cd_proxy.name.Equals(realComponent.TypeName())) {
                Debug.LogWarningFormat("On {0}, expected {1} in index {2}, but got a {3}",gameObject,cd_proxy.name,i,realComponent.TypeName());
            }
            else if (!cd_proxy.ignored)
            {
                Debug.LogFormat("<color=blue><b>realCompoent {0}</b></color>", realComponent.name);
                // Every non-ignored entry whose name matches must carry a proxy for this call to
                // work.
                cd_proxy.proxy.PasteProxyValuesIntoComponent(realComponent);

            }
		}
	}

	public string[] GetComponentNames() {
		string[] componentNames = new string[components.Length];
		for (int i = 0; i < components.Length; i++) {
			componentNames[i] = components[i].name;
		}
		return componentNames;
	}

	/// <summary>
	/// Compares the two name lists as single ", "-joined strings, so order matters. For example, a
	/// proxy with "Transform, BoxCollider" against an object with "Transform, Rigidbody" fails and
	/// logs both lists. The first warning is linked to the target object.
	/// </summary>
	public bool CanPasteOntoGameObject(GameObject targetGameObject) {
		string actual = string.Join(", ", targetGameObject.GetComponentNames());
		string proxied = string.Join(", ", GetComponentNames());
		if (actual.Equals(proxied)) {
			return true;
		}
        Debug.LogWarningFormat(targetGameObject, "Cannot paste values from proxy into gameobjects. (Click for details).\nProxy: {0}\nGameObj: {1}",proxied,actual);
        Debug.LogWarningFormat("GameObjectContents: {0}, proxyContents: {1}", actual, proxied);
		return false;
	}

	/// <summary>
	/// The placeholder has only a Transform, and its name carries the reason text.
	/// </summary>
	private void CreateGameObjectForFailure(string reason, Transform parent){
		GameObject failure = new GameObject();
		failure.name = reason;
		failure.transform.SetParent(parent);
	}
}
