using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts as a first run: its own empty PlayerPrefs file, an empty scene and a store that declines.
public abstract class Fresh : IDisposable
{
	readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

	protected Fresh()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
		UnityEngine.Purchasing.UnityPurchasing.pays = false;
		Engine.Reset();
		GameManager.ReadUserInfo();
	}

	public void Dispose()
	{
		File.Delete(prefs);
	}
}
