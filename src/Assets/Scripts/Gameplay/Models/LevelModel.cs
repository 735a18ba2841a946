/*
 * Plain holder of four level text sections: level, options, goal and pathways.
 */
namespace Assets.Scripts.Gameplay.Models
{
    public class LevelModel
    {
        public string Level { get; set; }
        public string Options { get; set; }
        public string Goal { get; set; }
        public string Pathways { get; set; }
    }
}
