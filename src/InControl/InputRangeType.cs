/*
 * Names the value ranges an input can span, from None through to Everything.
 */
namespace InControl {
	public enum InputRangeType {
		None,
		MinusOneToOne,
		OneToMinusOne,
		ZeroToOne,
		ZeroToMinusOne,
		OneToZero,
		MinusOneToZero,
		ZeroToNegativeInfinity,
		ZeroToPositiveInfinity,
		Everything
	}
}
