using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//Класс отложенного выполнения. Экземпляр создается единожды на всю игру.
//Содержит функции дляотложного выполнения. Работает с использованем корутин.

//Функции отложенного выполнения принимают 2 параметра - метод обратного вызова, а так же критерий прерывания.
//Критерием прерывания может квляться задержка (float число в секундах) или же условие выхода (Func<bool>).
//Пример задержки: DeferredRun.Run(3, CallbackMethod), или же DeferredRun.Run(() => flag, CallbackMethod);

public sealed partial class DeferredRun : SSingleton<DeferredRun>
{
	/// <summary>
	/// wait is in seconds; the work runs as coroutines on the single instance.
	/// </summary>
	public static void Run(float wait, Action callback)
	{
		Instance.RunDeferred(wait, callback);
	}

	public static void Run(Func<bool> exitCondition, Action callback)
	{
		Instance.RunDeferred(exitCondition, callback);
	}

	public static void Run(Action callback)
	{
		Instance.RunNextFrame(callback);
	}
	
	/// <summary>
	/// Calls callback if the condition is met, or timeOut after time seconds.
	/// </summary>
	public static void Run(Func<bool> exitCondition, Action callback, Action timeOut, float time)
	{
		Instance.RunWithTimeOut(exitCondition, callback, timeOut, time);
	}

	public static void RunAtEoF(Action callback)
	{
		Instance.RunAtEndOfFrame(callback);
	}

	/// <summary>
	/// Does the same as Run(Action).
	/// </summary>
	public static void RunNextFrame_s(Action callback)
	{
		Instance.RunNextFrame(callback);
	}

	public static void RunExecuteUntil(Action callback, float exitTime)
	{
		Instance.ExecuteUntil(callback, exitTime);
	}

	public static void RunExecuteUntilIsActive(Action callback, GameObject go)
	{
		Instance.ExecuteUntilIsActive(callback, go);
	}

	/// <summary>
	/// Returns the coroutine without starting it, so the caller can start it and later pass it to
	/// StopTheRun.
	/// </summary>
	public static IEnumerator GetRun(Func<bool> exitCondition, Action callback)
	{
		return Instance.GetRunDeferred(exitCondition, callback);
	}

	public static IEnumerator GetRun(float delay, Action callback)
	{
		return Instance.GetRunDeferred(delay, callback);
	}

	public static void StopTheRun(IEnumerator run)
	{
		// Stops the run only if it was started on this instance.
		Instance.StopCoroutine(run);
	}
}
