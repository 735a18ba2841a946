/*
 * Names of three bundles, world, minimap and ui, all written in lowercase.
 */
using UnityEngine;



public enum BundleNames
{
    world,
    minimap,    
    ui,    
	
}
