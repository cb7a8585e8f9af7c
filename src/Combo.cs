/*
 * Tracks a shot streak: each OnShot moves one step along a fixed table and restarts a countdown
 * with that step's LifeTime. UpdateTimer, called each frame, drops the streak when the countdown
 * runs out. Windows shrink and bonus times grow along the table.
 */
using UnityEngine;
using System.Collections.Generic;

public class Combo
{
	public class ComboStep
	{
		public ComboStep (float lifeTime, float bonusTime, int bonusRedCrystals, int bonusYellowCrystals, int bonusBlueCrystals)
		{
			LifeTime = lifeTime;
			BonusTime = bonusTime;
			BonusRedCrystals = bonusRedCrystals;
			BonusYellowCrystals = bonusYellowCrystals;
			BonusBlueCrystals = bonusBlueCrystals;
		}

		public float LifeTime {
			get;
			private set;
		}

		public float BonusTime {
			get;
			private set;
		}

		public int BonusRedCrystals {
			get;
			private set;
		}

		public int BonusYellowCrystals {
			get;
			private set;
		}

		public int BonusBlueCrystals {
			get;
			private set;
		}

		/// <summary>
		/// Set by OnShot to the step's index; the same instance is handed out each time that step
		/// is reached.
		/// </summary>
		public int Order {
			get;
			set;
		}
	}

	List<ComboStep> _comboSteps;
	float _currentTimer;
	int _currentStep;

	public Combo ()
	{
		var list = new List<ComboStep> ();
		list.Add (new ComboStep (2f, 1f, 0, 0, 0));
		list.Add (new ComboStep (1.7f, 2f, 0, 0, 0));
		list.Add (new ComboStep (1.4f, 3f, 0, 0, 0));
		list.Add (new ComboStep (1.1f, 4f, 0, 0, 0));
		list.Add (new ComboStep (0.8f, 5f, 0, 0, 0));
		list.Add (new ComboStep (0.6f, 6f, 0, 0, 0));
		list.Add (new ComboStep (0.5f, 7f, 0, 0, 0));
		list.Add (new ComboStep (0.4f, 8f, 0, 0, 0));
		list.Add (new ComboStep (0.3f, 9f, 0, 0, 0));
		list.Add (new ComboStep (0.2f, 10f, 0, 0, 0));
		list.Add (new ComboStep (0.1f, 15f, 0, 0, 0));
		// The last step has a zero window, so the streak ends on the next UpdateTimer with a
		// positive deltaTime.
		list.Add (new ComboStep (0.0f, 25f, 0, 0, 0));

		_comboSteps = list;
		// -1 means no streak, so the next shot lands on step 0.
		_currentStep = -1;
	}
	
	/// <summary>
	/// Register shot action
	/// </summary>
	/// <returns>The current combo step.</returns>
	public ComboStep OnShot ()
	{
		// Past the last step the index stays at the final one, so later shots keep returning that
		// step.
		_currentStep = Mathf.Clamp (++_currentStep, 0, _comboSteps.Count - 1);
		var step = _comboSteps [_currentStep];
		step.Order = _currentStep;
		_currentTimer = step.LifeTime;
		return step;
	}

	public void Reset ()
	{
		_currentStep = -1;
	}

	public void UpdateTimer ()
	{
		_currentTimer -= Time.deltaTime;
		if (_currentTimer < 0) {
			_currentStep = -1;
		}
	}
}
