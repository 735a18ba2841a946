/*
 * Holds blocker and finished-level entries in two lists that start empty, never null.
 */
using System.Collections.Generic;


	public class UserProgressMergeModel
	{
		public List<BlockerInfo> blockerMerge = new List<BlockerInfo>();
		public List<LevelFinishedInfo> levelMerge = new List<LevelFinishedInfo>();
	}
