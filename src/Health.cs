/*
 * Tracks hit points and raises OnHPChanged with the new value, the default total, and whether the
 * change came from GetDamged.
 */
using UnityEngine;

public class Health : MonoBehaviour
{
	#region Systems
	public delegate void EventOnHPChanged(float current, float total, bool isDamaged);
	public event EventOnHPChanged OnHPChanged;
	#endregion

	#region Properties
	private float _healthPoint;

	protected float _HealthPoint
	{
		get { return _healthPoint; }
		set
		{
			if (value != _healthPoint)
			{
				_healthPoint = value;
				if (OnHPChanged != null)
				{
					OnHPChanged(value, _defaultHP, _isDamaged);
				}
			}
			// The damage flag is cleared after every assignment, even an unchanged one, so it
			// marks only the one assignment that follows GetDamged.
			_isDamaged = false;
		}
	}
	protected float _defaultHP;
	private bool _isDamaged = false;
	#endregion

	#region Functions
	protected virtual void Awake()
	{
		_defaultHP = _HealthPoint;
	}

	/// <summary>
	/// Clamps at zero: 5 HP taking 8 damage ends at 0, not -3.
	/// </summary>
	protected float GetDamged(float damge)
	{
		_isDamaged = true;
		float result = _HealthPoint;
		result -= damge;
		if (result < 0)
		{
			result = 0;
		}
		return _HealthPoint = result;
	}

	internal virtual void SetHealthPoint(float value)
	{
		_HealthPoint = value;
		_defaultHP = value;
	}

	/// <summary>
	/// The array entries are summed: {10, 20} gives 30 as both current and default HP.
	/// </summary>
	internal virtual void SetHealthPoint(float[] value)
	{
		float defaultHP = 0;
		for (int i = 0; i < value.Length; i++)
		{
			defaultHP += value[i];
		}

		_HealthPoint = defaultHP;
		_defaultHP = defaultHP;
	}

	protected virtual void ResetHealthPoint()
	{
		_HealthPoint = _defaultHP;
	}

	public float GetCurrentHP()
	{
		return _HealthPoint;
	}

	public float GetDefaultHP()
	{
		return _defaultHP;
	}
	#endregion
}
