/*
 * An empty class with no fields or methods, so it holds no state or behavior.
 */
using UnityEngine;
using DeltaDNA;
using MiniJSON;

public class ABTest_SwitchManager {



}
