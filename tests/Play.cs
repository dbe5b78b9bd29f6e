/*
 * Shared set-up for the tests, which must run one at a time because the engine's state is static;
 * waiting is done in 0.1-second steps of the host's wait command.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play {
	public static void Scene(string name) {
		Microphone.Hear(new float[0]);
		Host.Start();
		Runner.Load(name);
	}

	public static T Find<T>() => Runner.objects.Select(g => g.GetComponent<T>()).First(c => c != null);

	public static bool Within(float seconds, Func<bool> done) {
		for (float t = 0; t < seconds; t += 0.1f) {
			Host.Do("wait 0.1");
			if (done()) return true;
		}
		return false;
	}
}
