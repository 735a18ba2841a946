/*
 * Plain holder for one like entry's id, name and category strings.
 */
using UnityEngine;

public class FB_LikeInfo
{
	public string Id;
	public string Name;
	public string Category;
}
