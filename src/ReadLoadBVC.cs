/*
 * At runtime start, loads the BVCText resource's text into the static BVC string and logs it.
 */
using UnityEngine;

public static class ReadLoadBVC
{
    public static string BVC = "0";

    [RuntimeInitializeOnLoadMethod]
    static private void LoadBVC()
    {
        TextAsset textAsset = (TextAsset)Resources.Load("BVCText", typeof(TextAsset));
        ReadLoadBVC.BVC = textAsset.text;
        Debug.LogFormat("BVC: {0}", ReadLoadBVC.BVC);
    }
}
