using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Maps a hero faith to the buff icon shown for that faith.
/// </summary>
[System.Serializable]
public class FaithIconPair {
	public HeroFaith faith;
	[StaticSprite("Assets/AssetBundleData/Atlas/Buff.prefab")]
	public string iconName;
}

[System.Serializable]
//Let designer create AuraPrefab in Project, them just fill info in inspector
public abstract class AuraCreatorBase : ScriptableObject
{
	/// <summary>
	/// Describe the status funcition
	/// </summary>
	public DesName detail;

	[StaticSprite("Assets/AssetBundleData/Atlas/Buff.prefab")][HideInInspector]
	public string iconSpriteName = "1";

	/// <summary>
	/// determind whether make icon sprite of each hero faith
	/// </summary>
	[HideInInspector]
	public bool iconSameFaith;
	
	/// <summary>
	/// if <see cref="iconSameFaith"/> is true, add faith icon pairs in inspector
	/// </summary>
	[HideInInspector]
	public List<FaithIconPair> iconMapping;

	public abstract HeroAura Create(HeroParam srcHero);

	protected AuraCreatorBase() { }
	
	//Return the right one of icon mapping.
	public string GetIconName(HeroFaith faith)
	{
		
		if (iconSameFaith == false)
			return iconSpriteName;
		else 
		{		
			if (iconMapping == null)
				return string.Empty;
			
			foreach (var p in iconMapping)
			{
				if (p != null && p.faith == faith)
					return p.iconName;
			}
			return string.Empty;
		}
	}
}

[System.Serializable]
public abstract class HeroAuraCreator : AuraCreatorBase
{
	protected HeroAuraCreator() { }
}

[System.Serializable]
public abstract class TeamAuraCreator : AuraCreatorBase
{
	protected TeamAuraCreator() { }
}
