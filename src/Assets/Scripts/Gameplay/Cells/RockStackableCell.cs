/*
 * Base class for rock cell layers. They block moves and matches but not goals, and react only to
 * near matches, bonus matches and damage. Each reports CellType.Rock and prints as "R"; subclasses
 * supply placement rules and drawing.
 */
namespace Assets.Scripts.Gameplay.Cells
{
	public abstract class RockStackableCell : IStackableCell
	{
		public abstract global::System.Collections.Generic.IEnumerable<global::System.Type> CanSitOn();
		public abstract void Draw(Position position);

		public bool IsBlockingMoves()
		{
			return true;
		}
	
		public bool IsBlockingMatch()
		{
			return true;
		}
	
		public bool Affected(ActivateCellType action)
		{
			return action == ActivateCellType.NearMatch || action == ActivateCellType.InBonusMatch || action == ActivateCellType.Damage;
		}
	
		/// <summary>
		/// Rock layers are not expected to be removed after an item explosion, so this logs an
		/// error and answers false.
		/// </summary>
		public bool RemoveAfterItemExplosion()
		{
			UnityEngine.Debug.LogError("Not Valid Impact! Rock cant be removed after explosion");
			return false;
		}
	
		public bool IsBlockingGoals()
		{
			return false;
		}
	
		public CellType GetCellType()
		{
			return CellType.Rock;
		}
	
		public override string ToString()
		{
			return "R";
		}

		/// <summary>
		/// Priority within the cell group; subclasses may override the default of 0.
		/// </summary>
		public virtual int GetPriorityInGroup()
		{
			return 0;
		}
	}
}
