/*
 * Quasi-random lagged subtractive generator: the seed's four bytes fill a 98-byte ring, and each
 * new byte is the difference of the entries 97 and 33 places back, written over the current slot.
 * The other getters build ints, floats and vectors from GetByte.
 */
using System;
using UnityEngine;

//	не безопасный квази случайный генератор!
//	не использовать для тех данных где нельзя допускать угадыването или повторения последовательности!
public class Randomizer
{
	private const int _a   = 97;
	private const int _b   = 33;
	private       int _step;
	private       byte[]  _array = new byte[98];

	public Randomizer (int data, bool andRegenerate)
	{
		Init(data, andRegenerate);
	}// Randomizer ()

	public void Init (int data, bool andRegenerate)
	{
		byte[] fillArray = new []
		{
			(byte)(data>>24),
			(byte)(data>>16),
			(byte)(data>>8),
			(byte)(data>>0),
		};
		for (int i=0; i < _array.Length; i++)
			_array[i] = fillArray[i%4];

		this._step	= 0;
		if (andRegenerate)
			Regenerate();
	}// Init ()


	public void	Regenerate ()
	{
		// Discards between 2345 and 3110 outputs, depending on the seed.
		int skipCount = 2345 + GetByte() + GetByte() + GetByte();
		for (int i=0; i < skipCount; i++)
			GetByte();
	}// Regenerate ()

	public byte GetByte ()
	{
		int offsetA = _step - _a;
		if (offsetA < 0)
			offsetA += 98;
		int offsetB = _step - _b;
		if (offsetB < 0)
			offsetB += 98;

		//	заполнение
		int val = _array[offsetA] - _array[offsetB];
		byte valByte = (byte)val;
		// Negative differences are raised by one before truncation, so 2 - 5 = -3 is stored as
		// 254.
		if (val < 0)
			valByte = (byte)(val + 1);

		_array[_step] = valByte;
		// _step runs from 0 to 97, covering all 98 slots.
		_step = (_step == _a) ? 0 : _step + 1;

		return valByte;
	}// GetByte ()

	//	int

	public int GetInt ()
	{
		return (GetByte()<<24) + (GetByte()<<16) + (GetByte()<<8) + GetByte();
	}// GetInt ()

	//	диапазонное генерирование
	public int GetInt (int min, int max)
	{
		// Three bytes give 0 to 16777215, reduced into max - min + 1 values, so 1 and 6 yield 1 to
		// 6.
		int bigint = (GetByte()<<16) + (GetByte()<<8) + GetByte();

		return min + bigint % (max - min + 1);
	}// GetInt ()

	//	float

	public float GetFloat ()
	{
		return GetInt() / (float)GetInt();
	}// GetFloat ()

	public float GetFloat01 ()
	{
		return (Mathf.Abs(GetInt()) % 10000) / 9999.0f;
	}// GetFloat01 ()

	//	Vector3
	public Vector3 GetUnitVector ()
	{
		// Subtracting 127.5 keeps every component nonzero, so normalizing always has a direction.
		Vector3 res = new Vector3(GetByte()-127.5f, GetByte()-127.5f, GetByte()-127.5f);
		res = Vector3.Normalize(res);

		return res;
	}// GetUnitVector ()
}
