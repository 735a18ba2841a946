/*
 * A typed match modifier that can check, extract from or apply itself to a Cell.
 */
using Assets.Scripts.Gameplay;

public interface IMatchModificator    {    
        MatchModificatorType GetMatchModificatorType { get; }

        bool Extract(Cell cell);    

        void Apply(Cell cell);
        bool CanExtract(Cell cell);
}
