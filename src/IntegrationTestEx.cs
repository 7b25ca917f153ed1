using UnityEngine;

/// <summary>
/// Reports the outcome of an in-scene test to the console, with both values, and keeps it for a
/// test host to read.
/// </summary>
public static class IntegrationTestEx
{
    /// <summary>
    /// The last outcome: null until a check reports (a host may set it back to null).
    /// </summary>
    public static bool? lastResult;
    public static string lastReport;

    /// <summary>
    /// Passes when expected.Equals(actual). GameObject proxies log their side-by-side comparison
    /// too, so a failure shows which part differs.
    /// </summary>
    public static bool PassIfEqual(object expected, object actual)
    {
        GameObjectProxy expectedProxy = expected as GameObjectProxy;
        bool passed = expectedProxy != null ? expectedProxy.Equals(actual as GameObjectProxy, true) : Equals(expected, actual);
        return Report(passed, string.Format("expected {0}, actual {1}", expected, actual));
    }

    public static bool ReportIfPasses(Object target, Object subject, bool passed)
    {
        return Report(passed, string.Format("target {0}, subject {1}", Describe(target), Describe(subject)));
    }

    static string Describe(Object obj)
    {
        Transform transform = obj as Transform;
        return transform != null ? transform.name + " " + new TransformProxy(transform) : "" + obj;
    }

    static bool Report(bool passed, string details)
    {
        lastResult = passed;
        lastReport = (passed ? "Integration test passed: " : "Integration test failed: ") + details;
        if (passed)
        {
            Debug.Log(lastReport);
        }
        else
        {
            Debug.LogError(lastReport);
        }
        return passed;
    }
}
