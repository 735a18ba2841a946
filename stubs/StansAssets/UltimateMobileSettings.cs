// Stand-in for Ultimate Mobile's UltimateMobileSettings: the asset that lists the game's store products.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instance caches the loaded asset or, lacking one, a blank object with no products.
/// </summary>
public class UltimateMobileSettings : ScriptableObject
{
    private const string AssetName = "UltimateMobileSettings";

    private static UltimateMobileSettings _instance;

    public List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct>();

    public static UltimateMobileSettings Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load<UltimateMobileSettings>(AssetName);
                if (_instance == null)
                {
                    _instance = new UltimateMobileSettings();
                }
            }
            return _instance;
        }
    }

    public UM_InAppProduct GetProductById(string id)
    {
        return InAppProducts.Find(p => p.id == id);
    }
}
