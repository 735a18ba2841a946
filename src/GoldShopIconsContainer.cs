/*
 * Asset holding the shop's chest, gold award and booster sprites and prefabs, loaded from
 * Resources on first use and cached statically. Index getters log an error for indices past the
 * end and fall back to the first entry; boosters map to fixed array slots.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GoldShopIconsContainer", menuName = "Taldador/GoldShopIconsContainer", order = 0)]
public class GoldShopIconsContainer : ScriptableObject
{
	private const string CONFIG_FILE_PATH = "GoldShopIconsContainer";

	private static GoldShopIconsContainer instance;
	public static GoldShopIconsContainer I
	{
		get
		{
			// Loads the asset named by CONFIG_FILE_PATH on first access; later calls reuse the
			// cached instance.
			return instance ?? (instance = Resources.Load<GoldShopIconsContainer>(CONFIG_FILE_PATH));
		}
	}
	[SerializeField]
	private Sprite[] chestsIconsSprites;
	[SerializeField]
	private Sprite[] goldAwardSprites;
	[SerializeField]
	private GameObject[] goldAwardPrefabs;
	[SerializeField]
	private GameObject[] chestsPrefabs;
	[SerializeField] private Sprite[] boosterSprites;

	public GameObject saleAwardPrefab;

	public Sprite GetChestSprite(int ind)
	{
		// An index at or past the end logs an error and returns entry 0, so the array must hold at
		// least one sprite.
		if (ind >= chestsIconsSprites.Length)
		{
			Debug.LogError("Can't get chest sprite '"+ind+"'");
			return chestsIconsSprites[0];
		}
		
		return chestsIconsSprites[ind];
	}

	public Sprite GetGoldAwardSprite(int ind)
	{
		if (ind >= goldAwardSprites.Length)
		{
			Debug.LogError("Can't get gold award sprite '"+ind+"'");
			return goldAwardSprites[0];
		}

		return goldAwardSprites[ind];
		
	}

	public Sprite GetBoosterSprite(BoosterType type)
	{
		// Slots 0 to 4 of boosterSprites must follow this order; any other booster type yields
		// null.
		switch (type)
		{
			case BoosterType.LollipopBoost:
				return boosterSprites[0];
			case BoosterType.LollipopXBoost:
				return boosterSprites[1];
			case BoosterType.ColorBombBoost:
				return boosterSprites[2];
			case BoosterType.UnivBombBoost:
				return boosterSprites[3];
			case BoosterType.ButterflyBoost:
				return boosterSprites[4];
			default:
				return null;
		}
	}

	public GameObject GetGoldAwardPrefab(int ind)
	{
		// Same fallback as the sprite getters: an index at or past the end logs and returns prefab
		// 0.
		if (ind >= goldAwardPrefabs.Length)
		{
			Debug.LogError("Can't get gold award prefab '" + ind + "'");
			return goldAwardPrefabs[0];
		}

		return goldAwardPrefabs[ind];
	}

	public GameObject GetChestPrefab(int ind)
	{
		if (ind >= chestsPrefabs.Length)
		{
			Debug.LogError("Can't get chest prefab '"+ind+"'");
			return chestsPrefabs[0];
		}
		
		return chestsPrefabs[ind];
	}
}
