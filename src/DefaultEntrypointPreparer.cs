using System;
using UnityEngine;

public class DefaultEntrypointPreparer : IEntrypointPreparer
{
	/// <summary>
	/// Finishes at once, so startup goes on with no preparation step.
	/// </summary>
	public void Prepare(Action result)
	{
		// Do nothing just invoke callback
		if (result != null)
			result();
	}
}
