using System;
using UnityEngine;
using Xunit;

// The engine stand-in, Locator and the services are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts and ends with a clean engine.</summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        EngineHost.Reset();
    }

    public virtual void Dispose()
    {
        EngineHost.Reset();
    }

    /// <summary>Fails with the first exception a script threw inside the engine, if any.</summary>
    protected static void AssertNoScriptErrors()
    {
        Assert.Empty(EngineHost.Exceptions);
    }
}
