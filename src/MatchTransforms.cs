using LitJson;
using UnityEngine;

public class MatchTransforms : MonoBehaviour {

    public Transform subject;
    public Transform target;

    /// <summary>
    /// Serializes a transformProxy to a json string and then checks if the
    /// deserialized proxy matches and reports it.
    /// </summary>
	private void Start () {
        // The target is copied into a proxy, written to JSON, read back and applied to subject.
        // Subject then matches target only if the JSON keeps every value.
        string json = JsonMapper.ToJson(new TransformProxy(target));
        subject.Set(JsonMapper.ToObject<TransformProxy>(json));
        IntegrationTestEx.ReportIfPasses(target, subject, subject.Matches(target));
	}
}
