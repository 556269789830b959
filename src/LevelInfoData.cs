/*
 * Asset that bundles one level's info with its menu colours, preview sprite and 3D preview object.
 */
using System;
using UnityEngine;

public class LevelInfoData : ScriptableObject
{
    [Serializable]
    public class LevelColorInfo
    {
        public Color gradientLevelList0;
        public Color gradientLevelList1;
        public Color levelSceneElementMainColor = Color.white;
    }

    public LevelManager.LevelInfo levelInfo;
    public LevelColorInfo levelColorInfo = new LevelColorInfo();
    public Sprite spritePreview;
    public GameObject preview3dObject;
}
