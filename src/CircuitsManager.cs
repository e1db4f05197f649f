using UnityEngine;

/// <summary>
/// The player's progress on each circuit, numbered from 1.
/// </summary>
public static class CircuitsManager
{
	/// <summary>
	/// The best finishing place as text, empty when the circuit was never finished.
	/// </summary>
	public static string GetCircuitBestPosition (int circuit)
	{
		return PlayerPrefs.GetString ("Circuit" + circuit + "BestPosition", "");
	}

	/// <summary>
	/// Circuit 1 is always open; each later one opens once the one before has a best position.
	/// </summary>
	public static bool CircuitLocked (int circuit)
	{
		return circuit > 1 && GetCircuitBestPosition (circuit - 1) == "";
	}
}
