using UnityEngine;

/// <summary>
/// The weapon each level rewards, as sprites indexed from level 1. A value, so an unset reward
/// table gives no sprite instead of failing.
/// </summary>
[System.Serializable]
public struct UIWeaponReward
{
    public Sprite[] m_Sprites;

    public Sprite GetSprite(int levelIndex)
    {
        if (m_Sprites == null || levelIndex < 0 || levelIndex >= m_Sprites.Length)
        {
            return null;
        }
        return m_Sprites[levelIndex];
    }
}
