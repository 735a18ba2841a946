/*
 * Model for the generator-editing window, holding the source generator info and an action that
 * takes a BaseGeneratorInfo; both are set once in the constructor.
 */
using System;

public class LDEditGeneratorWindowModel : LDBaseWindowModel
{
	public LDEditGeneratorWindowModel(Action<BaseGeneratorInfo> generatorInfoAction,
	                                  BaseGeneratorInfo sourceGeneratorInfo)
	{
		GeneratorInfoAction = generatorInfoAction;
		SourceGeneratorInfo = sourceGeneratorInfo;
	}

	public Action<BaseGeneratorInfo> GeneratorInfoAction { get; private set; }

	public BaseGeneratorInfo SourceGeneratorInfo { get; private set; }
}
