using System;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts from an empty engine; the engine stand-in and the game keep static state.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected EngineTest()
	{
		Host.Reset();
		Host.Seed(7);
	}

	public virtual void Dispose()
	{
		Host.Reset();
	}

	/// <summary>
	/// Sets a static field of the game's own code, e.g. a once-per-process flag.
	/// </summary>
	protected static void SetStatic(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
	}

	protected static T Field<T>(object target, string field)
	{
		return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
	}

	/// <summary>
	/// Steps frames until the condition holds, up to the given seconds of game time.
	/// </summary>
	protected static bool RunUntil(Func<bool> condition, float seconds = 10f)
	{
		for (float t = 0f; t < seconds; t += 1f / 60f)
		{
			if (condition())
				return true;
			Host.Step(1f / 60f);
		}
		return condition();
	}

	/// <summary>
	/// Like RunUntil, but also waits on the wall clock, for downloads.
	/// </summary>
	protected static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
	{
		DateTime end = DateTime.UtcNow.AddMilliseconds(milliseconds);
		while (!condition() && DateTime.UtcNow < end)
		{
			Host.Step(1f / 60f);
			System.Threading.Thread.Sleep(5);
		}
		return condition();
	}
}
