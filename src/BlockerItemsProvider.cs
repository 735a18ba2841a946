/*
 * Registers as a singleton on Awake and searches the serialized BlockerItems array for the first
 * locked blocker, or for the first locked one whose previous level (LockedLevel - 1) is Done.
 */
using System.Linq;

public class BlockerItemsProvider : SingleScript<BlockerItemsProvider>
{
	public BlockerItem[] BlockerItems;

	private void Awake()
	{
		InitInstance( false );
	}

	public BlockerItem GetFirstLockedBlocker()
	{
		if( BlockerItems == null || BlockerItems.Length == 0 )
		{
			return null;
		}

		return BlockerItems.FirstOrDefault( ( item ) => item != null && item.IsLocked );
	}

	public BlockerItem GetCurBlocker()
	{
		return BlockerItems.FirstOrDefault( itm => itm != null && itm.IsLocked && PlayerProfile.GetLevelState( itm.LockedLevel - 1 ) == LevelState.Done );
	}
}
