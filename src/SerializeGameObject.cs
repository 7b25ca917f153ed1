/*
 * Integration test that builds a GameObjectProxy from testObject and parses the expected JSON in
 * desiredResult into another proxy, using type hinting. The test passes only when
 * IntegrationTestEx.PassIfEqual finds the two proxies equal.
 */
using UnityEngine;
using LitJson;

public class SerializeGameObject : MonoBehaviour {
	public GameObject testObject;
	
	[TextArea(3,15)]
	public string desiredResult;
	
	void Start () {
		GameObjectProxy createdGameObjectProxy = new GameObjectProxy(testObject);
		GameObjectProxy desiredResultProxy = JsonMapper.ToObject<GameObjectProxy>(desiredResult, JsonOptions.UseTypeHinting);
		IntegrationTestEx.PassIfEqual (desiredResultProxy, createdGameObjectProxy);
	}
}
