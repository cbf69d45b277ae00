/*
 * Stores float and int values in memory shifted by a random whole-number offset and subtracts that
 * offset again on every read. Arithmetic operators unwrap both operands and wrap the result with a
 * new offset.
 */
using System;
using UnityEngine;

	public class EncryptedVariables
	{
		public struct SafeFloat
		{
			private float offset;
			private float value;

			public SafeFloat(float value = 0)
			{
				// Range is given int arguments, so the offset is a whole number from -1000 to 999.
				// Example: value 5 with offset -300 is stored as -295, and GetValue returns -295 -
				// (-300) = 5.
				offset = UnityEngine.Random.Range (-1000, 1000);
				this.value = value + offset;
			}

			public float GetValue()
			{
				return this.value - offset;
			}

			public void Dispose()
			{
				// Zeroing both fields makes GetValue return 0 from then on.
				this.offset = 0;
				this.value = 0;
			}

			public override string ToString()
			{
				return this.GetValue().ToString();
			}

			public static SafeFloat operator +(SafeFloat f1, SafeFloat f2)
			{
				// The sum does not combine the two stored offsets; it gets a fresh random offset.
				return new SafeFloat(f1.GetValue() + f2.GetValue());
			}
		}

		public struct SafeInt
		{
			private int offset;
			private int value;

			public SafeInt(int value = 0)
			{
				System.Random random = new System.Random();
				// Next excludes its upper bound, so the offset lies in -1000..999, the same range
				// SafeFloat uses.
				this.offset = random.Next(-1000, 1000);
				this.value = value + offset;
			}

			public int GetValue()
			{
				return this.value - offset;
			}

			public void Dispose()
			{
				this.offset = 0;
				this.value = 0;
			}

			public override string ToString()
			{
				return this.GetValue().ToString();
			}

			public static SafeInt operator +(SafeInt i1, SafeInt i2)
			{
				return new SafeInt(i1.GetValue() + i2.GetValue());
			}

			public static SafeInt operator -(SafeInt i1, SafeInt i2)
			{
				return new SafeInt(i1.GetValue() - i2.GetValue());
			}
		}
	}
