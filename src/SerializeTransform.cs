/*
 * Integration test that compares a TransformProxy built from testObject with one parsed from the
 * JSON in desiredResult, here without type hinting. The test passes when
 * IntegrationTestEx.PassIfEqual finds the two equal.
 */
using UnityEngine;
using LitJson;

public class SerializeTransform : MonoBehaviour
{
    public Transform testObject;

    [TextArea(3, 15)]
    public string desiredResult;

	void Start ()
    {
        TransformProxy createdTransformProxy = new TransformProxy(testObject);

        TransformProxy desiredResultProxy = JsonMapper.ToObject<TransformProxy>(desiredResult, JsonOptions.None);
        IntegrationTestEx.PassIfEqual (createdTransformProxy, desiredResultProxy);
	}
}
