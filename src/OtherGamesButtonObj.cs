/*
 * A serializable record of a game's name, link and image, which can be edited in the Inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class OtherGamesButtonObj
{
    public string GameName;
    public string GameLink;
    public Sprite GameImage;
}
