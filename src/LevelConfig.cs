/*
 * A serializable record holding four strings for one level: level, goals, pathways and options.
 */
using System;

[Serializable]
public class LevelConfig
{
    public string	level;
	public string	goals;
	public string	pathways;
	public string	options;
}
