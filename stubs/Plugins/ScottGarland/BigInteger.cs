// Stand-in for ScottGarland.BigInteger: hands on to System.Numerics.BigInteger.
namespace ScottGarland
{
	public struct BigInteger
	{
		readonly System.Numerics.BigInteger value;

		public BigInteger(long value)
		{
			this.value = value;
		}

		BigInteger(System.Numerics.BigInteger value)
		{
			this.value = value;
		}

		public static implicit operator BigInteger(int value) { return new BigInteger(value); }

		public static BigInteger operator +(BigInteger a, BigInteger b) { return new BigInteger(a.value + b.value); }
		public static BigInteger operator -(BigInteger a, BigInteger b) { return new BigInteger(a.value - b.value); }
		public static BigInteger operator *(BigInteger a, BigInteger b) { return new BigInteger(a.value * b.value); }
		public static BigInteger operator ++(BigInteger a) { return new BigInteger(a.value + 1); }
		public static BigInteger operator --(BigInteger a) { return new BigInteger(a.value - 1); }
		public static bool operator <(BigInteger a, BigInteger b) { return a.value < b.value; }
		public static bool operator >(BigInteger a, BigInteger b) { return a.value > b.value; }
		public static bool operator <=(BigInteger a, BigInteger b) { return a.value <= b.value; }
		public static bool operator >=(BigInteger a, BigInteger b) { return a.value >= b.value; }

		public override string ToString()
		{
			return value.ToString();
		}
	}
}
